/*
 * Declares a single parameterless GetTransaction call that returns nothing.
 */
namespace Siemens.Welrator.Lang.CrossReference.Services.Transaction
{
  internal interface IIECPL_XRefDataSourceTransaction
  {
    void GetTransaction();
  }
}
