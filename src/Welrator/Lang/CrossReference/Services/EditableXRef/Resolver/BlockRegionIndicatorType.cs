/*
 * Lists the block sections: organization, function and data, with None for no section.
 */
namespace Siemens.Welrator.Lang.CrossReference.Services.EditableXRef.Resolver
{
  internal enum BlockSection
  {
    None,
    Organization,
    Function,
    Data,
  }
}
