/*
 * Serves the tests in the server collection: xUnit builds one instance before the collection's
 * first test and disposes of it after the last. The constructor fixes the CASINO_SERVER address,
 * using the default when it is unset. It returns early if something already accepts connections on
 * port 3000 of that host. Otherwise it finds the folder holding Games.sln, installs the node
 * packages once, starts server.js with the host passed in CASINO_SERVER_HOST, and waits up to 20
 * seconds for the port to open. Dispose stops only a server that this fixture started.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net.Sockets;
using System.Threading;
using Xunit;

namespace Games.Tests
{
    /// <summary>
    /// Starts the game server's stand-in (stubs/game-server) on loopback for the tests that talk to
    /// it, unless one already answers, and points the app's addresses at it with CASINO_SERVER
    /// (http://127.0.0.1 unless the setting names another loopback address).
    /// </summary>
    public sealed class ServerFixture : IDisposable
    {
        private readonly Process server;
        private readonly string host;

        public ServerFixture()
        {
            string address = Environment.GetEnvironmentVariable("CASINO_SERVER") ?? "http://127.0.0.1";
            // The address is written back so code under test reads the same value even when the
            // default was used.
            Environment.SetEnvironmentVariable("CASINO_SERVER", address);
            host = new Uri(address).Host;
            if (IsListening(3000))
            {
                return;
            }
            string root = AppContext.BaseDirectory;
            // Walks up from the test output folder until it finds the solution file.
            while (!File.Exists(Path.Combine(root, "Games.sln")))
            {
                root = Path.GetDirectoryName(root);
            }
            string folder = Path.Combine(root, "stubs", "game-server");
            if (!Directory.Exists(Path.Combine(folder, "node_modules")))
            {
                Process.Start(new ProcessStartInfo("npm", "ci --silent") { WorkingDirectory = folder }).WaitForExit();
            }
            ProcessStartInfo start = new ProcessStartInfo("node", "server.js") { WorkingDirectory = folder, RedirectStandardOutput = true };
            start.Environment["CASINO_SERVER_HOST"] = host;
            server = Process.Start(start);
            DateTime end = DateTime.UtcNow.AddSeconds(20);
            // Polls every 100 ms; after 20 seconds the constructor returns even if the port never
            // opened.
            while (!IsListening(3000) && DateTime.UtcNow < end)
            {
                Thread.Sleep(100);
            }
        }

        private bool IsListening(int port)
        {
            try
            {
                using TcpClient client = new TcpClient();
                client.Connect(host, port);
                return true;
            }
            catch (SocketException)
            {
                return false;
            }
        }

        public void Dispose()
        {
            if (server != null && !server.HasExited)
            {
                // Kill(true) also ends the server's child processes.
                server.Kill(true);
            }
        }
    }

    [CollectionDefinition("server")]
    public sealed class ServerCollection : ICollectionFixture<ServerFixture>
    {
    }
}
