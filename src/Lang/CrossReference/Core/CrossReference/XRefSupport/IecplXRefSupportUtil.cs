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

        /// <summary>
        /// True if the index information holds array indices.
        /// </summary>
        public static bool HasIndexInformation(XRefIndexInformation indexInformation)
        {
            return indexInformation != null && indexInformation.HasIndexInformation();
        }

        /// <summary>
        /// True if the index information holds a variable index.
        /// </summary>
        public static bool HasVariableIndexInformation(XRefIndexInformation indexInformation)
        {
            return indexInformation != null && indexInformation.HasVariableIndexInformation();
        }
    }
}
