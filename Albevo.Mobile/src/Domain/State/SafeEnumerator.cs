/*
 * Wraps an enumerator and holds the monitor on the given lock object from construction until
 * Dispose. Other code that locks on the same object waits until the enumeration ends.
 */
using System.Collections;
using System.Collections.Generic;

namespace Albevo.Mobile.Domain.State
{
    public class SafeEnumerator<T> : IEnumerator<T>
    {
        private readonly IEnumerator<T> _inner;
        private readonly object _lock;
        public SafeEnumerator(IEnumerator<T> inner, object @lock)
        {
            _inner = inner;
            _lock = @lock;

            // The lock is taken here, so Dispose must run on the same thread; otherwise
            // Monitor.Exit throws.
            System.Threading.Monitor.Enter(_lock);
        }

        public T Current
        {
            get { return _inner.Current; }
        }

        object IEnumerator.Current
        {
            get { return Current; }
        }

        public void Dispose()
        {
            System.Threading.Monitor.Exit(_lock);
        }

        public bool MoveNext()
        {
            return _inner.MoveNext();
        }

        public void Reset()
        {
            _inner.Reset();
        }
    }
}
