// Starts the conference server's stand-in (stubs/Server, built first through the test project's ProjectReference) on a free loopback port.
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Xunit;

namespace SolriTra.Tests
{
    public class ServerFixture : IDisposable
    {
        public const string Collection = "Server";
        readonly Process server;
        readonly StringBuilder output = new StringBuilder();

        public string BaseUrl { get; }

        /// <summary>What the server has written so far.</summary>
        public string Output { get { lock (output) return output.ToString(); } }

        public ServerFixture()
        {
#if DEBUG
            const string config = "Debug";
#else
            const string config = "Release";
#endif
            var root = new DirectoryInfo(AppContext.BaseDirectory);
            while (root != null && !File.Exists(Path.Combine(root.FullName, "SolriTra.slnx"))) root = root.Parent;
            if (root == null) throw new InvalidOperationException("SolriTra.slnx not found above " + AppContext.BaseDirectory);
            var dll = Path.Combine(root.FullName, "stubs", "Server", "bin", config, "net10.0", "SolriTra.Server.dll");

            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            BaseUrl = "http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();

            var start = new ProcessStartInfo("dotnet") { RedirectStandardOutput = true, RedirectStandardError = true, UseShellExecute = false };
            foreach (var a in new[] { dll, "--urls", BaseUrl }) start.ArgumentList.Add(a);
            server = Process.Start(start);
            server.OutputDataReceived += (s, e) => { lock (output) output.AppendLine(e.Data); };
            server.ErrorDataReceived += (s, e) => { lock (output) output.AppendLine(e.Data); };
            server.BeginOutputReadLine();
            server.BeginErrorReadLine();

            using var http = new HttpClient { Timeout = TimeSpan.FromSeconds(2) };
            for (var until = DateTime.UtcNow.AddSeconds(30); ; Thread.Sleep(200))
            {
                try { if (http.GetAsync(BaseUrl + "/auth/client.html").Result.IsSuccessStatusCode) break; } catch (AggregateException) { }
                if (server.HasExited || DateTime.UtcNow > until)
                {
                    Dispose();
                    lock (output) throw new InvalidOperationException($"Server stand-in did not answer at {BaseUrl} ({dll}):\n{output}");
                }
            }
            Environment.SetEnvironmentVariable("SOLRITRA_SERVER", BaseUrl);
        }

        /// <summary>Signs in through the identity endpoint as the app's authenticator does; the access token, or null when refused.</summary>
        public string SignIn(string userName, string password)
        {
            using var http = new HttpClient(new HttpClientHandler { AllowAutoRedirect = false });
            var query = $"client_id=YOUR_CLIENT_ID&redirect_uri={Uri.EscapeDataString(BaseUrl + "/auth/client.html")}&response_type=token&scope=configApi&state=tests"
                + $"&username={Uri.EscapeDataString(userName)}&password={Uri.EscapeDataString(password)}";
            var fragment = http.GetAsync(BaseUrl + "/identity/connect/authorize?" + query).Result.Headers.Location?.Fragment ?? "";
            return fragment.TrimStart('#').Split('&').Select(p => p.Split('=')).Where(p => p[0] == "access_token").Select(p => Uri.UnescapeDataString(p[1])).FirstOrDefault();
        }

        public void Dispose()
        {
            if (!server.HasExited) { server.Kill(true); server.WaitForExit(5000); }
            server.Dispose();
        }
    }

    [CollectionDefinition(ServerFixture.Collection)]
    public class ServerCollection : ICollectionFixture<ServerFixture> { }
}
