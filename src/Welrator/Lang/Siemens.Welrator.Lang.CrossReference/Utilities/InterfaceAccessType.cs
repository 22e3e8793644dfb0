namespace Siemens.Welrator.Lang.CrossReference.Utilities
{
    /// <summary>
    /// Kind of a member access; the value is the number of leading parts of the access path that are no member of the block
    /// (a global access starts with its block).
    /// </summary>
    public enum InterfaceAccessType
    {
        /// <summary>An access to a member of the own block, or of a tag.</summary>
        Simple = 0,

        /// <summary>An access to a member of another block.</summary>
        Global = 1,
    }
}
