/*
 * Supplies the cross reference infrastructure with its container resolvers. The list is built
 * once, on the first call, and later calls return the same list instance. The last resolver
 * receives a generic browser, loaded through the DLC manager and set to the project navigator with
 * the details view scope before the resolver is constructed.
 */
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.CommonServices;
using Siemens.Automation.XRef.ExtensionContract.ContainerLogic;
using Siemens.Welrator.Lang.CrossReference.ContainerResolver;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.DLCs;

namespace Siemens.Welrator.Lang.CrossReference.Services
{
    [Siemens.Automation.ObjectFrame.ExportDlc(DlcIds.Iecpl.CrossRef.ContainerResolverFactory)]
    internal class IECPL_ContainerResolverFactory : AbstractDlc, IContainerResolverFactory
    {
        readonly IList<IContainerResolver> m_Resolvers = new List<IContainerResolver>();
        public IEnumerable<IContainerResolver> CreateContainerResolvers()
        {
            // The list is filled lazily. Once it holds entries, later calls neither create
            // resolvers again nor load another browser.
            if (!m_Resolvers.Any())
            {
                m_Resolvers.Add( new TagMember_ContainerResolver() );
                m_Resolvers.Add( new MemberContainerResolver() );
                m_Resolvers.Add( new PlcDataBlock_ContainerResolver() );
                m_Resolvers.Add( new PlcStructuredTag_ContainerResolver() );
                m_Resolvers.Add( new PlcUDT_ContainerResolver() );
                m_Resolvers.Add( new PlcDataTypes_ContainerResolver() );
                m_Resolvers.Add( new PlcTagTable_ContainerResolver() );
                m_Resolvers.Add( new ProgramBlocksFolder_ContainerResolver() );
                m_Resolvers.Add( new SystemBlocksFolder_ContainerResolver() );
                m_Resolvers.Add( new TechnologyObjectsFolder_QueryableContainerResolver() );

                // InitBrowser and DefineViewScope run before the browser is handed over, so the
                // queryable PLC resolver receives it already configured.
                var browser = WorkingContext.DlcManager.LoadByDlcId<IGenericBrowser>( DlcIds.Platform.CommonServices.GenericBrowser );
                browser.InitBrowser( "ProjectNavigator" );
                browser.DefineViewScope( "DetailsViewElement" );
                m_Resolvers.Add( new Plc_QueryableContainerResolver( browser ) );
            }
            return m_Resolvers;
        }
    }
}
