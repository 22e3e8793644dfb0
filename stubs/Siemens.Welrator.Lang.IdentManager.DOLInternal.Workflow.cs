// Stand-in for the host engineering framework, not part of this project: Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow.
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.DependencyStructures;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;

namespace Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow
{
    /// <summary>Which idents a query returns.</summary>
    public enum IdentSearchMode { All, OnlyLocal, FindAllIdents = All }

    /// <summary>The idents of one block.</summary>
    public interface IIdentManager : IIdentManagerExternal, IServiceProvider
    {
        bool IsInitialized { get; }
        bool IsDisposed { get; }
        IIdentManagerCookie Register(IdentManagerRegisterMode mode);
        IEnumerable<IIdent> GetIdentsByType(Type identType, bool includeDerived, IdentSearchMode searchMode);
    }

    /// <summary>A registration of an ident manager; disposing it ends the registration.</summary>
    public interface IIdentManagerCookie : IDisposable
    {
        IIdentManager IdentManager { get; }
    }

    /// <summary>The stand-in's ident manager of a block: its idents, and the registrations made.</summary>
    public class BlockIdentManager : IIdentManager, IExternalContext, IIdentManagerExternalReferenceAccess
    {
        private readonly List<IIdent> m_Idents = new List<IIdent>();

        public BlockIdentManager(ICoreObject contextObject) { ContextObject = contextObject; }

        public ICoreObject ContextObject { get; }
        public string ContextProviderGuid { get; set; } = "256E1960-4E24-4683-B45C-42199F207B31";
        public IExternalContext ExternalContext => this;
        public bool IsInitialized { get; set; } = true;
        public bool IsDisposed { get; set; }
        public List<Cookie> Cookies { get; } = new List<Cookie>();
        public IReadOnlyList<IIdent> Idents => m_Idents;

        /// <summary>Adds an ident; it gets the next reference id unless it has one.</summary>
        public T Add<T>(T ident) where T : IdentBase
        {
            ident.IdentManager = this;
            if (ident.RefId == 0)
                ident.RefId = m_Idents.Count + 1;
            m_Idents.Add(ident);
            return ident;
        }

        public IIdent Get(int refId) => m_Idents.FirstOrDefault(i => i.RefId == refId);

        /// <summary>The manager's services: it answers for its references to outside objects itself.</summary>
        public object GetService(Type serviceType) => serviceType.IsInstanceOfType(this) ? this : null;

        /// <summary>The idents that refer to <paramref name="externalObject"/> (a tag, constant, block, data type or instruction proxy).</summary>
        public IEnumerable<int> GetIdentRefIds_ForExternalObject(ICoreObject externalObject) =>
            m_Idents.Where(i => Equals(ReferencedObject(i), externalObject)).Select(i => i.RefId).ToList();

        private static ICoreObject ReferencedObject(IIdent ident)
        {
            switch (ident)
            {
                case ISimpleAccess simpleAccess: return simpleAccess.TagRef;
                case IGlobalConstant globalConstant: return globalConstant.TagRef;
                case IGlobalAccess globalAccess: return globalAccess.GetBlock();
                case ICodeBlockOperand codeBlock: return codeBlock.GetBlock();
                case IAufDBBlock dataBlock: return dataBlock.GetBlock();
                case IDataTypeBlock dataType: return dataType.GetBlock();
                case IInstructionInternal instruction: return instruction.GetLinkedLibraryProxy();
                default: return null;
            }
        }

        public IIdentManagerCookie Register(IdentManagerRegisterMode mode)
        {
            var cookie = new Cookie(this, mode);
            Cookies.Add(cookie);
            return cookie;
        }

        public IEnumerable<IIdent> GetIdentsByType(Type identType, bool includeDerived, IdentSearchMode searchMode) =>
            m_Idents.Where(i => includeDerived ? identType.IsInstanceOfType(i) : i.GetType() == identType).ToList();

        public sealed class Cookie : IIdentManagerCookie
        {
            public Cookie(IIdentManager identManager, IdentManagerRegisterMode mode) { IdentManager = identManager; Mode = mode; }
            public IIdentManager IdentManager { get; }
            public IdentManagerRegisterMode Mode { get; }
            public bool IsDisposed { get; private set; }
            public void Dispose() => IsDisposed = true;
        }
    }
}
