// Stand-in for the HybridWebSocket library's WebSocket: binary messages over .NET's ClientWebSocket, every event raised on the frame loop.
using System;
using System.IO;
using System.Net.WebSockets;
using System.Threading;
using System.Threading.Channels;
using System.Threading.Tasks;
using UnityEngine;

namespace HybridWebSocket
{
    public enum WebSocketState { Connecting, Open, Closing, Closed }

    public enum WebSocketCloseCode
    {
        NotSet = 0, Normal = 1000, Away = 1001, ProtocolError = 1002, UnsupportedData = 1003, Undefined = 1004,
        NoStatus = 1005, Abnormal = 1006, InvalidData = 1007, PolicyViolation = 1008, TooBig = 1009,
        MandatoryExtension = 1010, ServerError = 1011, TlsHandshakeFailure = 1015
    }

    public class WebSocket
    {
        public event Action OnOpen;
        public event Action<byte[]> OnMessage;
        public event Action<string> OnError;
        public event Action<WebSocketCloseCode> OnClose;

        static readonly byte[] closeMarker = new byte[0];
        readonly Uri uri;
        ClientWebSocket socket;
        CancellationTokenSource stop;
        Channel<byte[]> outgoing;
        int generation;

        public WebSocket(string url) { uri = new Uri(url); }

        public WebSocketState GetState()
        {
            if (socket == null) return WebSocketState.Closed;
            switch (socket.State)
            {
                case System.Net.WebSockets.WebSocketState.None:
                case System.Net.WebSockets.WebSocketState.Connecting: return WebSocketState.Connecting;
                case System.Net.WebSockets.WebSocketState.Open: return WebSocketState.Open;
                case System.Net.WebSockets.WebSocketState.CloseSent:
                case System.Net.WebSockets.WebSocketState.CloseReceived: return WebSocketState.Closing;
                default: return WebSocketState.Closed;
            }
        }

        public void Connect()
        {
            socket = new ClientWebSocket();
            stop = new CancellationTokenSource();
            outgoing = Channel.CreateUnbounded<byte[]>();
            generation = NetState.generation;
            NetState.Track(this);
            var s = socket; var token = stop.Token; var queue = outgoing;
            Task.Run(() => Run(s, token, queue));
        }

        async Task Run(ClientWebSocket s, CancellationToken token, Channel<byte[]> queue)
        {
            WebSocketCloseCode code = WebSocketCloseCode.Abnormal;
            try
            {
                await s.ConnectAsync(uri, token);
                Raise(() => { if (OnOpen != null) OnOpen(); });
                _ = SendLoop(s, token, queue);
                var buffer = new byte[8192];
                var message = new MemoryStream();
                while (true)
                {
                    var result = await s.ReceiveAsync(new ArraySegment<byte>(buffer), token);
                    if (result.MessageType == WebSocketMessageType.Close)
                    {
                        code = result.CloseStatus.HasValue ? (WebSocketCloseCode)(int)result.CloseStatus.Value : WebSocketCloseCode.NoStatus;
                        if (s.State == System.Net.WebSockets.WebSocketState.CloseReceived)
                            await s.CloseOutputAsync(WebSocketCloseStatus.NormalClosure, "", CancellationToken.None);
                        break;
                    }
                    message.Write(buffer, 0, result.Count);
                    if (result.EndOfMessage)
                    {
                        byte[] data = message.ToArray();
                        message.SetLength(0);
                        Raise(() => { if (OnMessage != null) OnMessage(data); });
                    }
                }
            }
            catch (Exception e)
            {
                if (!token.IsCancellationRequested)
                {
                    string text = e.InnerException != null ? e.InnerException.Message : e.Message;
                    Raise(() => { if (OnError != null) OnError(text); });
                }
                else code = WebSocketCloseCode.Normal;
            }
            queue.Writer.TryComplete();
            Raise(() => { if (OnClose != null) OnClose(code); });
        }

        async Task SendLoop(ClientWebSocket s, CancellationToken token, Channel<byte[]> queue)
        {
            try
            {
                await foreach (byte[] data in queue.Reader.ReadAllAsync(token))
                {
                    if (data == closeMarker) { await s.CloseOutputAsync(WebSocketCloseStatus.NormalClosure, "", token); return; }
                    await s.SendAsync(new ArraySegment<byte>(data), WebSocketMessageType.Binary, true, token);
                }
            }
            catch (Exception e)
            {
                if (!token.IsCancellationRequested) Raise(() => { if (OnError != null) OnError(e.Message); });
            }
        }

        void Raise(Action a)
        {
            int g = generation;
            Host.Post(() => { if (g == NetState.generation) a(); });
        }

        /// <summary>Queues data to go out in order; when the socket is not open the data is dropped and OnError says so.</summary>
        public void Send(byte[] data)
        {
            if (GetState() != WebSocketState.Open || !outgoing.Writer.TryWrite((byte[])data.Clone()))
                Raise(() => { if (OnError != null) OnError("WebSocket is not open."); });
        }

        public void Close()
        {
            if (socket == null) return;
            // Closes after the queued sends; a socket that is not open yet is dropped at once.
            if (GetState() != WebSocketState.Open || !outgoing.Writer.TryWrite(closeMarker)) stop.Cancel();
        }

        internal void Abort() { if (stop != null) stop.Cancel(); if (socket != null) socket.Abort(); }
    }
}
