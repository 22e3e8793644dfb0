// Stand-in for the host engineering framework, not part of this project: Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow.
using System;
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;

namespace Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow
{
    /// <summary>How a client uses the ident manager while registered.</summary>
    public enum IdentManagerRegisterMode { Read, LoadAll }

    /// <summary>The object whose idents a manager holds.</summary>
    public interface IExternalContext
    {
        ICoreObject ContextObject { get; }
    }

    /// <summary>The idents of one block; read them only while registered.</summary>
    public interface IIdentManager
    {
        IExternalContext ExternalContext { get; }
        IDisposable Register(IdentManagerRegisterMode mode);
        IIdent Get(int refId);
    }

    /// <summary>Idents kept by ref id.</summary>
    public class BlockIdentManager : IIdentManager, IExternalContext
    {
        private readonly Dictionary<int, IIdent> m_Idents = new Dictionary<int, IIdent>();
        private int m_Registrations;

        public BlockIdentManager(ICoreObject contextObject) { ContextObject = contextObject; }

        public ICoreObject ContextObject { get; }
        public IExternalContext ExternalContext => this;

        public BlockIdentManager Add(int refId, IIdent ident) { m_Idents[refId] = ident; return this; }

        public IDisposable Register(IdentManagerRegisterMode mode)
        {
            m_Registrations++;
            return new Registration(this);
        }

        public IIdent Get(int refId)
        {
            if (m_Registrations == 0)
                throw new InvalidOperationException("The ident manager is read without registration.");
            return m_Idents.TryGetValue(refId, out var ident) ? ident : null;
        }

        private sealed class Registration : IDisposable
        {
            private BlockIdentManager m_Manager;
            public Registration(BlockIdentManager manager) { m_Manager = manager; }
            public void Dispose()
            {
                if (m_Manager != null)
                    m_Manager.m_Registrations--;
                m_Manager = null;
            }
        }
    }
}
