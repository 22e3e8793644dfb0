using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.XRef.Data;
using Siemens.Automation.XRef.ExtensionContract.XRefSupport;

namespace Siemens.Welrator.Lang.CrossReference.XRefSupport.FilteringSupport
{
  /// <summary>
  /// Defines an interface to provide the combination of a default value and the value of an attribute
  /// </summary>
  /// <typeparam name="T">The Type of the attribute</typeparam>
  internal interface IAttributeProvision<T>
  {
    /// <summary>
    /// Defines the method to retrieve attribute. 
    /// </summary>
    /// <param name="affectedObject">The object to retrieve attribute from</param>
    /// <returns>The value of the attribute, null if not found</returns>
    T GetAttributeValue( IDisplayInformation affectedObject );

    /// <summary>
    /// Defines the method to retrieve list of default values
    /// </summary>
    /// <param name="scopeObject">The block to retrieve the default values from</param>
    /// <returns>List of default values matching to the scope object</returns>
    IReadOnlyList<DefaultValue<T>> GetDefaultValues( ICoreObject scopeObject );
  }
}
