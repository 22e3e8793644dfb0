using System;
using System.Linq;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.PlcLanguages.CrossReference;

namespace Siemens.Welrator.Lang.CrossReference.Utilities
{
    /// <summary>
    /// Reads the array indices of a member access ident.
    /// </summary>
    internal static class XRefIndexInformationHelper
    {
        /// <summary>
        /// The indices of the member parts of the access path of the ident.
        /// </summary>
        public static XRefIndexInformation GetXRefIndexInformation(IWelratorStorageExtended ident, InterfaceAccessType accessType)
        {
            if (ident == null)
            {
                throw new ArgumentNullException("ident");
            }

            int[][] indices = ident.GetIndexArray() ?? new int[0][];
            return new XRefIndexInformation(indices.Skip((int)accessType).ToArray());
        }
    }
}
