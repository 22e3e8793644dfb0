/*
 * Lazily yields the instruction proxy data objects linked to the program blocks folder of the
 * object behind a browsable. The core object service is resolved to its target only when
 * enumeration starts, not in the constructor. When there is no target, or when IsIECPLDisabled
 * reports true for it, the sequence is empty.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using JetBrains.Annotations;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.Lang.CrossReference.Utilities
{
    /// <summary>
    /// An enumerator to find all instruction proxies in a given program
    /// </summary>
    public class InstructionProxyEnumerator : IEnumerable<IBrowsable>
    {
        private readonly IBrowsable m_Browsable;

        /// <summary>
        /// Null is rejected here, so GetEnumerator can use the field without checking it.
        /// </summary>
        public InstructionProxyEnumerator([NotNull] IBrowsable browsable)
        {
            if (browsable == null)
            {
                throw new ArgumentNullException(nameof(browsable));
            }

            m_Browsable = browsable;
        }

        public IEnumerator<IBrowsable> GetEnumerator()
        {
            // Both a missing ICoreObject service and a missing target end in null here, which
            // skips the whole block and yields nothing.
            var coreObject = m_Browsable.GetService<ICoreObject>()?.GetTarget();
            if (coreObject != null)
            {
                // A disabled object ends the sequence before the program blocks folder is looked
                // up.
                if (coreObject.IsIECPLDisabled())
                    yield break;

                // strange implemantation because there is no relation between blockUsedTree's
                // and ProgramBlockFolder.
                var programBlocksFolder = coreObject.GetProgramBlocksFolder();
                // The linked objects are read over the folder-to-proxy-data relation.
                foreach (var ipd in programBlocksFolder.EnumerateLinkedObjects(Model.Blocks.IECPLInstructionProxyData.InRelations.Folder2IECPLInstructionProxyData, false))
                {
                    // A linked object that does not implement IBrowsable throws
                    // InvalidCastException in the middle of iteration.
                    yield return (IBrowsable)ipd;
                }
            }                      
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
