/*
 * Drives the shop scene through launcher commands and the test server, then checks the UI, the
 * speech queue and the packets the app sends back on port 2501. Login opens the scene and records
 * `mark`, so `Sent` sees only this test's traffic even while earlier clients stay connected. Bind
 * follows Login with a successful Cmd 102 and waits for MainPanel. Most tests build on Bind, then
 * inject server packets (51, 52, 53) or track crossings and read the resulting rows, speech and
 * replies. Statics and host state are reset per test by the SceneTest base.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using UnityEngine;
using UnityEngine.UI;
using UnityStandIn;
using Xunit;

public class ShopTests : SceneTest
{
    // Index into the server's Received list where this test's traffic starts (older clients stay connected).
    int mark;

    /// <summary>
    /// Waits up to 60 s of game time for the QR sprite, which appears only once the socket is up.
    /// </summary>
    void Login()
    {
        Open("shop");
        // `mark` is taken before OnTest so that heartbeats and requests made during login count as
        // this test's traffic.
        mark = Launcher.Server.Received.Length;
        Do("LoginPanel OnTest");
        Assert.True(RunUntil(() => Obj("LoginPanel/1").GetComponent<Image>().sprite != null, 60), "QR never shown");
    }

    /// <summary>
    /// State 1 moves to MainPanel. As the bind test shows, shop_name's comma-separated parts supply
    /// the shop name, the id later sent in Cmd 56, and the season.
    /// </summary>
    void Bind()
    {
        Login();
        Server(102, "[{\"shop_name\":\"Shop A,12,Season 1\",\"state\":1}]");
        Assert.True(RunUntil(() => Aries_ChangeScene._instance.currentScene == Obj("MainPanel"), 30), "main panel never shown");
    }

    /// <summary>
    /// Msg is sent as a JSON string holding the escaped `msg` text. Only double quotes are escaped,
    /// so `msg` must contain no backslashes or control characters.
    /// </summary>
    void Server(int cmd, string msg) => Do("server {\"Cmd\":" + cmd + ",\"Msg\":\"" + msg.Replace("\"", "\\\"") + "\"}");

    /// <summary>
    /// `handle` is inserted unquoted, so it must be numeric text. The head image URL is built from
    /// `id`.
    /// </summary>
    void Join(string handle, string id, string name) =>
        Server(51, "[{\"shoubing\":" + handle + ",\"id\":\"" + id + "\",\"name\":\"" + name + "\",\"head_img\":\"127.0.0.1/head/" + id + ".png\"}]");

    void Cross(string car, int ms)
    {
        Do("ConnectBluetoothTool OnReadTimeCallBack {\"car\":\"" + car + "\",\"time\":\"" + ms + "\"}");
        // Stepping one frame lets the crossing update the row before the caller reads it. The
        // best-lap test relies on this after every crossing.
        Host.Step();
    }

    // Msg of each packet with that Cmd this test's app sent on the shop port.
    List<string> Sent(int cmd) => Launcher.Server.Received.Skip(mark).Where(r => r.Port == 2501)
        .Select(r => JsonNode.Parse(r.Json)).Where(n => n["Cmd"]?.ToString() == cmd.ToString())
        .Select(n => n["Msg"]?.ToString() ?? "").ToList();

    // A line waiting in the speech queue or playing now.
    static bool Said(string part)
    {
        // A line counts as said while it waits in SpeechQueue or while it is the current clip.
        // Once it has finished playing and another clip has replaced it, it no longer counts.
        SC_SpeechTools s = SC_SpeechTools._instance;
        AudioClip clip = s.GetComponent<AudioSource>()?.clip;
        return s.SpeechQueue.Cast<object>().Any(o => o.ToString().Contains(part)) || (clip != null && clip.name.Contains(part));
    }

    /// <summary>
    /// Scans only rows 0–9 of the day board and returns -1 when the name is absent. Row 10 holds
    /// the first player's own entry.
    /// </summary>
    static int BoardRow(string name) => Enumerable.Range(0, 10).FirstOrDefault(i => TextOf("ShopRank/0/" + i + "/1") == name, -1);

    static string Row(int i, string part) => TextOf("Players/" + i + "/" + part);

    // Login: the version check answers up to date, the socket on 2501 opens (QR from 101), heartbeats are answered.
    [Fact]
    public void LoginChecksVersionAndOpensSocket()
    {
        Login();
        Assert.True(Logged("不需要更新"));
        Assert.False(Obj("LoginPanel/UpdatePanel").activeSelf);
        // Waiting for a heartbeat ensures the countdown in totalTime has started before it is
        // read.
        Assert.True(RunUntil(() => Sent(100).Count > 0, 30), "no heartbeat sent");
        float left = HeartBeatTools._instance.totalTime;
        Assert.True(left < 26f);
        // A rise of more than a second in totalTime is taken as proof that the server's answer
        // refilled the countdown.
        Assert.True(RunUntil(() => HeartBeatTools._instance.totalTime > left + 1f, 5), "heartbeat not answered");
        Assert.True(HeartBeatTools._instance.isStart);
    }

    // Bind result: 0 shows the fail tip and stays, also when it carries no shop name; 1 shows the main panel with shop and season, and asks for the boards.
    [Fact]
    public void BindShowsMainPanelAndRequestsBoards()
    {
        Login();
        Server(102, "[{\"shop_name\":\"Shop A,12,Season 1\",\"state\":0}]");
        Assert.True(RunUntil(() => Logged("绑定失败"), 30));
        Assert.True(RunUntil(() => Obj("LoginPanel/2").transform.localScale.x > 0.9f, 2), "fail tip not shown");
        Assert.Equal(Obj("LoginPanel"), Aries_ChangeScene._instance.currentScene);
        // The first tip must shrink back before the second packet, so that the next rise in scale
        // is the second failure's tip.
        Assert.True(RunUntil(() => Obj("LoginPanel/2").transform.localScale.x < 0.1f, 3), "fail tip not closed");
        Server(102, "[{\"shop_name\":\"\",\"state\":0}]");
        // CountLogged == 2 separates the failure with an empty shop_name from the earlier failure.
        Assert.True(RunUntil(() => CountLogged("绑定失败") == 2 && Obj("LoginPanel/2").transform.localScale.x > 0.9f, 30), "fail tip not shown without a shop name");

        Server(102, "[{\"shop_name\":\"Shop A,12,Season 1\",\"state\":1}]");
        Assert.True(RunUntil(() => Aries_ChangeScene._instance.currentScene == Obj("MainPanel"), 30));
        Assert.True(Logged("绑定成功"));
        Assert.Equal("Shop A", TextOf("MainPanel/NameTitle"));
        Assert.Equal("Season 1", TextOf("MainPanel/CurrentSeasonTitle"));
        // "12" is the second field of shop_name. Cmd 57 must have been requested exactly once by
        // this point.
        Assert.True(RunUntil(() => Sent(56).Contains("12") && Sent(57).Count == 1, 30), "boards not requested");
    }

    // Drivers: 51 puts a driver on the track (speech, head icon, row 0); 52 takes him off (speech, row cleared).
    [Fact]
    public void DriversGetOnAndOffTheTrackWithSpeech()
    {
        Bind();
        Join("1", "7", "Ann");
        // The welcome line is built from the handle, the driver's name and the shop name taken
        // from the bind.
        Assert.True(RunUntil(() => Said("1号手柄，Ann，上机成功！欢迎光临Shop A"), 30), "no welcome speech");
        Assert.True(RunUntil(() => Row(0, "0/0") == "Ann", 30), "driver not shown");
        Assert.NotNull(Obj("Players/0/2/0/0").GetComponent<Image>().sprite);
        Assert.Equal("1", Row(0, "2/1"));
        // Column 4/0 fills only after time passes, so frames are run before checking it.
        Run(1.5f);
        Assert.NotEqual("", Row(0, "4/0"));

        Server(52, "7");
        Assert.True(RunUntil(() => Said("1号手柄，Ann，下机成功！"), 30), "no goodbye speech");
        AudioSource voice = SC_SpeechTools._instance.GetComponent<AudioSource>();
        // The goodbye line queued behind the welcome must itself start playing, which shows the
        // queue advancing.
        Assert.True(RunUntil(() => voice.isPlaying && voice.clip.name.Contains("下机成功"), 30), "the queued line never followed the first");
        Assert.Equal("", Row(0, "0/0"));
        Assert.Equal("", Row(0, "4/0"));
        Assert.Equal("defaultHead", Obj("Players/0/2/0/0").GetComponent<Image>().sprite.name);
        Assert.False(SC_Global.users.ContainsKey(1));
    }

    // Crossings: best laps, rows re-ranked (leader spoken), bests sent (55), total-rank answer fills row 10, 60/56/57 again, refresh speech.
    [Fact]
    public void LapCrossingsRankDriversAndSendBestTimes()
    {
        Bind();
        Server(51, "[{\"shoubing\":1,\"id\":\"7\",\"name\":\"Ann\",\"head_img\":\"127.0.0.1/head/7.png\"},{\"shoubing\":2,\"id\":\"8\",\"name\":\"Bob\",\"head_img\":\"127.0.0.1/head/8.png\"}]");
        Assert.True(RunUntil(() => Row(0, "0/0") == "Ann" && Row(1, "0/0") == "Bob", 30), "drivers not shown");

        // Ann crosses at 1000 and 6000, giving a 5000 ms lap sent as id_ms "7_5000". Bob's single
        // crossing sends nothing.
        Cross("1", 1000);
        Cross("2", 1500);
        Cross("1", 6000);
        Assert.True(RunUntil(() => Sent(55).Count == 1, 10));
        Assert.Equal("7_5000", Sent(55)[0]);
        // Bob's lap is 10000−1500 = 8500. Ann's is 10500−6000 = 4500, an improvement that keeps
        // her in the lead.
        Cross("2", 10000);
        Cross("1", 10500);
        Assert.True(RunUntil(() => Said("恭喜车手Ann"), 5));
        Assert.Equal("Ann", Row(0, "0/0"));
        // Bob's lap 14000−10000 = 4000 beats Ann's 4500, so he moves to row 0. Ann's last lap is
        // 19000−10500 = 8500. Only improvements are sent: 5000, 8500, 4500, 4000.
        Cross("2", 14000);
        Cross("1", 19000);

        Assert.True(RunUntil(() => Said("恭喜2号手柄车手，Bob"), 5), "new leader not spoken");
        Assert.Equal(new[] { "Bob", "2", "00:04.000", "00:04.000" }, new[] { Row(0, "0/0"), Row(0, "2/1"), Row(0, "3/0"), Row(0, "5/0") });
        Assert.Equal(new[] { "Ann", "1", "00:04.500", "00:08.500" }, new[] { Row(1, "0/0"), Row(1, "2/1"), Row(1, "3/0"), Row(1, "5/0") });
        Assert.True(RunUntil(() => Sent(55).Count == 4, 10));
        Assert.Equal(new[] { "7_5000", "8_8500", "7_4500", "8_4000" }, Sent(55));

        // Other tests' bests stay on the server: find the drivers' rows on the day board by name.
        int bob = -1, ann = -1;
        // Bob's 4000 must rank above Ann's 4500 on the day board, and row 10 must name Bob.
        Assert.True(RunUntil(() => (bob = BoardRow("Bob")) >= 0 && (ann = BoardRow("Ann")) > bob && TextOf("ShopRank/0/10/1") == "Bob", 30), "first-player row or board not filled");
        // Bind requested 56 and 57 once each. Each of the four best-time sends then re-requests
        // 60, 56 and 57, giving counts of 4, 5 and 5.
        Assert.True(RunUntil(() => Sent(60).Count == 4 && Sent(56).Count == 5 && Sent(57).Count == 5, 30), "60/56/57 not re-requested");
        // Board rank is the 1-based row index.
        string today = System.DateTime.Now.ToString("yyyy-MM-dd"), rank = (bob + 1).ToString();
        Assert.Equal(new[] { rank, "00:04.000", today }, new[] { TextOf("ShopRank/0/10/0"), TextOf("ShopRank/0/10/2"), TextOf("ShopRank/0/10/2/0") });
        Assert.Equal(new[] { rank, "Bob", "00:04.000" }, new[] { TextOf("NationalRank/3/10/0"), TextOf("NationalRank/3/10/1"), TextOf("NationalRank/3/10/2") });
        Assert.Equal(new[] { rank, "00:04.000", today }, new[] { TextOf($"ShopRank/0/{bob}/0"), TextOf($"ShopRank/0/{bob}/2"), TextOf($"ShopRank/0/{bob}/2/0") });
        Assert.Equal(new[] { (ann + 1).ToString(), "00:04.500" }, new[] { TextOf($"ShopRank/0/{ann}/0"), TextOf($"ShopRank/0/{ann}/2") });
        Assert.True(RunUntil(() => Said("请注意！全国排行榜日榜刷新了"), 30), "no refresh speech");
    }

    // Free-handle query (53): the app answers with the handles no driver holds.
    [Fact]
    public void FreeHandleQueryIsAnswered()
    {
        Bind();
        Join("1", "7", "Ann");
        Assert.True(RunUntil(() => SC_Global.users.ContainsKey(1), 30));
        Server(53, "");
        Assert.True(RunUntil(() => Sent(53).Count > 0, 30), "no answer");
        // Handle 1 is held by Ann, so the reply lists handles 2 through 6 after a leading
        // underscore.
        Assert.Equal(new[] { "_2,3,4,5,6" }, Sent(53));
    }

    // Rule GetBestRingTime, fed by crossings: shortest lap wherever it lies, only improvements sent, a track reset restarts it.
    [Fact]
    public void BestLapIsShortestLapOfTheCrossings()
    {
        Bind();
        Join("1", "31", "Cy");
        Assert.True(RunUntil(() => Row(0, "0/0") == "Cy", 30), "driver not shown");
        // Crossing at 2000 starts timing (zeros). Laps follow: 9000 gives 7000, 15000 gives 6000,
        // 23000 gives 8000 (best stays 6000), 29000 gives 6000, 34500 gives 5500 and 44500 gives
        // 10000. A time of 1000, earlier than the last, resets the track and leaves the row
        // unchanged. After it, 8000 gives 7000 as a fresh best, which is why "31_7000" is sent
        // twice.
        var cases = new (int Time, string Best, string Last)[]
        {
            (2000, "00:00.000", "00:00.000"),
            (9000, "00:07.000", "00:07.000"),
            (15000, "00:06.000", "00:06.000"),
            (23000, "00:06.000", "00:08.000"),
            (29000, "00:06.000", "00:06.000"),
            (34500, "00:05.500", "00:05.500"),
            (44500, "00:05.500", "00:10.000"),
            (1000, "00:05.500", "00:10.000"),
            (8000, "00:07.000", "00:07.000"),
        };
        foreach (var c in cases)
        {
            Cross("1", c.Time);
            Assert.Equal((c.Time, c.Best, c.Last), (c.Time, Row(0, "3/0"), Row(0, "5/0")));
        }
        Assert.True(RunUntil(() => Sent(55).Count >= 4, 10));
        Assert.Equal(new[] { "31_7000", "31_6000", "31_5500", "31_7000" }, Sent(55));
    }

    // Track: the scan lists the stand-in's tracks, a tap connects one and closes the list; the track's update offer
    // opens the panel, yes runs the progress to 100% and success closes it; no closes it and quits.
    [Fact]
    public void TrackUpdateOfferRunsToSuccess()
    {
        Bind();
        // The variable is read while the scan builds the list. It is cleared in `finally` so later
        // tests get the default list even if the command throws.
        System.Environment.SetEnvironmentVariable("TRACK_NAMES", "A,B");
        try
        {
            Do("MainPanel ShowTrackList");
        }
        finally
        {
            System.Environment.SetEnvironmentVariable("TRACK_NAMES", null);
        }
        Transform grid = Obj("MainPanel/TrackList/Grid").transform;
        Assert.Equal(new[] { "A", "B" }, Enumerable.Range(0, grid.childCount).Select(i => grid.GetChild(i).GetComponentInChildren<Text>().text));
        // The path picks a "cell(Clone)" child of the grid; the log then names A, the first listed
        // track.
        Do("MainPanel/TrackList/Grid/cell(Clone) onClick");
        Assert.True(Logged("ConnectBluetoothTool.ConnectDevice(A)"));
        Assert.False(Obj("MainPanel/TrackList").activeSelf);

        GameObject panel = Obj("MainPanel/UpdateTrackPanel");
        Do("ConnectBluetoothTool OnUpdateTrack fw");
        Assert.True(panel.activeSelf, "update offer not shown");
        Do("MainPanel YesUpdateTrackButton");
        Assert.True(Logged("ConnectBluetoothTool.UpdateTrack()"));
        Assert.True(RunUntil(() => TextOf("MainPanel/UpdateTrackPanel/UpdateTrackProgressText") == "20%", 5));
        Assert.True(RunUntil(() => !panel.activeSelf, 5), "success did not close the panel");
        Assert.Equal("100%", TextOf("MainPanel/UpdateTrackPanel/UpdateTrackProgressText"));
        Assert.Equal(1f, Obj("MainPanel/UpdateTrackPanel/UpdateTrackSlider").GetComponent<Slider>().value);

        // A second offer reopens the panel. Declining closes it and asks the host to quit.
        Do("ConnectBluetoothTool OnUpdateTrack fw");
        Assert.True(panel.activeSelf);
        Do("MainPanel NoUpdateTrackButton");
        Assert.False(panel.activeSelf);
        Assert.True(Host.QuitRequested);
    }
}
