// Stand-in for the duel match server (a game's server): pairs searching clients two by two.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using Lidgren.Network;

public sealed class MatchServer : IDisposable
{
    readonly NetServer server;
    readonly double patience;
    volatile bool stopped;

    MatchServer(NetServer server, double patience) { this.server = server; this.patience = patience; }

    // Listens on the port (throws here if it is taken) and serves on a background thread until disposed.
    public static MatchServer Start(int port)
    {
        var server = new NetServer(new NetPeerConfiguration("SF2-Matchmaking") { Port = port });
        server.Start();
        double s;
        var m = new MatchServer(server, double.TryParse(Environment.GetEnvironmentVariable("MATCH_PRIORITY_SECONDS"),
            NumberStyles.Float, CultureInfo.InvariantCulture, out s) ? s : 15);
        new Thread(m.Run) { IsBackground = true, Name = "MatchServer" }.Start();
        Console.WriteLine("match server on port " + port);
        return m;
    }

    public void Dispose() { stopped = true; server.Shutdown("server stopped"); }

    void Run()
    {
        var waiting = new List<(NetConnection conn, DateTime since)>();
        while (!stopped)
        {
            NetIncomingMessage msg;
            while ((msg = server.ReadMessage()) != null)
            {
                var c = msg.SenderConnection;
                if (msg.MessageType == NetIncomingMessageType.StatusChanged)
                {
                    if (msg.ReadByte() == (byte)NetConnectionStatus.Disconnected) waiting.RemoveAll(w => w.conn == c);
                }
                else if (msg.ReadByte() == 192 && !waiting.Exists(w => w.conn == c))
                {
                    double mu = msg.ReadDouble(), sigma = msg.ReadDouble();
                    int priority = msg.ReadInt32();
                    Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "match: search mu={0} sigma={1} priority={2}", mu, sigma, priority));
                    waiting.Add((c, DateTime.UtcNow));
                }
                server.Recycle(msg);
            }
            waiting.RemoveAll(w => w.conn.Status != NetConnectionStatus.Connected);
            while (waiting.Count >= 2)
            {
                string room = Guid.NewGuid().ToString();
                Assign(waiting[0].conn, room, true);
                Assign(waiting[1].conn, room, false);
                waiting.RemoveRange(0, 2);
                Console.WriteLine("match: paired into room " + room);
            }
            foreach (var w in waiting.FindAll(w => (DateTime.UtcNow - w.since).TotalSeconds > patience))
            {
                w.conn.Disconnect("priority");
                waiting.Remove(w);
            }
            Thread.Sleep(10);
        }
    }

    void Assign(NetConnection conn, string room, bool team1)
    {
        var m = server.CreateMessage();
        m.Write((byte)75);
        m.Write(room);
        m.Write(team1);
        server.SendMessage(m, conn, NetDeliveryMethod.ReliableOrdered);
    }
}
