// Stand-in support for the Net/ part of the engine stand-in (no Unity counterpart): lets Host.Reset drop pending network work and clear the statics.
using System.Collections.Generic;

namespace UnityEngine
{
    internal static class NetState
    {
        /// <summary>Raised by Clear; HTTP completions and socket events of an older generation are dropped.</summary>
        internal static volatile int generation;
        static readonly List<HybridWebSocket.WebSocket> sockets = new List<HybridWebSocket.WebSocket>();

        internal static void Track(HybridWebSocket.WebSocket socket) { lock (sockets) sockets.Add(socket); }

        /// <summary>Host.Reset calls this: aborts open sockets, forgets host assets and Facebook log-in.</summary>
        internal static void Clear()
        {
            generation++;
            lock (sockets) { foreach (var s in sockets) s.Abort(); sockets.Clear(); }
            AssetBundle.Clear();
            Facebook.Unity.FB.Clear();
        }
    }
}
