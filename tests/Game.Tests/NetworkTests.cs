using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine;
using UnityStandIn;
using Xunit;

public class NetworkTests : SceneTest
{
    // A request whose Cmd the server does not know (test datum, sent through the app's own SendMsg).
    class UnknownRequestPacket : BaseRequestPacket
    {
        public const int Cmd = 77;
        public string Msg = "what";
    }

    // The race scene opens the socket on its own (version check on register); true once the receive loop reads.
    void OpenRaceSocket()
    {
        Open("race");
        Assert.NotNull(Launcher.Server);
        Assert.True(RunUntil(() => Logged("Receive Data :{\"Cmd\":101"), 30), "socket never opened");
    }

    // Server packets queued back to back each become their event: 102 reaches HomeBG_Mediator (home page
    // shown), 23 is logged by its packet.
    [Fact]
    public void ServerPacketsBecomeTheirEvents()
    {
        OpenRaceSocket();
        Do("server {\"Cmd\":102,\"Msg\":\"1\"}");
        Do("server {\"Cmd\":23,\"Msg\":\"pk-list-7\"}");
        Assert.True(RunUntil(() => Logged("Server Recive ===> pk-list-7"), 10), "second packet not dispatched");
        Assert.True(Logged("绑定成功"));
        Assert.True(Obj("HomeBG/3").activeSelf);
        Assert.False(Obj("HomeBG/1").activeSelf);
    }

    // Errors: an unknown Cmd from the app is answered 999 + error, and a pushed 999 packet; both take the
    // error path (no event, no exception) and the receive loop goes on.
    [Fact]
    public void UnknownCmdAndErrorPacketTakeTheErrorPath()
    {
        OpenRaceSocket();
        int mark = Launcher.Server.Received.Length;
        BaseController.GetInstance().SendMsg(new UnknownRequestPacket());
        Assert.True(RunUntil(() => Logged("Receive Data :{\"Cmd\":999,\"Msg\":\"\",\"error\":\"unknown cmd\"}"), 10), "no 999 answer");
        Assert.Contains(Launcher.Server.Received.Skip(mark), r => r.Port == 2500 && r.Json.Contains("\"Cmd\":77"));

        Do("server {\"Cmd\":999,\"Msg\":\"\",\"error\":\"track offline\"}");
        Do("server {\"Cmd\":77,\"Msg\":\"no packet for it\"}");
        Do("server {\"Cmd\":102,\"Msg\":\"1\"}");
        Assert.True(RunUntil(() => Logged("绑定成功"), 10), "receive loop stopped after an error packet");
        Assert.True(Logged("Receive Data :{\"Cmd\":999,\"Msg\":\"\",\"error\":\"track offline\"}"));
        Assert.False(Logged("Exception"));
    }

    static int Queued(WebSocket socket) =>
        ((ConcurrentQueue<string>)typeof(WebSocket).GetField("mMessages", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(socket)).Count;

    // Socket requests, with the server URL set to the connection's own default: a request takes the queued reply
    // and leaves the next packet to the receive loop; a string request answers once; a reply that the receive
    // loop reads goes to the request waiting for it, and the loop goes on.
    [Fact]
    public void SocketRequestsTakeTheirReplyAndTheLoopGoesOn()
    {
        string serverUrl = NetworkSetting.mServerUrl;
        NetworkSetting.mServerUrl = (string)typeof(GameConnection).GetField("iBaseHttpUrl", BindingFlags.NonPublic | BindingFlags.Instance)
            .GetValue(new GameObject("probe").AddComponent<GameConnection>());
        try
        {
            OpenRaceSocket();
            HeartBeatTools._instance.isStart = false;
            BaseController net = BaseController.GetInstance();
            WebSocket socket = Obj("GameController").GetComponent<GameConnection>().iWebSocket;
            var got = new List<string>();
            BaseConnection.CompleteFunction done = p => got.Add(((GetPKListResponsePacket)p).Msg);
            BaseConnection.ErrorFunction failed = e => got.Add("error " + e);

            Do("server {\"Cmd\":23,\"Msg\":\"r1\"}");
            Do("server {\"Cmd\":102,\"Msg\":\"1\"}");
            Assert.True(SpinWait.SpinUntil(() => Queued(socket) == 2, 5000));
            net.GetSocketConnection(23, new GetPKListRequestPacket { Msg = "r2" }, true, done, failed);
            Assert.True(RunUntil(() => Logged("绑定成功") && Logged("Server Recive ===> r2"), 10), "packet after the reply lost");

            Do("server {\"Cmd\":23,\"Msg\":\"s0\"}");
            Assert.True(SpinWait.SpinUntil(() => Queued(socket) == 1, 5000));
            net.GetSocketConnection(23, "{\"Cmd\":23,\"Msg\":\"s1\"}", done, failed);
            Assert.True(RunUntil(() => Logged("Server Recive ===> s1"), 10), "no echo of the string request");
            Do("server {\"Cmd\":23,\"Msg\":\"s2\"}");
            Do("server {\"Cmd\":23,\"Msg\":\"s3\"}");
            Assert.True(SpinWait.SpinUntil(() => Queued(socket) == 2, 5000));
            Assert.True(RunUntil(() => Logged("Server Recive ===> s3"), 10), "string request took a later packet");

            net.GetSocketConnection(23, new GetPKListRequestPacket { Msg = "r3" }, true, done, failed);
            Assert.True(RunUntil(() => got.Count == 3, 10), "reply read by the receive loop not handed to the request");
            Do("server {\"Cmd\":102,\"Msg\":\"1\"}");
            Assert.True(RunUntil(() => CountLogged("绑定成功") == 2, 10), "receive loop stopped");
            Assert.Equal(new[] { "r1", "s0", "r3" }, got);
        }
        finally
        {
            NetworkSetting.mServerUrl = serverUrl;
        }
    }

    const string Unsent = "未发送 ===> {\"Msg\":\"\",\"Cmd\":100}";

    // Heartbeat: with no answer for 30 s the heartbeats stop (isStart false, logged) and no more go out.
    [Fact]
    public void NoHeartbeatAnswerFor30sStopsHeartbeats()
    {
        OpenRaceSocket();
        int mark = Launcher.Server.Received.Length;
        Assert.True(RunUntil(() => Launcher.Server.Received.Skip(mark).Any(r => r.Json.Contains("\"Cmd\":100")), 30), "no heartbeat sent");
        Assert.True(RunUntil(() => HeartBeatTools._instance.totalTime > 29.5f, 5), "heartbeat not answered");

        WebSocket socket = Obj("GameController").GetComponent<GameConnection>().iWebSocket;
        Launcher.StopServer();
        Assert.True(RunUntil(() => !socket.getAlive(), 10), "socket still open");
        Run(25);
        Assert.True(HeartBeatTools._instance.isStart);
        Assert.False(Logged("心跳超时"));
        int tries = CountLogged(Unsent);
        Assert.True(tries >= 4, "heartbeats stopped early: " + tries);

        Run(6);
        Assert.False(HeartBeatTools._instance.isStart);
        Assert.True(Logged("心跳超时"));
        tries = CountLogged(Unsent);
        Run(20);
        Assert.Equal(tries, CountLogged(Unsent));
    }
}
