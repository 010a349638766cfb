/*
 * The shop scene (race-track shop screens): what the scene and prefab files would hold for
 * LoginPanel_View and MainPanel_View and their helpers (blank placeholder art), objects named
 * after what the code reads. Both panels stay active (each mediator registers); Aries_ChangeScene
 * slides them, LoginPanel first.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using static RaceScene;
using static SceneKit;

public static class ShopScene
{
    public static void Build()
    {
        GameObject root = Root("Shop", typeof(SC_ContextView));
        Transform r = root.transform;
        Aries_ChangeScene changeScene = Scenes.Common(r);
        DownloadScript download = Services(r, false);

        // Children: 0 background, 1 QR image, 2 bind-fail tip, 3 update panel (child 0 holds 6 parts,
        // 3-5 the progress part).
        GameObject login = Node("LoginPanel", r, 3, typeof(LoginPanel_View));
        Transform l = login.transform;
        Scaled0(l.GetChild(2).gameObject);
        GameObject update = Node("UpdatePanel", l, 0, typeof(Image));
        GameObject parts = Node("0", update.transform, 0, typeof(Image));
        for (int i = 0; i < 6; i++) Node(i.ToString(), parts.transform, 0, typeof(Text), typeof(Image)).SetActive(i < 3);
        GameObject downloadSlider = Inactive(Node("DownloadSlider", update.transform, 0, typeof(Slider)));
        update.SetActive(false);
        Fill(download, "downloadSlider", downloadSlider);
        Fill(login.GetComponent<LoginPanel_View>(), "updatePanel", update, "qrCode", l.GetChild(1).gameObject);

        BuildMain(r);
        Fill(changeScene, "currentScene", login);
        Prefab("Perfabs/cell", 0, typeof(Text), typeof(Button));
        Start(root);
    }

    static void BuildMain(Transform r)
    {
        GameObject main = Node("MainPanel", r, 0, typeof(MainPanel_View));
        Transform m = main.transform;
        m.localPosition = new Vector3(1080, 0, 0);
        GameObject nameTitle = Node("NameTitle", m, 0, typeof(Text));
        GameObject seasonTitle = Node("CurrentSeasonTitle", m, 0, typeof(Text));
        GameObject timeTitle = Node("TimeTitle", m, 0, typeof(Text));
        GameObject blueTooth = Node("BlueToothState", m, 0, typeof(Image), typeof(Button));
        GameObject trackList = Inactive(Node("TrackList", m, 0, typeof(Image)));
        GameObject backMain = Node("BackMainBtn", trackList.transform, 0, typeof(Image), typeof(Button));
        GameObject grid = Node("Grid", trackList.transform);
        GameObject trackUpdate = UpdatePanel("UpdateTrackPanel", m);
        GameObject trackSlider = Inactive(Node("UpdateTrackSlider", trackUpdate.transform, 0, typeof(Slider)));
        GameObject trackText = Node("UpdateTrackProgressText", trackUpdate.transform, 0, typeof(Text));

        // Player rows: 0/0 name, 2/0/0 head, 2/1 handle number, 3/0 best, 4/0 time on track, 5/0 last.
        GameObject players = Node("Players", m);
        for (int i = 0; i < 6; i++)
        {
            GameObject row = Row(i.ToString(), players.transform, 6, 2);
            foreach (int k in new[] { 0, 3, 4, 5 }) Node("0", row.transform.GetChild(k), 0, typeof(Text));
            Node("1", row.transform.GetChild(2), 0, typeof(Text)).GetComponent<Text>().text = (i + 1).ToString();
        }
        GameObject shopRank = Board("ShopRank", m);
        GameObject nationalRank = Board("NationalRank", m);
        GameObject exit = Inactive(Node("ExitGameBg", m, 0, typeof(Image)));

        Fill(main.GetComponent<MainPanel_View>(),
            "NameTitle", nameTitle, "CurrentSeasonTitle", seasonTitle, "timeTitle", timeTitle,
            "blueToothState", blueTooth, "trackList", trackList, "backMainBtn", backMain, "gridCellParent", grid.transform,
            "updateTrackPanel", trackUpdate, "updateTrackSlider", trackSlider, "updateTrackProgressText", trackText,
            "playerList", new List<GameObject>(Children(players)), "temp", SpriteNamed("defaultHead"),
            "shopRankList", new List<GameObject>(Children(shopRank)),
            "nationalRankList", new List<GameObject>(Children(nationalRank)), "exitGameBg", exit);
    }

    // 4 boards (day, week, month, year), each 10 rank rows and row 10 for the first player on the
    // track; a row: 0 rank, 1 name, 2 best time (2/0 its date), 3 team.
    static GameObject Board(string name, Transform parent)
    {
        GameObject boards = Node(name, parent);
        for (int b = 0; b < 4; b++)
        {
            GameObject board = Node(b.ToString(), boards.transform, 0, typeof(Image));
            for (int i = 0; i < 11; i++)
            {
                GameObject row = Node(i.ToString(), board.transform, 4);
                Node("0", row.transform.GetChild(2), 0, typeof(Text));
            }
        }
        return boards;
    }
}
