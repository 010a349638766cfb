/*
 * The race scene (race-track timing screens): what the scene and prefab files would hold for
 * HomeBG_View, WaitPlayerBG_View, StartBg_View and RankingBG_View and their helpers (blank
 * placeholder art), objects named after what the code reads. Every panel stays active (each
 * mediator registers); Aries_ChangeScene slides them, HomeBG first.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using static SceneKit;

/// <summary>
/// Builds the race scene: shared services first, then the four panels, each wired to the panel it
/// hands over to.
/// </summary>
public static class RaceScene
{
    /// <summary>
    /// The build order follows the wiring: ranking is built before start, which receives it as
    /// RankingBGScene, and start is built before the wait panel, which receives it as startBGScene.
    /// </summary>
    public static void Build()
    {
        GameObject root = Root("Race", typeof(SC_ContextView));
        Transform r = root.transform;
        Aries_ChangeScene changeScene = Scenes.Common(r);
        // The DownloadScript that Services returns is passed to BuildHome, which fills its
        // downloadSlider.
        DownloadScript download = Services(r, true);

        GameObject home = BuildHome(r, download);
        GameObject ranking = BuildRanking(r);
        GameObject start = BuildStart(r, ranking);
        BuildWait(r, start);
        Fill(changeScene, "currentScene", home);
        // The cell prefab has only a Text and a Button.
        Prefab("Perfabs/cell", 0, typeof(Text), typeof(Button));
        Start(root);
    }

    // The objects both race-track scenes hold (the shop has no BGM or tween tools).
    public static DownloadScript Services(Transform r, bool race)
    {
        // GameController, HeartBeatTools, SC_SpeechTools, ConnectBluetoothTool and DownloadScript
        // are created whatever race is.
        Node("GameController", r, 0, typeof(GameController));
        Node("HeartBeatTools", r, 0, typeof(HeartBeatTools));
        Node("SC_SpeechTools", r, 0, typeof(SC_SpeechTools));
        if (race)
        {
            // The AudioSource shares an object with SC_BGMController.
            Node("SC_BGMController", r, 0, typeof(AudioSource), typeof(SC_BGMController));
            Node("Aries_TweenTools", r, 0, typeof(Aries_TweenTools));
        }
        Node("ConnectBluetoothTool", r, 0, typeof(ConnectBluetoothTool));
        // The component itself is returned, so the caller can fill it without searching.
        return Node("DownloadScript", r, 0, typeof(DownloadScript)).GetComponent<DownloadScript>();
    }

    // An update panel (inactive): children 0-6, 4-6 (the progress part) inactive until confirmed.
    public static GameObject UpdatePanel(string name, Transform parent, int first = 4)
    {
        // The panel gets seven children. The loop hides the three starting at first: the default 4
        // hides 4, 5 and 6, while first = 3 would hide 3, 4 and 5. The panel is deactivated last.
        GameObject panel = Node(name, parent, 7, typeof(Image));
        for (int i = first; i < first + 3; i++) panel.transform.GetChild(i).gameObject.SetActive(false);
        panel.SetActive(false);
        return panel;
    }

    /// <summary>
    /// Returns its argument, so a Node call can be wrapped and deactivated in one expression.
    /// </summary>
    public static GameObject Inactive(GameObject go)
    {
        go.SetActive(false);
        return go;
    }

    public static GameObject Scaled0(GameObject go)
    {
        // Unlike Inactive, the object stays active at zero scale.
        go.transform.localScale = Vector3.zero;
        return go;
    }

    // Each child of `row` named in `deep` gets a child "0" with its own child "0" (a head icon).
    public static GameObject Row(string name, Transform parent, int children, params int[] deep)
    {
        GameObject row = Node(name, parent, children, typeof(Image));
        // For Row(..., 6, 2), child 2 gets a "0" with one child of its own, which gives the path
        // 2/0/0.
        foreach (int i in deep) Node("0", row.transform.GetChild(i), 1);
        return row;
    }

    static GameObject BuildHome(Transform r, DownloadScript download)
    {
        // Children 0-2: QR page (1 the QR image, 2 the bind-fail tip); 3-5: home page after binding.
        GameObject home = Node("HomeBG", r, 6, typeof(HomeBG_View));
        Transform h = home.transform;
        // The bind-fail tip starts at scale zero, and the after-binding children 3, 4 and 5 start
        // inactive.
        Scaled0(h.GetChild(2).gameObject);
        for (int i = 3; i < 6; i++) h.GetChild(i).gameObject.SetActive(false);
        // TrackList starts at scale zero, and its Grid child becomes gridCellParent.
        GameObject trackList = Scaled0(Node("TrackList", h, 0, typeof(Image)));
        GameObject grid = Node("Grid", trackList.transform);
        GameObject exit = Inactive(Node("ExitGameBg", h, 0, typeof(Image)));
        GameObject update = UpdatePanel("UpdatePanel", h);
        // Both the slider and its UpdatePanel start inactive.
        GameObject downloadSlider = Inactive(Node("DownloadSlider", update.transform, 0, typeof(Slider)));
        GameObject trackUpdate = UpdatePanel("UpdateTrackPanel", h);
        GameObject trackSlider = Inactive(Node("UpdateTrackSlider", trackUpdate.transform, 0, typeof(Slider)));
        GameObject trackText = Node("UpdateTrackProgressText", trackUpdate.transform, 0, typeof(Text));

        // downloadSlider goes to DownloadScript, not to HomeBG_View.
        Fill(download, "downloadSlider", downloadSlider);
        Fill(home.GetComponent<HomeBG_View>(),
            "trackList", trackList, "gridCellParent", grid.transform, "exitGameBg", exit,
            "updatePanel", update, "updateTrackPanel", trackUpdate, "updateTrackSlider", trackSlider,
            "updateTrackProgressText", trackText, "qrCode", h.GetChild(1).gameObject);
        return home;
    }

    static void BuildWait(Transform r, GameObject start)
    {
        GameObject wait = Node("WaitPlayerBG", r, 0, typeof(WaitPlayerBG_View));
        wait.transform.localPosition = new Vector3(1080, 0, 0);
        // Rows: 0 name, 1 team, 2/0/0 head, 4 fill image, 5 mark.
        GameObject players = Node("Players", wait.transform);
        // Six rows, "0" to "5", each with six children and a head at 2/0/0.
        for (int i = 0; i < 6; i++) Row(i.ToString(), players.transform, 6, 2);
        // UnLockNextBtn is a Slider, inactive, at y = -690.
        GameObject unlock = Inactive(Node("UnLockNextBtn", wait.transform, 0, typeof(Slider)));
        unlock.transform.localPosition = new Vector3(0, -690, 0);
        GameObject last = Inactive(Node("LastBgUnLock", wait.transform, 0, typeof(Image)));
        // playerList takes a List copy of the rows, and temp takes the defaultHead sprite.
        Fill(wait.GetComponent<WaitPlayerBG_View>(),
            "playerList", new List<GameObject>(Children(players)), "startBGScene", start,
            "unLockNextBtn", unlock, "lastBgUnLock", last, "temp", SpriteNamed("defaultHead"));
    }

    static GameObject BuildStart(Transform r, GameObject ranking)
    {
        GameObject start = Node("StartBg", r, 0, typeof(StartBg_View));
        Transform s = start.transform;
        start.transform.localPosition = new Vector3(1080, 0, 0);
        GameObject back = Node("BackBtn", s, 0, typeof(Image), typeof(Button));
        // Player rows (playerRankData's children): 0 name, 1 team, 2/0/0 head, 4: 0 oil bar, 1 oil %,
        // 2 pit count; 6 rings, 7 best, 8 last, 9 total.
        GameObject rankData = Node("PlayerRankData", s);
        for (int i = 0; i < 8; i++)
        {
            GameObject row = Row(i.ToString(), rankData.transform, 10, 2);
            // Child 4 of each of the eight rows gets children "0", "1" and "2", each with both a
            // Text and an Image.
            for (int k = 0; k < 3; k++) Node(k.ToString(), row.transform.GetChild(4), 0, typeof(Text), typeof(Image));
        }
        // PlayerRankBg's eight children go in as the playerRankBg array.
        GameObject rankBg = Node("PlayerRankBg", s, 8);
        GameObject gameName = Node("CurrentGameName", s, 0, typeof(Text));
        GameObject totalTime = Node("CurrentGameTotalTime", s, 0, typeof(Text));

        // The speed, oil, brake and select pop-ups all start at scale zero.
        GameObject speedUI = Scaled0(Node("SpeedChangeUI", s, 0, typeof(Image)));
        GameObject speedText = Node("SpeedText", speedUI.transform, 0, typeof(Text));
        GameObject speedPoint = Node("SpeedPoint", speedUI.transform, 0, typeof(Image));
        GameObject oilUI = Scaled0(Node("OilChangeUI", s, 0, typeof(Image)));
        GameObject oilText = Node("OilText", oilUI.transform, 0, typeof(Text));
        GameObject oilImage = Node("OilImage", oilUI.transform, 0, typeof(Image));
        GameObject brakeUI = Scaled0(Node("BrakeChangeUI", s, 0, typeof(Image)));
        GameObject brakeText = Node("BrakeText", brakeUI.transform, 0, typeof(Text));
        // BrakeBg gets ten bare children.
        GameObject brakeBg = Node("BrakeBg", brakeUI.transform, 10);
        // Select-player rows: 0/0 head, 1 chosen mark, 2/0 the handle number.
        GameObject selectUI = Scaled0(Node("SelectPlayerUI", s, 0, typeof(Image)));
        GameObject selects = Node("SelectPlayers", selectUI.transform);
        for (int i = 0; i < 8; i++)
        {
            GameObject row = Node(i.ToString(), selects.transform, 3, typeof(Image), typeof(Button));
            Node("0", row.transform.GetChild(0), 0, typeof(Image));
            Inactive(row.transform.GetChild(1).gameObject);
            // Child 2's text shows the row index plus one, so row "0" shows "1".
            Node("0", row.transform.GetChild(2), 0, typeof(Text)).GetComponent<Text>().text = (i + 1).ToString();
        }

        // The count-down panel starts inactive.
        GameObject countDown = Inactive(Node("CountDownPanel", s, 0, typeof(Image)));
        GameObject pos = Node("CountDownTweenPos", countDown.transform, 3);
        // The three tween positions sit at x = -1920, 0 and 1920.
        for (int i = 0; i < 3; i++) pos.transform.GetChild(i).localPosition = new Vector3(-1920 + 1920 * i, 0, 0);
        // CountDownBG has two children, passed as the countDownBG array.
        GameObject bgs = Node("CountDownBG", countDown.transform, 2);
        GameObject tips = Node("CountDownTips", countDown.transform);
        GameObject tipsText = Node("CountDownTipsStart", tips.transform, 0, typeof(Text));
        GameObject content = Node("CountDownContent", countDown.transform, 0, typeof(Image));
        GameObject ready = Node("ReadyGameBtn", s, 0, typeof(Image), typeof(Button));
        // This LastBgUnLock is StartBg's own, separate from the wait panel's object of the same
        // name.
        GameObject last = Inactive(Node("LastBgUnLock", s, 0, typeof(Image)));

        // countImage takes six sprites and readyImage takes one, and the remaining keys take the
        // objects built above.
        Fill(start.GetComponent<StartBg_View>(),
            "backBtn", back, "playerList", new List<GameObject>(Children(rankData)),
            "selectPlayerList", new List<GameObject>(Children(selects)),
            "playerRankData", rankData.transform, "playerRankBg", Children(rankBg),
            "currentGameName", gameName, "currentGameTotalTime", totalTime,
            "RankingBGScene", ranking, "lastBgUnLock", last, "temp", SpriteNamed("defaultHead"),
            "speedChangeUI", speedUI, "speedText", speedText, "oilChangeUI", oilUI, "oilText", oilText,
            "brakeChangeUI", brakeUI, "brakeText", brakeText, "brakeBg", brakeBg, "selectPlayerUI", selectUI,
            "speedPoint", speedPoint, "countDownPanel", countDown,
            "countDownTweenPos", Children(pos), "countDownBG", Children(bgs),
            "countDownTipsStart", tipsText, "countDownCotent", content, "countImage", Sprites("count", 6),
            "readyImage", SpriteNamed("ready"), "readyGameBtn", ready, "oilImage", oilImage);
        return start;
    }

    static GameObject BuildRanking(Transform r)
    {
        // RankingBG also sits at x = 1080, like the other panels slid in after HomeBG.
        GameObject ranking = Node("RankingBG", r, 0, typeof(RankingBG_View));
        ranking.transform.localPosition = new Vector3(1080, 0, 0);
        // Rows: 0 name, 1 team, 2 best lap, 3 total, 4 rings, 5/0 head, 6/0 handle.
        GameObject players = Node("Players", ranking.transform);
        for (int i = 0; i < 8; i++)
        {
            // Eight rows with seven children each. Child 5 gets an image "0" and child 6 gets a
            // text "0".
            GameObject row = Node(i.ToString(), players.transform, 7, typeof(Image));
            Node("0", row.transform.GetChild(5), 0, typeof(Image));
            Node("0", row.transform.GetChild(6), 0, typeof(Text));
        }
        GameObject gameName = Node("CurrentGameName", ranking.transform, 0, typeof(Text));
        Fill(ranking.GetComponent<RankingBG_View>(),
            "playerList", Children(players), "currentGameName", gameName, "temp", SpriteNamed("defaultHead"));
        return ranking;
    }
}
