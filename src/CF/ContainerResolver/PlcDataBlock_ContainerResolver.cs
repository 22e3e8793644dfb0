/*
 * Resolves the elements of a data block for cross-reference browsing. It uses a structured
 * resolver that is created once in the constructor and held for the lifetime of this adapter.
 * GetElements passes the container to it unchanged.
 */
using System.Collections.Generic;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.XRef.Data;
using Siemens.Automation.XRef.ExtensionContract.ContainerLogic;

namespace Siemens.Welrator.Lang.CrossReference.ContainerResolver
{
    [BrowsableTypeMapping("Siemens.Welrator.Lang.Model.Blocks.DataBlockData")]
    internal class PlcDataBlock_ContainerResolver : IContainerResolver
    {
        public PlcDataBlock_ContainerResolver()
        {
            m_ContainerResolver = CommonContainerResolver.CreateStructuredResolver();
        }

        public IEnumerable<IBrowsable> GetElements(IBrowsable containerBrowsable)
        {
            return m_ContainerResolver.GetElements(containerBrowsable);
        }

        IContainerResolver m_ContainerResolver;


    }
}
