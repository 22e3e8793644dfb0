/*
 * Rewrites a cross-reference location into a create-reference access kind and copies every other
 * field. It chooses the path-access variant when the original kind is one of the symbol-info path
 * accesses.
 */
using System;
using Siemens.Welrator.Lang.CrossReference.DOLInternal.XRefLocationManager;
namespace Siemens.Welrator.Lang.CrossReference.DOL.XRefLocationManager
{
    internal class XRefPropagationTransformationCreateRefStrategy : IXRefPropagationTransformationStrategy
    {
        private bool IsSymbInfoPathAccess(XRefLocation xRefLocation)
        {
            // KindCreateRef_SymbInfoPathAccess is in this list, so a location already of that kind
            // is rebuilt with the same kind.
            XRefAccessKind[] accessKinds =
            {
                XRefAccessKind.KindStaticSymIdInfoComponentFB,
                XRefAccessKind.KindStaticSymIdInfoComponent,
                XRefAccessKind.KindStaticSymIdInfoAssignment,
                XRefAccessKind.KindTempSymIdInfoAssignment,
                XRefAccessKind.KindTempSymIdInfoAssignerIndex,
                XRefAccessKind.KindStaticSymIdInfoPullParam,
                XRefAccessKind.KindCreateRef_SymbInfoPathAccess
            };

            if (Array.Exists(accessKinds, elem => elem == xRefLocation.AccessKind))
            {
                return true;
            }

            return false;
        }

        public XRefLocation TransformXRef(XRefLocation xRefLocation)
        {
            // KindCreateRef is already the target kind, so the same instance is returned instead
            // of a copy.
            if (xRefLocation.AccessKind == XRefAccessKind.KindCreateRef)
            {
                return xRefLocation;
            }

            XRefAccessKind newKind;
            // For example, KindTempSymIdInfoAssignment becomes KindCreateRef_SymbInfoPathAccess,
            // and any kind outside the list becomes KindCreateRef.
            if (IsSymbInfoPathAccess(xRefLocation))
            {
                newKind = XRefAccessKind.KindCreateRef_SymbInfoPathAccess;
            }
            else
            {
                newKind = XRefAccessKind.KindCreateRef;
            }

            // Only the access kind changes; the identifiers, line number, name and hidden flag are
            // carried over.
            return new XRefLocation(newKind, xRefLocation.LineNo, xRefLocation.Name,
                xRefLocation.NetID, xRefLocation.OperationID, xRefLocation.UID, xRefLocation.XRefHidden);
        }
    }
}
