using System;
using System.Linq;
using System.Threading.Tasks;

namespace SolriTra.Mobile
{
	public static class TaskExtensions
	{
		/// <summary>
		/// Fires the task without waiting for a result. 
		/// </summary>
		/// <param name="task">Task.</param>
		/// <param name="acceptableExceptions">Acceptable exceptions.</param>
		public static async void Forget(this Task task, params Type[] acceptableExceptions)
		{
			try
			{
				// ConfigureAwait(false) lets the continuation run off the captured context.
				await task.ConfigureAwait(false);
			}
			catch(Exception e)
			{
				// An empty list swallows every exception; otherwise only listed exact types are
				// swallowed and any other one is rethrown from an async void, where nothing can
				// catch it.
				if (acceptableExceptions.Length > 0 && !acceptableExceptions.Contains(e.GetType()))
				{
					throw;
				}
			}
		}
	}
}
