namespace Siemens.Welrator.Lang.CrossReference.DOLInternal.XRefLocationManager
{
    /// <summary>
    /// Access kind of an xref location; same members and values as the ident manager's access kind.
    /// </summary>
    public enum XRefAccessKind
    {
        Undefined = 0,
        Read,
        Write,
        Definition,
        Index,
        KindCreateRef,
        KindCreateRef_SymbInfoPathAccess,
        KindStaticSymIdInfoComponentFB,
        KindStaticSymIdInfoComponent,
        KindStaticSymIdInfoAssignment,
        KindTempSymIdInfoAssignment,
        KindTempSymIdInfoAssignerIndex,
        KindStaticSymIdInfoPullParam
    }
}
