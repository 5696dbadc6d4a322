/*
 * Checks that a referral report reaches a local GameServer, found through GAME_SERVER_URL, on the
 * integration/referral path with the uid in its body.
 */
using System;
using System.Net;
using System.Net.Sockets;
using Xunit;

public class ServerTests : EngineTest
{
    [Fact]
    public void AReferralReachesTheGameServerAsJson()
    {
        // Port 0 lets the system pick a free port, which is then released for the game server.
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        var server = new GameServer(port);
        Environment.SetEnvironmentVariable("GAME_SERVER_URL", "http://127.0.0.1:" + port + "/");
        try
        {
            ReferralRequest.ReportRefererRequest("abc");

            var request = Assert.Single(server.Received);
            Assert.Equal("integration/referral", request.Key);
            Assert.Equal("abc", ReferralRequest.Deserialize(request.Value).uid);
        }
        finally
        {
            Environment.SetEnvironmentVariable("GAME_SERVER_URL", null);
            server.Stop();
        }
    }
}
