/*
 * Stores user settings in the Xamarin.Forms Application.Current.Properties dictionary under string
 * keys. Each property's setter writes its value into the dictionary, and its getter reads the
 * value back through a typed helper. When the key is absent, that helper returns false, 0, an
 * empty string, default DateTime or null. SaveSettingsAsync writes the dictionary to storage.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace SolriTra.Mobile
{
    /// <summary>
    /// This is the Settings class that can be used in your Core solution or in any
    /// of your client applications. All settings are laid out the same exact way with getters
    /// and setters. 
    /// </summary>
    public class Settings : ISettings
    {

        public Settings()
        {
            RegisterDefaultSettings();
        }

        /// <summary>
        /// Adds the key or overwrites its value in the in-memory dictionary.
        /// </summary>
        static void SetSetting(string key, object value)
        {

            Application.Current.Properties[key] = value;

        }

        static bool GetBoolForKey(string key)
        {
            if (Application.Current.Properties.ContainsKey(key))
            {
                // The cast throws InvalidCastException if the key holds another type, for example
                // an int stored under a bool key.
                return (bool)Application.Current.Properties[key];
            }

            return false;
        }

        static int GetIntForKey(string key)
        {
            if (Application.Current.Properties.ContainsKey(key))
            {
                return (int)Application.Current.Properties[key];
            }

            return 0;
        }

        static string GetStringForKey(string key)
        {
            if (Application.Current.Properties.ContainsKey(key))
            {
                return (string)Application.Current.Properties[key];
            }

            return string.Empty;
        }

        static DateTime GetDateTimeForKey(string key)
        {

            if (Application.Current.Properties.ContainsKey(key))
            {
                return (DateTime)Application.Current.Properties[key];
            }

            return default(DateTime);
        }

        static object GetObjectForKey(string key)
        {
            if (Application.Current.Properties.ContainsKey(key))
            {
                return Application.Current.Properties[key];

            }

            return null;
        }

        /// <summary>
        /// Calls SavePropertiesAsync to write the current dictionary to persistent storage.
        /// </summary>
        public async Task SaveSettingsAsync()
        {

            await Application.Current.SavePropertiesAsync();

        }

        /// <summary>
        /// Empty, so the constructor registers nothing and absent keys fall back to the getters'
        /// defaults.
        /// </summary>
        public void RegisterDefaultSettings()
        {


        }

        public bool DataLoaded
        {
            get
            {

                // The stored key is "FetchEventData", not the property name, so code reading
                // Properties directly must use that key.
                return GetBoolForKey("FetchEventData");

            }
            set
            {

                SetSetting("FetchEventData", value);
            }
        }

        public DateTime DataLoadTimeStamp
        {
            get
            {

                // Returns default(DateTime), which is DateTime.MinValue, until a timestamp has
                // been set.
                return GetDateTimeForKey("DataLoadTimeStamp");

            }
            set
            {
                SetSetting("DataLoadTimeStamp", value);
            }
        }

        public bool OptIn
        {
            get
            {

                return GetBoolForKey("OptIn");
            }
            set
            {

                SetSetting("OptIn", value);
            }
        }

        public bool PushNotificationsEnabled
        {
            get
            {

                return GetBoolForKey("PushNotificationsEnabled");
            }
            set
            {

                SetSetting("PushNotificationsEnabled", value);
            }
        }

      
    }
}
