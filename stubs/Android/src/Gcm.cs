// Stands in for the Google Cloud Messaging client component (GcmClient): registrations are recorded and logged.
using System;
using System.Collections.Generic;
using Android.Content;

namespace Gcm
{
    public static class GcmClient
    {
        /// <summary>Each call in order, e.g. "Register 123456" or "UnRegister".</summary>
        public static List<string> Calls { get; } = new List<string>();
        static void Record(string call) { Calls.Add(call); Console.WriteLine("GcmClient." + call); }
        public static void CheckDevice(Context context) => Record("CheckDevice");
        public static void CheckManifest(Context context) => Record("CheckManifest");
        public static void Register(Context context, params string[] senderIds) => Record("Register " + string.Join(",", senderIds));
        public static void UnRegister(Context context) => Record("UnRegister");
    }
}
