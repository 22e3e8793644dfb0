// Stand-in for the host engineering framework, not part of this project: Siemens.Automation.DomainServices.StructureProvider.
using System;
using System.Collections.Generic;

namespace Siemens.Automation.DomainServices.StructureProvider
{
    /// <summary>The data type of a structure root.</summary>
    public interface IStructureDataType
    {
        bool IsStruct { get; }
    }

    /// <summary>The root of the structure of a tag, DB or data type.</summary>
    public interface IStructureRoot : IServiceProvider
    {
        IStructureDataType DataType { get; }
        bool TryResolveRelativeNamePath(string namePath, out IStructureItem structureItem);
        IStructureItem TryFindStructureItem(string namePath);
    }

    /// <summary>One element of a structure.</summary>
    public interface IStructureItem : IServiceProvider
    {
        IStructureRoot Root { get; }
        IEnumerable<IStructureItem> Children { get; }
        string GetNamePath();
        string GetQuotedNamePath();
        T GetService<T>() where T : class;
    }
}
