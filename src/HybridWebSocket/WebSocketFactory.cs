/*
 * Builds a new WebSocket for the given URL through one static call.
 */
namespace HybridWebSocket
{
    public static class WebSocketFactory
    {
        public static WebSocket CreateInstance(string url)
        {
            return new WebSocket(url);
        }
    }
}
