/*
 * Treats two cross-reference symbols as equal when their Id values match, and offers a shared
 * singleton through Instance.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.CrossReference.DOLInternal.XRefLocationManager;
namespace Siemens.Welrator.Lang.CrossReference.DOL.XRefLocationManager
{
    internal class XRefSymbolEqualityComparer : IEqualityComparer<IXRefSymbol>
    {
        public static XRefSymbolEqualityComparer Instance { get; } = new XRefSymbolEqualityComparer();

        bool IEqualityComparer<IXRefSymbol>.Equals(IXRefSymbol x, IXRefSymbol y)
        {
            // Two nulls compare equal, and a null against a non-null symbol compares unequal.
            return x?.Id == y?.Id;
        }

        int IEqualityComparer<IXRefSymbol>.GetHashCode(IXRefSymbol obj)
        {
            // The Id itself serves as the hash, which agrees with Equals for non-null symbols.
            return obj.Id;
        }
    }
}
