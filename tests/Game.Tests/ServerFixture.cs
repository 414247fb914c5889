using System;
using System.IO;
using System.Net;
using System.Net.Sockets;

/// <summary>
/// The game server stand-in, started in-process on a free loopback port with a new store (the seed
/// levels), the game pointed at it through GAME_SERVER_URL. Dispose stops it.
/// </summary>
public sealed class ServerFixture : IDisposable
{
    readonly string dataDir = Path.Combine(Path.GetTempPath(), "game-server-tests-" + Guid.NewGuid().ToString("N"));
    readonly GameServer.Server server;

    public string Url => server.Url;

    /// <summary>The server's store: store.json and pictures/.</summary>
    public string DataDir => dataDir;

    public ServerFixture()
    {
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        server = GameServer.Server.Start(port, dataDir);
        Environment.SetEnvironmentVariable("GAME_SERVER_URL", server.Url);
    }

    public void Dispose()
    {
        server.Dispose();
        Environment.SetEnvironmentVariable("GAME_SERVER_URL", null);
        try { Directory.Delete(dataDir, true); } catch (IOException) { }
    }
}

/// <summary>A test of the game with the server stand-in running beside it.</summary>
public abstract class ServerTestGame : TestGame
{
    protected readonly ServerFixture server = new ServerFixture();

    public override void Dispose()
    {
        base.Dispose();
        server.Dispose();
    }
}
