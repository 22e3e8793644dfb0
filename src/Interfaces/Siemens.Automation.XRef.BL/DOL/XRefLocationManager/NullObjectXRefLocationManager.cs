/*
 * Implements both location-manager interfaces without keeping any state. Every add, remove and
 * dependency call returns a new XRefOperationResult and stores nothing, every query returns an
 * empty sequence, and Reset does nothing. A location added through AddLocation is therefore never
 * seen again by GetLocations or by any of the persistent or net-id queries.
 */
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang.CrossReference.DOLInternal.XRefLocationManager;

namespace Siemens.Welrator.Lang.CrossReference.DOL.XRefLocationManager
{
	internal class NullObjectXRefLocationManager : IXRefLocationManagerInternal, IXRefLocationManager
	{
		public IXRefOperationResult AddLocation(IXRefSymbol xRefSymbol, XRefLocation xRefLocation)
		{
			// Callers only see what a default XRefOperationResult reports; nothing is recorded.
			return new XRefOperationResult();
		}

		public IEnumerable<XRefLocation> GetLocations(IXRefSymbol xRefSymbol)
		{
			// This is a new zero-length array on each call, so enumerating it yields nothing.
			return new XRefLocation[0];
		}

		public IXRefOperationResult RemoveLocation(IXRefSymbol xRefSymbol, XRefLocation xRefLocation)
		{
			return new XRefOperationResult();
		}

		public IXRefOperationResult RemoveXRefSymbol(IXRefSymbol xRefSymbol)
		{
			return new XRefOperationResult();
		}

		public IEnumerable<KeyValuePair<IXRefSymbol, IEnumerable<XRefLocation>>> GetAllXRefLocations()
		{
			return new KeyValuePair<IXRefSymbol, IEnumerable<XRefLocation>>[0];
		}

		public IEnumerable<KeyValuePair<IXRefSymbol, IEnumerable<XRefLocation>>> GetPersistentXRefLocations()
		{
			return new KeyValuePair<IXRefSymbol, IEnumerable<XRefLocation>>[0];
		}

		public IEnumerable<XRefLocation> GetPersistentLocations(IXRefSymbol xRefSymbol)
		{
			// Enumerable.Empty hands back a shared empty sequence instead of a new array, but it
			// enumerates the same as the arrays above.
			return Enumerable.Empty<XRefLocation>();
		}

		public IXRefOperationResult HandleDependencyChanged(IXRefSymbol symbol, IXRefSymbol newDependency)
		{
			return new XRefOperationResult();
		}

		public IXRefOperationResult HandleDependencyDeleted(IXRefSymbol superSymbol, IXRefSymbol obsoleteSymbol)
		{
			return new XRefOperationResult();
		}

		public IEnumerable<XRefLocation> GetLocationsWithNetIdUid(IXRefSymbol xRefSymbol, int netId, int uid)
		{
			return Enumerable.Empty<XRefLocation>();
		}

		public IEnumerable<XRefLocation> GetLocationsWithNetId(IXRefSymbol xRefSymbol, int netId)
		{
			return Enumerable.Empty<XRefLocation>();
		}

		/// <summary>
		/// There is no state to clear.
		/// </summary>
		public void Reset()
		{
		}

		public IEnumerable<XRefLocation> GetPersistentLocationsWithNetIdUid(IXRefSymbol xRefSymbol, int netId, int uid)
		{
			return Enumerable.Empty<XRefLocation>();
		}
	}
}
