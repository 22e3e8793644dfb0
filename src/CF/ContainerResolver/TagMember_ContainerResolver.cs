/*
 * Resolves the members of a virtual member tag for cross-reference browsing and locates a member's
 * parent. A structured resolver, created once in the constructor, supplies the child elements.
 * GetService returns this instance as the IParentResolver. GetParent decodes the encoded member
 * path and its indices from the hierarchy object, trims both to the parent with
 * XRefParentMemberHelper and builds the parent object from them.
 */
using System.Collections.Generic;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.XRef.Data;
using Siemens.Automation.XRef.ExtensionContract.ContainerLogic;
using Siemens.Automation.XRef.ExtensionContract.XRefSupport;
using Siemens.Welrator.Lang.CrossReference.Services;
using Siemens.Welrator.Lang.CrossReference.Services.IndexReference;
using Siemens.Welrator.PlcLanguages.CrossReference.ObjectDescription;

namespace Siemens.Welrator.Lang.CrossReference.ContainerResolver
{
  [BrowsableTypeMapping( "Siemens.Automation.DomainServices.TagService.VirtualMemberTags.VirtualMemberTagBLObject" )]
  [XRefObjectTypeMapping( "ControllerTagsFolder", typeof( SPLXRefObjectType ) )] // For query support we need the same XRefObjectType as PlcTagTable_ContainerResolver.
  [XRefOptimize( XRefOptimization.PreventParentResolving )]
  internal class TagMember_ContainerResolver : IContainerResolver, IParentResolver
  {
    public TagMember_ContainerResolver()
    {
      m_Resolver = CommonContainerResolver.CreateStructuredResolver();
    }

    public IEnumerable<IBrowsable> GetElements( IBrowsable containerBrowsable )
    {
      return m_Resolver.GetElements( containerBrowsable );
    }

    /// <summary>
    /// Answers only the IParentResolver request, with this instance. Every other service type
    /// yields null.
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
    /// Yields null for a null element, for an empty or missing member path, or when the filter data
    /// gives no indices. In those cases no parent is created.
    /// </summary>
    public IXRefHierarchyObject GetParent( IXRefHierarchyObject element )
    {
      if ( element != null )
      {
        LocationConverter.GetEncodedIndexInformationBinary( element, out var memberPath );
        if ( memberPath != null && memberPath.Length > 0 )
        {
          // The path length sets how many indices are read, so each path entry has its matching
          // index.
          var curTagMemberIndices = IndexReferenceConverter.ToArray( element.GetFilterData(), memberPath.Length ).GetIndices();
          if ( curTagMemberIndices != null && curTagMemberIndices.Length > 0 )
          {
            // Both arrays are rewritten in place to describe the parent before it is created.
            Siemens.Welrator.Lang.CrossReference.Utilities.XRefParentMemberHelper.GetParentMemberPath( ref memberPath, ref curTagMemberIndices );
            return Siemens.Welrator.Lang.CrossReference.Utilities.XRefParentMemberHelper.CreateHierarchyObject( element, memberPath, curTagMemberIndices );
          }
        }
      }

      return null;
    }

    #endregion

    private IContainerResolver m_Resolver;
  }
}
