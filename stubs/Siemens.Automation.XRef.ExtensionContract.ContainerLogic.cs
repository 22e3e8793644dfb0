// Stand-in for the host engineering framework, not part of this project: Siemens.Automation.XRef.ExtensionContract.ContainerLogic.
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.CommonServices;
using Siemens.Automation.DomainModel;
using Siemens.Automation.DomainServices.StructureProvider;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.XRef.Data;

namespace Siemens.Automation.XRef.ExtensionContract.ContainerLogic
{
    /// <summary>Lists the elements of a container browsable.</summary>
    public interface IContainerResolver
    {
        IEnumerable<IBrowsable> GetElements(IBrowsable containerBrowsable);
    }

    /// <summary>A container resolver that also gives the hierarchy object to query the container by.</summary>
    public interface IQueryableContainerResolver : IContainerResolver
    {
        IXRefHierarchyObject GetQueryObject(IBrowsable browsable);
    }

    /// <summary>Gives the parent hierarchy object of an element.</summary>
    public interface IParentResolver
    {
        IXRefHierarchyObject GetParent(IXRefHierarchyObject element);
    }

    /// <summary>A DLC that creates the container resolvers of a component.</summary>
    public interface IContainerResolverFactory
    {
        IEnumerable<IContainerResolver> CreateContainerResolvers();
    }

    /// <summary>The host's common resolvers.</summary>
    public static class CommonContainerResolver
    {
        /// <summary>Elements = the browsables of the children of the container's <see cref="IStructureItem"/>.</summary>
        public static IContainerResolver CreateStructuredResolver() => new DelegateResolver(container =>
            (container.AccessService<IStructureItem>()?.Children ?? Enumerable.Empty<IStructureItem>())
                .Select(item => item.AccessService<IBrowsable>()).Where(b => b != null));

        /// <summary>Elements = the children of the folder that are browsable and not deleted.</summary>
        public static IContainerResolver CreateFolderResolver() => new DelegateResolver(FolderChildren);

        /// <summary>Elements = what the generic browser shows below the container.</summary>
        public static IContainerResolver CreateGenericResolver(IGenericBrowser genericBrowser) =>
            new DelegateResolver(genericBrowser.GetChildren);

        internal static IEnumerable<IBrowsable> FolderChildren(IBrowsable container) =>
            (container.AccessService<ICoreObject>()?.Children ?? Enumerable.Empty<ICoreObject>())
                .Where(c => !c.IsDeleted).OfType<IBrowsable>().ToList();
    }

    /// <summary>The host's common queryable resolvers.</summary>
    public static class CommonQueryableContainerResolver
    {
        /// <summary>
        /// Elements = the folder's children; query object = (type, the folder's target, the folder, empty sub-object, locations and filter).
        /// </summary>
        public static IQueryableContainerResolver CreateTargetFolderContentProvider(XRefObjectType xrefObjectType) =>
            new TargetFolderContentProvider(xrefObjectType);

        private sealed class TargetFolderContentProvider : IQueryableContainerResolver
        {
            private readonly XRefObjectType m_Type;
            public TargetFolderContentProvider(XRefObjectType type) { m_Type = type; }

            public IEnumerable<IBrowsable> GetElements(IBrowsable containerBrowsable) => CommonContainerResolver.FolderChildren(containerBrowsable);

            public IXRefHierarchyObject GetQueryObject(IBrowsable browsable)
            {
                var folder = browsable?.AccessService<ICoreObject>() ?? throw new ArgumentNullException(nameof(browsable));
                return new PlainHierarchyObject(m_Type, folder.GetTarget(), folder, Binary.Empty, Binary.Empty, Binary.Empty, Binary.Empty);
            }
        }
    }

    /// <summary>
    /// How the host picks the resolver of a browsable: by the [BrowsableTypeMapping] of the resolver class. A folder's
    /// browsable type is its type with its subtype ("...FolderData.ProgramBlocksFolder").
    /// </summary>
    public static class ContainerResolverLookup
    {
        public static IContainerResolver Find(IEnumerable<IContainerResolver> resolvers, IBrowsable browsable)
        {
            var typeName = browsable.GetBrowsableType().TypeName;
            if (typeName == FolderData.FullName)
                typeName += "." + ((ICoreObject)browsable).GetCoreAttributes().Subtype;
            return resolvers.FirstOrDefault(r => r.GetType().GetCustomAttributes(typeof(BrowsableTypeMappingAttribute), false)
                .Cast<BrowsableTypeMappingAttribute>().Any(a => a.BrowsableTypes.Contains(typeName)));
        }
    }

    internal sealed class DelegateResolver : IContainerResolver
    {
        private readonly Func<IBrowsable, IEnumerable<IBrowsable>> m_GetElements;
        public DelegateResolver(Func<IBrowsable, IEnumerable<IBrowsable>> getElements) { m_GetElements = getElements; }
        public IEnumerable<IBrowsable> GetElements(IBrowsable containerBrowsable) => m_GetElements(containerBrowsable);
    }
}
