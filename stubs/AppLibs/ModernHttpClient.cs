// Stand-in for ModernHttpClient's NativeMessageHandler: hands requests on to the managed HttpClientHandler.
using System.Net.Http;

namespace ModernHttpClient
{
    public class NativeMessageHandler : HttpClientHandler
    {
    }
}
