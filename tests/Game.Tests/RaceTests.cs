// Race-track screens (race scene: HomeBG, WaitPlayerBG, StartBg, RankingBG) and the rules they rest on.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class RaceTests : SceneTest
{
    static (int Port, string Json)[] Received => Launcher.Server.Received;

    // The Msg of each packet with that Cmd the app sent on `port` after the first `mark` packets.
    static string[] Sent(int mark, int cmd, int port = 2500) =>
        Received.Skip(mark).Where(p => p.Port == port && Regex.IsMatch(p.Json, "\"Cmd\":" + cmd + "\\b"))
            .Select(p => JsonNode.Parse(p.Json)["Msg"]?.ToString()).ToArray();

    static string Packet(int cmd, string msg) => new JsonObject { ["Cmd"] = cmd, ["Msg"] = msg }.ToJsonString();

    static PlayerInfoDataModel Player(string name) => SC_Global.players.FirstOrDefault(p => p.playerName == name);

    static void Cross(int car, int ms) => Launcher.Execute("ConnectBluetoothTool OnReadTimeCallBack {\"car\":\"" + car + "\",\"time\":\"" + ms + "\"}");

    // The race scene with its socket up (the QR from Cmd 101 shown).
    void OpenRace()
    {
        Open("race");
        Assert.True(RunUntil(() => Obj("HomeBG/1").GetComponent<Image>().sprite != null), "no QR: the socket did not connect");
    }

    // Players (id = name) sent by the server in Cmd 50; true when all are in the waiting room with their head icons.
    bool Join(params string[] names)
    {
        var list = new JsonArray(names.Select(n => (JsonNode)new JsonObject
            { ["id"] = n, ["name"] = n, ["team"] = "T" + n, ["head_img"] = "127.0.0.1/head/" + n + ".png" }).ToArray());
        Do("server " + Packet(50, list.ToJsonString()));
        return RunUntil(() => names.All(n => Player(n)?.playerHeadIconSprite != null));
    }

    // A lap race of `laps` set and the waiting room entered as the create-game screen would, Ann and Bob
    // joined, the slider pulled; returns the packet count at the start screen.
    int ToStartScreen(string laps)
    {
        OpenRace();
        Do("rule g" + laps + ",Cup,0," + laps + ",0");
        Do("dispatch OnInitWaitPlayerBgScene");
        Do("Aries_ChangeScene ChangeScene WaitPlayerBG");
        Assert.True(Join("Ann", "Bob"));
        Do("WaitPlayerBG OnValueChange 1");
        Run(0.5f);
        Assert.Equal("StartBg", Aries_ChangeScene._instance.currentScene.name);
        return Received.Length;
    }

    // Version check up to date: the socket on 2500 opens (QR arrives) and answered heartbeats outlast the 30 s timeout.
    [Fact]
    public void UpToDateVersionOpensSocketAndHeartbeats()
    {
        OpenRace();
        int mark = Received.Length;
        Assert.True(RunUntil(() => Sent(mark, 100).Length >= 7, 45f));
        Assert.False(Logged("心跳超时"));
        Assert.False(Obj("HomeBG/UpdatePanel").activeSelf);
    }

    // Version check out of date: the update panel, then the new package downloaded to persistentDataPath and installed.
    [Fact]
    public void OutOfDateVersionDownloadsUpdate()
    {
        Launcher.StartServer();
        Launcher.Server.LatestVersion = "9.9";
        try
        {
            Open("race");
            Assert.True(RunUntil(() => Obj("HomeBG/UpdatePanel").activeSelf));
            Do("HomeBG YesUpdateButton");
            Assert.True(Obj("HomeBG/UpdatePanel/4").activeSelf);
            Assert.False(Obj("HomeBG/UpdatePanel/1").activeSelf);
            string apk = Path.Combine(Application.persistentDataPath, "game.apk");
            Assert.True(RunUntil(() => Logged("下载完成")));
            Assert.StartsWith("stand-in package game.apk", File.ReadAllText(apk));
            Assert.Equal(1f, Obj("HomeBG/UpdatePanel/DownloadSlider").GetComponent<Slider>().value);
            Assert.True(Logged(".startActivity("));
            Assert.Null(Obj("HomeBG/1").GetComponent<Image>().sprite);
        }
        finally
        {
            Launcher.Server.LatestVersion = "1.0";
        }
    }

    // Bind: the QR shows; result "0" pops the fail tip and keeps the QR page; "1" shows the home page.
    [Fact]
    public void BindQrThenFailThenSuccess()
    {
        OpenRace();
        Do("server " + Packet(102, "0"));
        Assert.True(RunUntil(() => Obj("HomeBG/2").transform.localScale.x > 0.9f, 3f));
        Assert.True(RunUntil(() => Obj("HomeBG/2").transform.localScale.x == 0f, 3f));
        Assert.True(Obj("HomeBG/1").activeSelf);
        Assert.False(Obj("HomeBG/3").activeSelf);
        Do("server " + Packet(102, "1"));
        Assert.True(RunUntil(() => Obj("HomeBG/3").activeSelf));
        for (int i = 0; i < 6; i++) Assert.Equal(i >= 3, Obj("HomeBG/" + i).activeSelf);
    }

    // Scan lists the track, picking it connects and closes the list; a firmware update runs through progress to success.
    [Fact]
    public void ScanConnectAndUpdateTrack()
    {
        Open("race");
        Do("HomeBG LinkCarreraBtnOnClick");
        Run(0.5f);
        Assert.Equal(1f, Obj("HomeBG/TrackList").transform.localScale.x);
        Assert.Equal("Track-01", TextOf("HomeBG/TrackList/Grid/cell(Clone)"));
        Do("HomeBG/TrackList/Grid/cell(Clone) onClick");
        Run(0.5f);
        Assert.True(Logged("ConnectBluetoothTool.ConnectDevice(Track-01)"));
        Assert.Equal(0, Obj("HomeBG/TrackList/Grid").transform.childCount);
        Assert.Equal(0f, Obj("HomeBG/TrackList").transform.localScale.x);

        Do("ConnectBluetoothTool OnUpdateTrack x");
        Assert.True(Obj("HomeBG/UpdateTrackPanel").activeSelf);
        Do("HomeBG YesUpdateTrackButton");
        Slider slider = Obj("HomeBG/UpdateTrackPanel/UpdateTrackSlider").GetComponent<Slider>();
        Assert.True(slider.gameObject.activeSelf);
        var seen = new HashSet<string>();
        Assert.True(RunUntil(() =>
        {
            seen.Add(TextOf("HomeBG/UpdateTrackPanel/UpdateTrackProgressText"));
            return !Obj("HomeBG/UpdateTrackPanel").activeSelf;
        }, 5f));
        Assert.Contains("20%", seen);
        Assert.Contains("100%", seen);
        Assert.Equal(1f, slider.value);
        Assert.False(slider.gameObject.activeSelf);
        Assert.True(Obj("HomeBG/UpdateTrackPanel/1").activeSelf);
    }

    // Waiting room: players from Cmd 50 fill the rows; two trade handles, one leaves; the slider opens the start screen.
    [Fact]
    public void WaitingRoomJoinSwapLeaveAndUnlock()
    {
        OpenRace();
        Do("Aries_ChangeScene ChangeScene WaitPlayerBG");
        Assert.False(Obj("WaitPlayerBG/UnLockNextBtn").activeSelf);
        Assert.True(Join("Ann", "Bob", "Cy"));
        Assert.Equal("Ann", TextOf("WaitPlayerBG/Players/0/0"));
        Assert.Equal("TBob", TextOf("WaitPlayerBG/Players/1/1"));
        Assert.Equal("Cy", TextOf("WaitPlayerBG/Players/2/0"));
        Assert.NotEqual("defaultHead", Obj("WaitPlayerBG/Players/0/2/0/0").GetComponent<Image>().sprite.name);
        Assert.True(Obj("WaitPlayerBG/UnLockNextBtn").activeSelf);

        Do("dispatch OnChangePlayerPos 2,1");
        Do("dispatch OnDeletePlayerInfo 3");
        Assert.Equal("", TextOf("WaitPlayerBG/Players/2/0"));
        Assert.Equal(2, SC_Global.players.Count);

        Do("WaitPlayerBG OnValueChange 1");
        Run(0.5f);
        Assert.Equal("StartBg", Aries_ChangeScene._instance.currentScene.name);
        Assert.False(Obj("WaitPlayerBG/UnLockNextBtn").activeSelf);
        Assert.Equal("Bob", TextOf("StartBg/PlayerRankData/0/0"));
        Assert.Equal("Ann", TextOf("StartBg/PlayerRankData/1/0"));
        Assert.Same(Player("Ann").playerHeadIconSprite, Obj("StartBg/PlayerRankData/1/2/0/0").GetComponent<Image>().sprite);
        Assert.False(Obj("StartBg/PlayerRankData/2").activeSelf);
    }

    // Race: ready, start (only with a track: one 17), crossings after the countdown fill the rows, the lap-mode
    // end sends 18 and the ranking shows the players in order (more laps first).
    [Fact]
    public void LapRaceRunsToRanking()
    {
        int mark = ToStartScreen("2");
        Assert.Equal("Cup", TextOf("StartBg/CurrentGameName"));
        Assert.Equal("0/2", TextOf("StartBg/PlayerRankData/0/6"));
        Do("StartBg OnReadyButtonClick");
        Assert.True(Obj("StartBg/CountDownPanel").activeSelf);
        Assert.False(Obj("StartBg/ReadyGameBtn").activeSelf);
        Do("StartBg OnStartCountDownButtonClick");
        Do("ConnectBluetoothTool ConnectDevice Track-01");
        Do("StartBg OnStartCountDownButtonClick");
        Assert.True(RunUntil(() => Sent(mark, 17).Length > 0));
        Assert.Equal(new[] { "g2" }, Sent(mark, 17));
        Cross(1, 500);
        Run(6.5f);
        Assert.False(Obj("StartBg/CountDownPanel").activeSelf);
        Assert.Equal("0/2", TextOf("StartBg/PlayerRankData/0/6"));

        Cross(1, 1000);
        Cross(2, 1200);
        Cross(1, 3000);
        Cross(2, 2900);
        Assert.Equal("1/2", TextOf("StartBg/PlayerRankData/0/6"));
        Assert.Equal("00:02.000", TextOf("StartBg/PlayerRankData/0/7"));
        Assert.Equal("00:00:02", TextOf("StartBg/PlayerRankData/0/9"));
        Assert.Equal("00:01.700", TextOf("StartBg/PlayerRankData/1/8"));
        Run(0.5f);
        Assert.Empty(Sent(mark, 18));

        Cross(1, 5000);
        Assert.True(RunUntil(() => Sent(mark, 18).Length > 0 && TextOf("RankingBG/Players/0/0") == "Ann", 5f));
        Assert.Equal("RankingBG", Aries_ChangeScene._instance.currentScene.name);
        Assert.Equal("Bob", TextOf("RankingBG/Players/1/0"));
        Assert.Equal("2", TextOf("RankingBG/Players/0/4"));
        Assert.Equal("1", TextOf("RankingBG/Players/1/4"));
        Assert.Equal("00:01.700", TextOf("RankingBG/Players/1/2"));
        Assert.Equal("00:00:04", TextOf("RankingBG/Players/0/3"));
        Assert.Equal("1", TextOf("RankingBG/Players/0/6/0"));

        JsonArray results = JsonNode.Parse(Sent(mark, 18).Single()).AsArray();
        JsonNode ann = results.Single(r => r["id"].ToString() == "Ann");
        Assert.Equal("g2", ann["bs_id"].ToString());
        Assert.Equal("1", ann["rank"].ToString());
        Assert.Equal("2", ann["ring"].ToString());
        Assert.Equal("1000,3000,5000", ann["circle_time"].ToString());
        Assert.Equal("2", results.Single(r => r["id"].ToString() == "Bob")["rank"].ToString());
    }

    // Run away mid-race: 25 sent, the countdown closes, ready comes back, crossings no longer count; a restart
    // counts only its own crossings.
    [Fact]
    public void RunAwayStopsTheRaceAndRestartCountsAnew()
    {
        int mark = ToStartScreen("3");
        Do("StartBg OnReadyButtonClick");
        Do("ConnectBluetoothTool ConnectDevice Track-01");
        Do("StartBg OnStartCountDownButtonClick");
        Run(6.5f);
        Cross(1, 10000);
        Cross(1, 12000);
        Assert.Equal("1/3", TextOf("StartBg/PlayerRankData/0/6"));
        Do("StartBg OnRunAwayView");
        Assert.True(RunUntil(() => Sent(mark, 25).Length > 0));
        Assert.Equal(new[] { "g3" }, Sent(mark, 25));
        Assert.False(Obj("StartBg/CountDownPanel").activeSelf);
        Assert.True(Obj("StartBg/ReadyGameBtn").activeSelf);
        Assert.Equal("0/3", TextOf("StartBg/PlayerRankData/0/6"));
        Cross(1, 14000);
        Assert.Equal("0/3", TextOf("StartBg/PlayerRankData/0/6"));

        Do("StartBg OnReadyButtonClick");
        Do("StartBg OnStartCountDownButtonClick");
        Run(6.5f);
        Cross(1, 1000);
        Cross(1, 4500);
        Assert.Equal("1/3", TextOf("StartBg/PlayerRankData/0/6"));
        Assert.Equal("00:03.500", TextOf("StartBg/PlayerRankData/0/7"));
        Assert.Equal("00:00:03.500", TextOf("StartBg/PlayerRankData/0/9"));
    }

    // Pit blink: a car's oil bar blinks while it is in the pit and stays white once it leaves, the eighth car's
    // too, and one that went in before a player's finish blink started.
    [Fact]
    public void PitBlinkStopsWhenTheCarLeaves()
    {
        Open("race");
        Do("StartBg OnInItPlayerList 8");
        Do("StartBg ShowCarEnterOilView 2");
        Do("StartBg CurrentPlayerCompleteDOTween 0");
        Do("StartBg ShowCarEnterOilView 7");
        Run(0.3f);
        Do("StartBg ShowCarLeaveOilView 2");
        Run(0.6f);
        Do("StartBg ShowCarLeaveOilView 7");
        Assert.False(RunUntil(() => new[] { 2, 7 }.Any(i => Obj("StartBg/PlayerRankData/" + i + "/4/0").GetComponent<Image>().color.a < 0.99f), 2f));
        Assert.False(Logged("tween stopped by an error"));
    }

    // Speed, oil and brake settings reach the chosen cars (or all) through the track.
    [Fact]
    public void SpeedOilBrakeReachTheTrack()
    {
        SC_Global.speedtext = 10;
        SC_Global.oiltext = 8;
        SC_Global.braketext = 7;
        try
        {
            Open("race");
            Do("StartBg OnSpeedBtnOnClick");
            Do("StartBg OnSpeedLowerBtnOnClick");
            Assert.Equal("9", TextOf("StartBg/SpeedChangeUI/SpeedText"));
            Do("StartBg OnNextBtnOnClick StartBg/SpeedChangeUI");
            Do("StartBg OnChoiceOneHeadOnClick StartBg/SelectPlayerUI/SelectPlayers/0/1");
            Do("StartBg OnSureBtnOnClick");
            Assert.True(Logged("SettingCarAttribute(speed, 1, 9)"));

            Do("StartBg OnOilQuantityBtnOnClick");
            Do("StartBg OnOilAddBtnOnClick");
            Assert.Equal("9", TextOf("StartBg/OilChangeUI/OilText"));
            Do("StartBg OnChooseAllBtnOnClick");
            Assert.True(Logged("SettingCarAttribute(oil, , 9)"));

            Do("StartBg OnBrakeBtnOnClick");
            Do("StartBg OnBrakeLowerBtnOnClick");
            Assert.True(Obj("StartBg/BrakeChangeUI/BrakeBg/5").activeSelf);
            Assert.False(Obj("StartBg/BrakeChangeUI/BrakeBg/6").activeSelf);
            Do("StartBg OnNextBtnOnClick StartBg/BrakeChangeUI");
            Assert.False(Obj("StartBg/SelectPlayerUI/SelectPlayers/0/1").activeSelf);
            Do("StartBg OnChoiceOneHeadOnClick StartBg/SelectPlayerUI/SelectPlayers/0/1");
            Do("StartBg OnChoiceOneHeadOnClick StartBg/SelectPlayerUI/SelectPlayers/2/1");
            Do("StartBg OnSureBtnOnClick");
            Assert.True(Logged("SettingCarAttribute(brake, 13, 6)"));
            Run(0.5f);
            Assert.Equal(0f, Obj("StartBg/SelectPlayerUI").transform.localScale.x);
        }
        finally
        {
            SC_Global.speedtext = 10;
            SC_Global.oiltext = 8;
            SC_Global.braketext = 7;
        }
    }

    // Rule: the ranking's best lap (RankingBG_Mediator.GetBestRingTime) is the shortest gap between successive crossings, 0 under two.
    [Fact]
    public void RankingBestLapIsShortestGap()
    {
        Open("race");
        RankingBG_Mediator m = Obj("RankingBG").GetComponent<RankingBG_Mediator>();
        Assert.Equal(0, m.GetBestRingTime(new List<string>()));
        Assert.Equal(0, m.GetBestRingTime(new List<string> { "1000" }));
        Assert.Equal(2000, m.GetBestRingTime(new List<string> { "1000", "3000" }));
        Assert.Equal(1500, m.GetBestRingTime(new List<string> { "1000", "4000", "5500", "9000" }));
        Assert.Equal(1000, m.GetBestRingTime(new List<string> { "0", "1000", "3000", "6000" }));
        Assert.Equal(700, m.GetBestRingTime(new List<string> { "0", "3000", "4000", "4700" }));
        Assert.Equal(900, m.GetBestRingTime(new List<string> { "100", "1000", "1900", "2800" }));
    }

    // Rule (MainPanel_Mediator, the scripts' only crossing filter): a repeated crossing and one under
    // 100 ms after the car's last are ignored; the best lap and the time sent (55) come from the rest.
    [Fact]
    public void DuplicateAndTooFastCrossingsIgnored()
    {
        Open("shop");
        int mark = Received.Length;
        Do("LoginPanel OnTest");
        Assert.True(RunUntil(() => Obj("LoginPanel/1").GetComponent<Image>().sprite != null), "no QR: the socket did not connect");
        Do("LoginPanel ShowHomeBg");
        var bo = new JsonObject { ["shoubing"] = 1, ["id"] = "Bo", ["name"] = "Bo", ["head_img"] = "127.0.0.1/head/Bo.png" };
        Do("server " + Packet(51, new JsonArray(bo).ToJsonString()));
        Assert.True(RunUntil(() => TextOf("MainPanel/Players/0/0/0") == "Bo"));

        Cross(1, 1000);
        Cross(1, 1000);
        Cross(1, 1050);
        Cross(1, 3000);
        Cross(1, 3099);
        Cross(1, 5100);
        Assert.True(Logged("两条数据重复"));
        Assert.Equal(new List<string> { "1000", "3000", "5100" }, SC_Global.users[1].playerEachCirclelTime);
        Assert.Equal("00:02.000", TextOf("MainPanel/Players/0/3/0"));
        Assert.Equal("00:02.100", TextOf("MainPanel/Players/0/5/0"));
        Assert.True(RunUntil(() => Sent(mark, 55, 2501).Length > 0));
        System.Threading.Thread.Sleep(300);
        Assert.Equal(new[] { "Bo_2000" }, Sent(mark, 55, 2501));
    }

    // Rule: handle swapping in the waiting room (WaitPlayerBG_Mediator): two players trade handle and rank;
    // a player moved to a free handle frees the old one, which the next player to join takes.
    [Fact]
    public void WaitingRoomHandleSwapping()
    {
        OpenRace();
        Do("Aries_ChangeScene ChangeScene WaitPlayerBG");
        Assert.True(Join("Ann", "Bob"));
        Do("dispatch OnChangePlayerPos 1,2");
        Assert.Equal((2, 1), (Player("Ann").playerHandleID, Player("Ann").playerRank));
        Assert.Equal((1, 0), (Player("Bob").playerHandleID, Player("Bob").playerRank));

        Do("dispatch OnChangePlayerPos 3,2");
        Assert.Equal((3, 2), (Player("Ann").playerHandleID, Player("Ann").playerRank));
        Assert.Equal(1, Player("Bob").playerHandleID);

        Join("Cy");
        Assert.Equal(2, Player("Cy")?.playerHandleID);
        Assert.Equal("Ann", TextOf("WaitPlayerBG/Players/0/0"));
        Assert.Equal("Cy", TextOf("WaitPlayerBG/Players/2/0"));
    }
}
