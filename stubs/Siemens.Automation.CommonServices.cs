// Stand-in for the host engineering framework, not part of this project: Siemens.Automation.CommonServices.
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Automation.CommonServices
{
    /// <summary>Browses the object tree the way a view shows it.</summary>
    public interface IGenericBrowser
    {
        void InitBrowser(string viewName);
        void DefineViewScope(string viewScope);
        IEnumerable<IBrowsable> GetChildren(IBrowsable parent);
    }

    /// <summary>The generic browser DLC: after InitBrowser it lists the browsable, not deleted children of an object.</summary>
    [ExportDlc(Siemens.Welrator.PlcLanguages.Utilities.DlcIds.Platform.CommonServices.GenericBrowser)]
    public class GenericBrowser : IGenericBrowser
    {
        public string ViewName { get; private set; }
        public string ViewScope { get; private set; }

        public void InitBrowser(string viewName) { ViewName = viewName; }
        public void DefineViewScope(string viewScope) { ViewScope = viewScope; }

        public IEnumerable<IBrowsable> GetChildren(IBrowsable parent)
        {
            if (ViewName == null)
                throw new InvalidOperationException("The generic browser is not initialized.");
            var coreObject = parent.AccessService<ICoreObject>();
            return coreObject == null ? Enumerable.Empty<IBrowsable>() : coreObject.Children.Where(c => !c.IsDeleted).OfType<IBrowsable>().ToList();
        }
    }
}
