/*
 * Extends the cross-reference symbol contract with a read-only Ident property that exposes the
 * symbol's IIdent.
 */
using Siemens.Welrator.Lang.CrossReference.DOLInternal.XRefLocationManager;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;

namespace Siemens.Welrator.Lang.CrossReference.DOL.XRefLocationManager.CompatibilityApi
{
  internal interface ICompatibleXRefSymbol : IXRefSymbol
  {
    IIdent Ident { get; } 
  }
}
