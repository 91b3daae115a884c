using System.Threading.Tasks;
using Connectivity.Plugin;
using System;
using System.Diagnostics;

namespace SolriTra.Mobile
{
	/// <summary>
	/// Reachability helper.
	/// </summary>
	public static class ReachabilityHelper
	{
		/// <summary>
		/// Reachability is inderministic, since this ping checks google.
		/// </summary>
		/// <returns><c>true</c>, if internet connection available was ised, <c>false</c> otherwise.</returns>
		public static async Task<bool> IsInternetConnectionAvailable()
		{
			// Stays false if the check reports the host unreachable within the timeout.
			var isReachable = false;

			// 15000 ms is 15 seconds, the longest a caller can wait on this check.
			const int timeout = 15000; // in milliseconds
			// The elapsed time is measured but never read, so it does not affect the result.
			var sw = new Stopwatch();
			sw.Start();
			isReachable = await CrossConnectivity.Current.IsRemoteReachable("google.com", 80, timeout);
			sw.Stop();

			return isReachable;
		}
	}
}
