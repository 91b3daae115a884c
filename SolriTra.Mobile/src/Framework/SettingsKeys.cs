/*
 * Constant key names for stored settings values, so every lookup uses the same spelling.
 */
namespace SolriTra.Mobile.Framework
{
	public static class SettingsKeys {
		public const string FetchEventData = "FetchEventData";
		public const string DataLoadTimeStamp = "DataLoadTimeStamp";
		public const string OptIn = "OptIn";
		/// <summary>
		/// The constant's name differs from its key text, so search for the text when tracing
		/// stored values.
		/// </summary>
		public const string PushNotifications = "PushNotificationsEnabled";
		public const string VersionNumber = "VersionNumber";
		public const string BuildNumber = "BuildNumber";
		public const string SvnRevision = "SvnRevision";
	}
}
