using System;
using System.Threading;
using System.Threading.Tasks;

namespace Albevo.Mobile.Threading
{
	/// <summary>
	///	A usage pattern allowing for using a Task based mutual exclusion lock.
	/// This is for use in async functions, where default locks or 
	/// Semaphores are not available.
	/// </summary>
	public sealed class AsyncLock
	{
		/// <summary>
		/// A count of 1 and a max of 1 allow one holder at a time; releasing when no one holds it
		/// throws SemaphoreFullException.
		/// </summary>
		private readonly SemaphoreSlim m_semaphore = new SemaphoreSlim(1, 1);
		private readonly Task<IDisposable> m_releaser;

		public AsyncLock()
		{
			// One releaser task is cached and shared by every acquire, so an uncontended lock
			// allocates nothing.
			m_releaser = Task.FromResult((IDisposable)new Releaser(this));
		}

		public Task<IDisposable> LockAsync()
		{
			var wait = m_semaphore.WaitAsync();
			// An immediate acquire returns the cached task. Otherwise a continuation hands back
			// the same releaser once the wait ends, running inline to skip a scheduling hop.
			return wait.IsCompleted ?
				m_releaser :
				wait.ContinueWith((_, state) => (IDisposable)state,
					m_releaser.Result, CancellationToken.None,
					TaskContinuationOptions.ExecuteSynchronously, TaskScheduler.Default);
		}

		private sealed class Releaser : IDisposable
		{
			private readonly AsyncLock m_toRelease;
			internal Releaser(AsyncLock toRelease) { m_toRelease = toRelease; }
			/// <summary>
			/// Not reentrant: awaiting LockAsync again while holding it deadlocks. Disposing a
			/// handle twice releases twice.
			/// </summary>
			public void Dispose() { m_toRelease.m_semaphore.Release(); }
		}
	}
}
