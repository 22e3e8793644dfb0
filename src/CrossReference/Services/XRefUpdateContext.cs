namespace Siemens.Welrator.PlcLanguages.CrossReference
{
  /// <summary>
  /// Why the XRef store is written; only notification-based changes bump the change counter of the source.
  /// </summary>
  public enum XRefUpdateContext
  {
    /// <summary>A change of the model seen through a notification.</summary>
    NotificationBased = 0,

    /// <summary>The ident changed handler; it must trigger a reparse like a notification.</summary>
    UPDATE_CONTEXT_IDENT_CHANGED_HANDLER = NotificationBased,

    /// <summary>A rebuild after undo/redo, or a write whose source has no change counter.</summary>
    UndoRedo = 1,

    /// <summary>A link change that keeps the incoming links of the object.</summary>
    KeepIncomings = 2,
  }
}
