/*
 * Sends log output for the shared LogUtilityBase to the console through Console.WriteLine.
 * Exceptions go to Raygun in the background and are dropped when no Raygun client is current.
 */
using System;
using Mindscape.Raygun4Net;
using Android.Util;
using Java.Lang;
using SysException = System.Exception;

namespace Albevo.Mobile.Utility.Droid
{
	public class LogUtility : Core.LogUtilityBase
	{
		public LogUtility (LogLevel level) : base (level)
		{
		  this.ConsoleLogLevel = level;
		}

		public LogUtility() : this(LogLevel.All)
		{
		}

		protected override void ConsoleLog(string message)
		{
			Console.WriteLine(message);
		}

		protected override void ConsoleLog(string format, params object[] args)
		{
			Console.WriteLine(format, args);
		}

		protected override void LogRemoteException(SysException ex)
		{
			if (RaygunClient.Current != null)
			{
				RaygunClient.Current.SendInBackground(ex);
			}
		}

		protected override void LogRemoteException(SysException ex, string message)
		{
			if (RaygunClient.Current != null)
			{
				if (string.IsNullOrEmpty(message))
				{
					RaygunClient.Current.SendInBackground(ex);
				}
				else
				{
					// A non-empty message becomes an outer exception with the original one inside
					// it, so the report keeps both the message text and the original exception.
					SysException newEx = new SysException(message, ex);
					RaygunClient.Current.SendInBackground(newEx);
				}
			}
		}
	}
}
