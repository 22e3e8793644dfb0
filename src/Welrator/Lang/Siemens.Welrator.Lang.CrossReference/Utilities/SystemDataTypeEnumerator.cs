/*
 * Lazily yields the elements aggregated under the SystemDataTypeFolder sub-type folder below the
 * object behind a browsable. The folder is looked up when enumeration starts, not at construction.
 * A missing core object or a missing folder gives an empty sequence rather than an error.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using JetBrains.Annotations;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.DomainModel;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.Lang.CrossReference.Utilities
{
    /// <summary>
    /// An enumerator to find all system data types in a given program
    /// </summary>
    public class SystemDataTypeEnumerator : IEnumerable<IBrowsable>
    {
        private readonly IBrowsable m_Browsable;

        public SystemDataTypeEnumerator([NotNull] IBrowsable browsable)
        {
            if (browsable == null)
            {
                throw new ArgumentNullException(nameof(browsable));
            }

            m_Browsable = browsable;
        }

        public IEnumerator<IBrowsable> GetEnumerator()
        {
            // The null-conditional chain makes a missing ICoreObject service and a missing folder
            // both end in null.
            var systemDataTypeFolder = m_Browsable.GetService<ICoreObject>()?.FindBySubType(FolderData.AggregatedElements, "SystemDataTypeFolder");
            if(systemDataTypeFolder == null)
                yield break;

            foreach (var systemDataType in systemDataTypeFolder.EnumerateLinkedObjects(FolderData.AggregatedElements, false))
            {
                // An aggregated element that is not IBrowsable throws InvalidCastException here.
                yield return (IBrowsable)systemDataType;
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
