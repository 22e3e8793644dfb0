namespace Siemens.Welrator.Lang.CrossReference.DOLInternal.XRefLocationManager
{
    /// <summary>
    /// Access kind of an xref location; the members and values of the ident manager's access kind, but for its Call and InstanceDB.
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
