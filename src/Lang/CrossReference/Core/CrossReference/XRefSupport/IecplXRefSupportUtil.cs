namespace Siemens.Welrator.PlcLanguages.CrossReference
{
    /// <summary>
    /// Helpers shared by the XRef supports.
    /// </summary>
    public static class IecplXRefSupportUtil
    {
        /// <summary>
        /// Reference sign of one member of an access path. The codec stores NonArray..ArraySlice in two bits;
        /// Prefix, Infix and Postfix are display signs.
        /// </summary>
        public enum RefSign
        {
            NonArray = 0,
            TopIndexNotNull = 1,
            BottomIndexNotNull = 2,
            ArraySlice = 3,
            Prefix = 4,
            Infix = 5,
            Postfix = 6
        }
    }
}
