/*
 * Exercises UdpMessenger on loopback. Two messengers each allow the other's endpoint, a handler
 * registered per message type replies, and SendAndWait returns that reply or false when the wait
 * ends.
 */
using System.Net;
using System.Net.Sockets;
using System.Threading;
using App.Udp;
using Xunit;

public class UdpMessengerTests
{
    static int FreePort()
    {
        // Binds port 0 so the system picks an unused port, then releases it for a messenger to
        // take.
        using (var u = new UdpClient(0)) return ((IPEndPoint)u.Client.LocalEndPoint).Port;
    }

    static IPEndPoint Local(int port) { return new IPEndPoint(IPAddress.Loopback, port); }

    [Fact]
    public void SendAndWaitGetsTheReplyOfTheRegisteredHandler()
    {
        int serverPort = FreePort(), clientPort = FreePort();
        var server = new UdpMessenger(serverPort);
        var client = new UdpMessenger(clientPort);
        try
        {
            server.AddAllowedEndPoint(Local(clientPort));
            client.AddAllowedEndPoint(Local(serverPort));
            // The handler for string messages replies through its event args, and the reply
            // becomes SendAndWait's answer.
            server.RegisterHandler(typeof(string), (m, e) => e.Reply("pong:" + e.ReceivedObject));
            server.StartReceiving();
            client.StartReceiving();

            object answer;
            Assert.True(client.SendAndWait(Local(serverPort), "ping", out answer, 3000));
            Assert.Equal("pong:ping", answer);

            // a reply of a type that is not registered, nor of a registered type's assembly, is not read
            server.RegisterHandler(typeof(string[]), (m, e) => e.Reply(new System.Version(1, 2)));
            // Reading the reply fails with a serialization error instead of returning false.
            Assert.ThrowsAny<System.Runtime.Serialization.SerializationException>(() => client.SendAndWait(Local(serverPort), new[] { "version" }, out answer, 3000));
        }
        finally { server.Close(); client.Close(); }
    }

    [Fact]
    public void DatagramsFromEndpointsNotAllowedAreNotHandled()
    {
        int serverPort = FreePort(), clientPort = FreePort();
        var server = new UdpMessenger(serverPort);
        var client = new UdpMessenger(clientPort);
        var handled = new ManualResetEvent(false);
        try
        {
            server.RegisterHandler(typeof(string), (m, e) => handled.Set());
            server.StartReceiving();
            client.StartReceiving();
            client.AddAllowedEndPoint(Local(serverPort));

            object answer;
            // The server has not allowed the client yet, so the wait ends after 500 ms with a null
            // answer and the handler never runs.
            Assert.False(client.SendAndWait(Local(serverPort), "ping", out answer, 500));
            Assert.Null(answer);
            Assert.False(handled.WaitOne(200));

            // Allowing the client afterwards is enough, and Send delivers without waiting for a
            // reply.
            server.AddAllowedEndPoint(Local(clientPort));
            client.Send(Local(serverPort), "again");
            Assert.True(handled.WaitOne(3000));
        }
        finally { server.Close(); client.Close(); }
    }

    [Fact]
    public void RetriesNeedATimeToLiveThatCoversThemAll()
    {
        var messenger = new UdpMessenger(FreePort());
        try
        {
            messenger.MaxRetries = 2;
            messenger.TimeToLive = 1000;
            object answer;
            // With two retries, a 1000 ms time to live and a 500 ms wait, the call is rejected
            // with ArgumentException.
            Assert.Throws<System.ArgumentException>(() => messenger.SendAndWait(Local(FreePort()), "x", out answer, 500));
        }
        finally { messenger.Close(); }
    }
}
