// Stand-in for the ModernHttpClient package (not served by any registry here): its
// NativeMessageHandler hands requests to the phone's native HTTP stack; on this machine it is the
// plain managed HttpClientHandler.
using System.Net.Http;

namespace ModernHttpClient
{
    public class NativeMessageHandler : HttpClientHandler
    {
    }
}
