/*
 * Contract for app settings: registering defaults, opt-in and push flags, data-load state and
 * saving asynchronously.
 */
using System;
using System.Threading.Tasks;

namespace SolriTra.Mobile
{
	public interface ISettings
	{
		void RegisterDefaultSettings();
		bool OptIn { get; set; }
		bool PushNotificationsEnabled { get; set; }
		bool DataLoaded { get; set; }
		DateTime DataLoadTimeStamp { get; set; }
		Task SaveSettingsAsync();
	}
}
