// Stand-in for Lidgren.Network (not served by NuGet): real messages over loopback TCP, only the members the game calls.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace Lidgren.Network
{
    public enum NetIncomingMessageType { StatusChanged, Data }
    public enum NetConnectionStatus { None, InitiatedConnect, Connected, Disconnected }
    public enum NetDeliveryMethod { ReliableOrdered }

    public class NetPeerConfiguration
    {
        /// <summary>
        /// PingInterval is never read here, while Lidgren uses it to send pings and measure
        /// round-trip time.
        /// </summary>
        public float ConnectionTimeout = 25f, PingInterval = 4f;
        public int Port;
        /// <summary>
        /// appId is ignored here; Lidgren refuses connections between peers whose application
        /// identifiers differ.
        /// </summary>
        public NetPeerConfiguration(string appId) { }
    }

    public class NetOutgoingMessage
    {
        internal readonly MemoryStream Data = new MemoryStream();
        readonly BinaryWriter w;
        internal NetOutgoingMessage() { w = new BinaryWriter(Data); }
        public void Write(byte v) { w.Write(v); }
        public void Write(bool v) { w.Write(v); }
        public void Write(int v) { w.Write(v); }
        public void Write(double v) { w.Write(v); }
        public void Write(string v) { w.Write(v ?? ""); }
    }

    public class NetIncomingMessage
    {
        readonly BinaryReader r;
        public NetIncomingMessageType MessageType { get; }
        public NetConnection SenderConnection { get; }
        internal NetIncomingMessage(NetIncomingMessageType type, NetConnection sender, byte[] data)
        {
            MessageType = type; SenderConnection = sender; r = new BinaryReader(new MemoryStream(data));
        }
        internal static NetIncomingMessage Status(NetConnection c, NetConnectionStatus s, string reason)
        {
            var m = new NetOutgoingMessage();
            m.Write((byte)s); m.Write(reason);
            return new NetIncomingMessage(NetIncomingMessageType.StatusChanged, c, m.Data.ToArray());
        }
        public byte ReadByte() { return r.ReadByte(); }
        public bool ReadBoolean() { return r.ReadBoolean(); }
        public int ReadInt32() { return r.ReadInt32(); }
        public double ReadDouble() { return r.ReadDouble(); }
        public string ReadString() { return r.ReadString(); }
    }

    // Frames on the wire: int32 length, then a kind byte (0 data, 1 disconnect with a UTF-8 reason) and the payload.
    public class NetConnection
    {
        readonly NetPeer peer;
        readonly object gate = new object();
        Socket socket;
        public NetConnectionStatus Status { get; private set; } = NetConnectionStatus.InitiatedConnect;

        internal NetConnection(NetPeer peer) { this.peer = peer; }

        public void Disconnect(string reason)
        {
            lock (gate)
            {
                bool up = Status == NetConnectionStatus.Connected;
                Status = NetConnectionStatus.Disconnected;
                // The reader thread closes the socket once the other side has closed its end.
                if (up) try { Frame(1, Encoding.UTF8.GetBytes(reason ?? "")); socket.Shutdown(SocketShutdown.Send); } catch { }
            }
        }

        internal void Send(byte[] payload)
        {
            lock (gate) if (Status == NetConnectionStatus.Connected) try { Frame(0, payload); } catch { }
        }

        void Frame(byte kind, byte[] payload)
        {
            var buf = new byte[5 + payload.Length];
            BitConverter.GetBytes(payload.Length + 1).CopyTo(buf, 0);
            buf[4] = kind;
            payload.CopyTo(buf, 5);
            socket.Send(buf);
        }

        internal void Fail(string reason)
        {
            lock (gate) { if (Status != NetConnectionStatus.InitiatedConnect) return; Status = NetConnectionStatus.Disconnected; }
            peer.Post(NetIncomingMessage.Status(this, NetConnectionStatus.Disconnected, reason));
        }

        // Runs on the connection's own thread once the socket is up.
        internal void Run(Socket s)
        {
            lock (gate)
            {
                if (Status != NetConnectionStatus.InitiatedConnect) { s.Dispose(); return; }
                socket = s; Status = NetConnectionStatus.Connected;
                peer.Post(NetIncomingMessage.Status(this, NetConnectionStatus.Connected, ""));
            }
            string reason = "connection lost";
            try
            {
                var len = new byte[4];
                while (ReadFull(len))
                {
                    var body = new byte[BitConverter.ToInt32(len, 0)];
                    if (body.Length == 0 || !ReadFull(body)) break;
                    if (body[0] == 1) { reason = Encoding.UTF8.GetString(body, 1, body.Length - 1); break; }
                    if (Status == NetConnectionStatus.Connected)
                        peer.Post(new NetIncomingMessage(NetIncomingMessageType.Data, this, body[1..]));
                }
            }
            catch { }
            lock (gate)
            {
                if (Status == NetConnectionStatus.Connected)
                {
                    Status = NetConnectionStatus.Disconnected;
                    peer.Post(NetIncomingMessage.Status(this, NetConnectionStatus.Disconnected, reason));
                }
                s.Dispose();
            }
        }

        bool ReadFull(byte[] b)
        {
            for (int n = 0, k; n < b.Length; n += k)
                if ((k = socket.Receive(b, n, b.Length - n, SocketFlags.None)) == 0) return false;
            return true;
        }
    }

    public class NetPeer
    {
        protected readonly NetPeerConfiguration Configuration;
        readonly ConcurrentQueue<NetIncomingMessage> inbox = new ConcurrentQueue<NetIncomingMessage>();
        readonly List<NetConnection> connections = new List<NetConnection>();

        public NetPeer(NetPeerConfiguration config) { Configuration = config; }

        public int ConnectionsCount { get { lock (connections) return connections.FindAll(c => c.Status == NetConnectionStatus.Connected).Count; } }

        /// <summary>
        /// Start does nothing on a client here, so Connect works without it; Lidgren throws when
        /// Connect is called on a peer that was not started.
        /// </summary>
        public virtual void Start() { }

        public virtual void Shutdown(string reason)
        {
            List<NetConnection> all;
            lock (connections) all = new List<NetConnection>(connections);
            foreach (var c in all) c.Disconnect(reason);
        }

        internal void Post(NetIncomingMessage m) { inbox.Enqueue(m); }

        protected NetConnection Add()
        {
            var c = new NetConnection(this);
            lock (connections) { connections.RemoveAll(x => x.Status == NetConnectionStatus.Disconnected); connections.Add(c); }
            return c;
        }

        protected static void Spawn(ThreadStart body) { new Thread(body) { IsBackground = true }.Start(); }

        public NetConnection Connect(string host, int port)
        {
            var c = Add();
            // ConnectionTimeout only limits the TCP connect here, while in Lidgren it is how long
            // a connection may go without hearing the other side before it drops.
            var timeout = TimeSpan.FromSeconds(Configuration.ConnectionTimeout);
            Spawn(() =>
            {
                var s = new Socket(SocketType.Stream, ProtocolType.Tcp);
                try { using (var cts = new CancellationTokenSource(timeout)) s.ConnectAsync(host, port, cts.Token).AsTask().Wait(); }
                catch (Exception e) { s.Dispose(); c.Fail("Failed to connect: " + (e.InnerException ?? e).Message); return; }
                c.Run(s);
            });
            return c;
        }

        public NetIncomingMessage ReadMessage() { return inbox.TryDequeue(out var m) ? m : null; }

        /// <summary>
        /// Does nothing here, while Lidgren returns the message's buffer to its pool for reuse.
        /// </summary>
        public void Recycle(NetIncomingMessage msg) { }

        public NetOutgoingMessage CreateMessage() { return new NetOutgoingMessage(); }

        public void SendMessage(NetOutgoingMessage msg, NetConnection recipient, NetDeliveryMethod method) { recipient.Send(msg.Data.ToArray()); }
    }

    public class NetClient : NetPeer
    {
        public NetClient(NetPeerConfiguration config) : base(config) { }
    }

    public class NetServer : NetPeer
    {
        TcpListener listener;
        public NetServer(NetPeerConfiguration config) : base(config) { }

        public override void Start()
        {
            // Listens on loopback only, while Lidgren binds the configured LocalAddress, which is
            // any address by default.
            listener = new TcpListener(IPAddress.Loopback, Configuration.Port);
            listener.Start();
            Spawn(() =>
            {
                try { while (true) { var s = listener.AcceptSocket(); var c = Add(); Spawn(() => c.Run(s)); } }
                catch { }
            });
        }

        public override void Shutdown(string reason) { listener?.Stop(); base.Shutdown(reason); }
    }
}
