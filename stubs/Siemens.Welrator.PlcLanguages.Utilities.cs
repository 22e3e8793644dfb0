// Stand-in for the host engineering framework, not part of this project: Siemens.Welrator.PlcLanguages.Utilities.
using System;

namespace Siemens.Welrator.PlcLanguages.Utilities
{
    /// <summary>Disposables that run an action when disposed.</summary>
    public sealed class OnDispose : IDisposable
    {
        private Action m_Action;

        private OnDispose(Action action) { m_Action = action; }

        /// <summary>A disposable that does nothing.</summary>
        public static IDisposable DoNothing() => new OnDispose(null);

        /// <summary>A disposable that runs <paramref name="action"/> on its first Dispose.</summary>
        public static IDisposable Invoke(Action action) => new OnDispose(action);

        public void Dispose()
        {
            var action = m_Action;
            m_Action = null;
            action?.Invoke();
        }
    }
}
