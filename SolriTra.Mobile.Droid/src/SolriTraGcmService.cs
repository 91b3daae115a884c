using Android.Content;
using Gcm;

namespace SolriTra.Mobile.Droid
{
    /// <summary>
    /// Registers the device for push notifications with Google Cloud Messaging.
    /// </summary>
    public static class SolriTraGcmService
    {
        const string SenderId = "YOUR_SENDER_ID";

        /// <summary>
        /// Checks that the device supports GCM and the manifest declares what it needs.
        /// </summary>
        public static void Initialize(Context context)
        {
            GcmClient.CheckDevice(context);
            GcmClient.CheckManifest(context);
        }

        public static void Register(Context context)
        {
            GcmClient.Register(context, SenderId);
        }
    }
}
