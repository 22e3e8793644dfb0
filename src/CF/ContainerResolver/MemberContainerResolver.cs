/*
 * Resolves the child elements of a member for cross-reference browsing, and also finds a member's
 * parent in the hierarchy. GetElements reads the IMember service from the container. Members of
 * function block type are expanded through their block interface; any other member is expanded
 * through its structure provider children. GetService exposes this same instance as the
 * IParentResolver. GetParent works on a hierarchy object alone: it decodes the member path and
 * indices, trims them to the parent and builds a new object. All element sequences are lazy
 * iterators, so the work runs only as the caller enumerates them.
 */
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.DomainServices.StructureProvider;
using Siemens.Automation.XRef.Data;
using Siemens.Automation.XRef.ExtensionContract.ContainerLogic;
using Siemens.Automation.XRef.ExtensionContract.XRefSupport;
using Siemens.Welrator.Lang.API.TypeSystem;
using Siemens.Welrator.Lang.CrossReference.Services;
using Siemens.Welrator.Lang.CrossReference.Services.IndexReference;
using Siemens.Welrator.Lang.CrossReference.Utilities;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Utilities;

namespace Siemens.Welrator.Lang.CrossReference.ContainerResolver
{
  [BrowsableTypeMapping("Siemens.Welrator.Lang.StructureProvider.LeafStructureItem")]
  [XRefOptimize(XRefOptimization.PreventParentResolving)]
  internal class MemberContainerResolver : IContainerResolver, IParentResolver
  {
    /// <summary>
    /// Returns an empty sequence when the container offers no IMember service. Otherwise the result
    /// is lazy, and no children are read until enumeration.
    /// </summary>
    public IEnumerable<IBrowsable> GetElements(IBrowsable containerBrowsable)
    {
      IMember member = containerBrowsable.AccessService<IMember>();
      if ( member != null )
      {
        // Either block type, plain or simple, takes the block interface path. Every other type
        // falls through to the structure provider.
        if ( member.TypeData.IsType( TypeClass.FunctionBlockType ) ||
             member.TypeData.IsType( TypeClass.SimpleFunctionBlockType ) )
        {
          return GetElementsFromBlockInterface( member );
        }

        //Search in the "static members" of the block instance.
        return GetElementsFromStructureProvider( member );
      }

      return Enumerable.Empty<IBrowsable>();
    }

    /// <summary>
    /// Only an IParentResolver request is answered, with this instance. Any other service type
    /// gives null.
    /// </summary>
    public object GetService( System.Type serviceType )
    {
      if ( serviceType == typeof( IParentResolver ) )
      {
        return this;
      }

      return null;
    }

    #region IParentResolver Members

    /// <summary>
    /// Returns null when the element is null, when its encoded member path is missing or empty, or
    /// when no indices are found for that path.
    /// </summary>
    public IXRefHierarchyObject GetParent( IXRefHierarchyObject element )
    {
      if ( element != null )
      {
        LocationConverter.GetEncodedIndexInformationBinary( element, out var memberPath );
        if ( memberPath != null && memberPath.Length > 0 )
        {
          // The filter data is decoded with the path length as the count, so the index array lines
          // up with the member path.
          var indices = IndexReferenceConverter.ToArray( element.GetFilterData(), memberPath.Length ).GetIndices();
          if ( indices != null && indices.Length > 0 )
          {
            // Both arrays are passed by ref. The helper rewrites them to the parent's path and
            // indices before the parent object is built from them.
            XRefParentMemberHelper.GetParentMemberPath( ref memberPath, ref indices );
            return XRefParentMemberHelper.CreateHierarchyObject( element, memberPath, indices );
          }
        }
      }

      return null;
    }

    #endregion

    #region Helper Methods

    /// <summary>
    /// Yields the IBrowsable of each child structure item and skips children without one. A member
    /// with no IStructureItem yields nothing.
    /// </summary>
    private IEnumerable<IBrowsable> GetElementsFromStructureProvider( IMember member )
    {
      IStructureItem structure = member.AccessService<IStructureItem>();

      if ( structure != null )
      {
        foreach ( IStructureItem item in structure.Children )
        {
          IBrowsable browsable = item.AccessService<IBrowsable>();

          if ( browsable != null )
          {
            yield return browsable;
          }
        }
      }
    }

    private IEnumerable<IBrowsable> GetElementsFromBlockInterface( IMember member )
    {
      // For an array of function blocks, the children are the array elements themselves. The yield
      // break keeps the interface flattening below from running as well.
      if ( member.TypeData.IsArray )
      {
        // Array of FB - skip structure declaration and return element
        foreach ( var arrayElement in GetArrayFbElements( member ) )
        {
          IBrowsable browsable = arrayElement.AccessService<IBrowsable>();

          if ( browsable != null )
          {
            yield return browsable;
          }
        }

        yield break;
      }

      foreach ( var identifier in GetFbMember( member ) )
      {
        IBrowsable browsable = identifier.AccessService<IBrowsable>();

        if ( browsable != null )
        {
          yield return browsable;
        }
      }
    }

    /// <summary>
    /// Flattens one level: children of a section member are inlined, and other children are kept as
    /// they are. Example: children [section{a, b}, c] give [a, b, c]. Null children give an empty
    /// list.
    /// </summary>
    private IList<IMember> GetFbMember( IMember member )
    {
      if ( member.Children != null )
      {
        IList<IMember> fbMember = new List<IMember>();

        foreach ( IMember currentMember in member.Children )
        {
          if ( currentMember.IsSection )
          {
            fbMember.AddRange( currentMember.Children );
          }
          else
          {
            fbMember.Add( currentMember );
          }
        }

        return fbMember;
      }

      return new List<IMember>();
    }

    /// <summary>
    /// Returns the member's own Children list when present, else a new empty list.
    /// </summary>
    private IList<IMember> GetArrayFbElements( IMember member )
    {
      if ( member.Children != null )
      {
        return member.Children;
      }

      return new List<IMember>();
    }

    #endregion
  }
}
