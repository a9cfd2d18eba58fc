// Starts the stand-in servers (game HTTP server and duel match server) on this machine.
using System;

static class Program
{
    static int Port(string name, int fallback) => int.TryParse(Environment.GetEnvironmentVariable(name), out int p) ? p : fallback;

    static void Main(string[] args)
    {
        int httpPort = Port("HTTP_PORT", 5080), matchPort = Port("MATCH_PORT", 1946);
        MatchServer.Start(matchPort);
        HttpServer.Start(httpPort);
        // Serves until the process is stopped.
        System.Threading.Thread.Sleep(System.Threading.Timeout.Infinite);
    }
}
