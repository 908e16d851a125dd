// Stand-in for the ModernHttpClient package, which is not served here: NativeMessageHandler
// hands every request on to .NET's own HttpClientHandler (which honours the http_proxy setting).
using System.Net.Http;

namespace ModernHttpClient
{
    public class NativeMessageHandler : HttpClientHandler
    {
    }
}
