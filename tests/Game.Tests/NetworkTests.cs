using System.Linq;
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
        Do("server {\"Cmd\":102,\"Msg\":\"1\"}");
        Assert.True(RunUntil(() => Logged("绑定成功"), 10), "receive loop stopped after an error packet");
        Assert.True(Logged("Receive Data :{\"Cmd\":999,\"Msg\":\"\",\"error\":\"track offline\"}"));
        Assert.False(Logged("Exception"));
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
