/*
 * Makes Flurl's HTTP clients send requests through ModernHttpClient's NativeMessageHandler instead
 * of the default handler.
 */
using Flurl.Http.Configuration;
using ModernHttpClient;
using System.Net.Http;

namespace SolriTra.Mobile.Framework
{
    public class ModernHttpClientFactory : DefaultHttpClientFactory
    {
        public override HttpMessageHandler CreateMessageHandler()
        {
            return new NativeMessageHandler();
        }
    }
}
