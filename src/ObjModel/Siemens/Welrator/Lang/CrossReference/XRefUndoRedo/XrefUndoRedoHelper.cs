using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Notification;

namespace Siemens.Welrator.Lang.CrossReference.XRefUndoRedo
{
	/// <summary>
	/// Callback to inform about a link change.
	/// </summary>
	/// <param name="sourceObject">The object where the link is added or removed.</param>
	/// <param name="linkChange">The link change.</param>
	/// <returns>Has redo/undo action been issued?</returns>
	public delegate bool HandleLinkChange( ICoreObject sourceObject, ILinkChange linkChange );
}
