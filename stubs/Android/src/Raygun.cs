// Stands in for Mindscape.Raygun4Net (Android): crash reports are recorded and logged instead of sent.
using System;
using System.Collections.Generic;

namespace Mindscape.Raygun4Net
{
    public class RaygunClient
    {
        public RaygunClient(string apiKey) { ApiKey = apiKey; }
        public string ApiKey { get; }
        /// <summary>The client Attach set up; null before, as in the app until it attaches one.</summary>
        public static RaygunClient Current { get; private set; }
        public static void Attach(string apiKey) { Current = new RaygunClient(apiKey); }
        public List<Exception> Sent { get; } = new List<Exception>();
        public void SendInBackground(Exception exception)
        {
            Sent.Add(exception);
            Console.WriteLine("Raygun report: " + exception);
        }
    }
}
