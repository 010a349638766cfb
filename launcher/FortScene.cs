/*
 * The fort scene: what the scene and prefab files would hold for Home_View, Shop_View,
 * DailyAwardFrame, SDKManager and the fort prefabs (blank placeholder art), objects named
 * after what the code reads.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using static SceneKit;

/// <summary>
/// Builds the fort scene in one pass: the context root and its shared objects, the home and shop
/// views, then the objects made by Prefab under Perfabs/ paths, and only after all of that starts
/// the root.
/// </summary>
public static class FortScene
{
    /// <summary>
    /// The order of steps matters. The four sprite arrays are made once and shared by the home view
    /// and the prefabs. changeScene gets its currentScene only once HomeView exists. Start(root)
    /// comes after every Fill, so the objects are complete when the root is started.
    /// </summary>
    public static void Build()
    {
        // The root carries SC_ContextView, whose context is read back at the end to reach the
        // SDKManager instance its injection binder gives out.
        GameObject root = Root("Fort", typeof(SC_ContextView));
        Transform r = root.transform;
        // Scenes.Common hands back the Aries_ChangeScene whose currentScene is filled further
        // down, once BuildHome has returned HomeView.
        Aries_ChangeScene changeScene = Scenes.Common(r);

        GameObject sdk = Node("SDKManager", r, 0, typeof(SDKManager));
        Fill(sdk.GetComponent<SDKManager>(), "backButtonCooldown", 2f);
        // FORT_CHANNEL: the app-store channel the build is made for; FORT_ADS=1: what the ad SDK sets once ads are there.
        string channel = Environment.GetEnvironmentVariable("FORT_CHANNEL");
        // The channel is written twice: here into the scene's SDKManager component, and after
        // Start into the SDKManager the context's injection binder returns, so both hold it
        // whether or not they are the same object. An unset or empty FORT_CHANNEL skips both
        // writes.
        if (!string.IsNullOrEmpty(channel)) Fill(sdk.GetComponent<SDKManager>(), "channel", channel);
        // Only the exact string "1" sets the flag. An unset variable, "true" or "0" leaves
        // SC_EVTB_Global.isAds as it was.
        if (Environment.GetEnvironmentVariable("FORT_ADS") == "1") SC_EVTB_Global.isAds = true;
        // DailyAwardFrame is created here but filled inside BuildHome, where the DayRewardUI
        // children it receives are made.
        GameObject daily = Node("DailyAwardFrame", r, 0, typeof(DailyAwardFrame));
        Node("DestroyEffectTarget", r).transform.localPosition = new Vector3(-380, 880, 0);

        // One sprite per fort level. BuildPrefabs reads it as fortImg[level - 1], so level 1 takes
        // index 0 and level 51 takes index 50, the last.
        Sprite[] fortImg = Sprites("fort", 51);
        // The three enemy arrays of 12 go both to Home_View and to the EnemyNew prefab's rawTest.
        Sprite[] skins = Sprites("enemySkin", 12);
        Sprite[] bodies = Sprites("enemyBody", 12);
        Sprite[] heads = Sprites("enemyHead", 12);

        GameObject home = BuildHome(r, daily, fortImg, skins, bodies, heads);
        BuildShop(r);
        // This has to follow BuildHome, because the home object it stores does not exist before
        // that call.
        Fill(changeScene, "currentScene", home);
        BuildPrefabs(fortImg, skins, bodies, heads);
        Start(root);
        // The same non-empty check as above, now run after Start, so the context's binder can be
        // asked for the SDKManager.
        if (!string.IsNullOrEmpty(channel))
        {
            ((SDKManager)root.GetComponent<SC_ContextView>().context.injectionBinder.GetInstance(typeof(SDKManager), null)).channel = channel;
        }
    }

    /// <summary>
    /// Lays out HomeView's top bar, enemy lanes, collider bands, fort slots and pop-ups. Every
    /// object is then handed to Home_View in one Fill, and the day-reward pieces are handed to
    /// DailyAwardFrame.
    /// </summary>
    static GameObject BuildHome(Transform r, GameObject daily, Sprite[] fortImg, Sprite[] skins, Sprite[] bodies, Sprite[] heads)
    {
        GameObject home = Node("HomeView", r, 0, typeof(Home_View));
        Transform h = home.transform;

        GameObject top = Node("TopUI", h);
        top.transform.localPosition = new Vector3(0, 860, 0);
        GameObject coin = Node("PlayerCoin", top.transform, 0, typeof(Text));
        GameObject star = Node("PlayerStar", top.transform, 0, typeof(Text));
        GameObject segmentImg = Node("SegmentImg", top.transform, 0, typeof(Image));
        GameObject segmentText = Node("SegmentText", top.transform, 0, typeof(Text));
        GameObject slider = Node("SegmentSlider", top.transform, 0, typeof(Slider));
        GameObject upgrade = Node("UpgradeButton", top.transform, 0, typeof(Image), typeof(Button));
        // UpgradeButton starts hidden; only code that runs later can show it.
        upgrade.SetActive(false);
        GameObject middle = Node("MiddleUI", h);
        GameObject more = Node("MoreUI", h);
        more.transform.localPosition = new Vector3(-568, 300, 0);
        // AdsButtons gets three children, which Children(ads) passes on as the AdsButton array.
        GameObject ads = Node("AdsButtons", more.transform, 3);

        GameObject enemies = Node("Enemies", h);
        GameObject starts = Node("EnemyStarts", h, 8);
        // Spawn points sit on y = 700, spaced 120 apart: i = 0 gives x = -420 and i = 7 gives -420
        // + 840 = 420.
        for (int i = 0; i < 8; i++) starts.transform.GetChild(i).localPosition = new Vector3(-420 + 120 * i, 700, 0);
        // A 1080×20 collider band at y = -450 with tag "DestoryEnemy", set up by
        // SC_ETVB_UGUIBoxCollider with AdjustBoxCollider true.
        GameObject line = Node("DestoryEnemyLine", h, 0, typeof(BoxCollider2D), typeof(SC_ETVB_UGUIBoxCollider));
        line.tag = "DestoryEnemy";
        line.transform.localPosition = new Vector3(0, -450, 0);
        ((RectTransform)line.transform).sizeDelta = new Vector2(1080, 20);
        Fill(line.GetComponent<SC_ETVB_UGUIBoxCollider>(), "AdjustBoxCollider", true);
        // The same kind of band at y = 960, near the top, tagged "DestroyBattle".
        GameObject roof = Node("DestroyBattleLine", h, 0, typeof(BoxCollider2D), typeof(SC_ETVB_UGUIBoxCollider));
        roof.tag = "DestroyBattle";
        roof.transform.localPosition = new Vector3(0, 960, 0);
        ((RectTransform)roof.transform).sizeDelta = new Vector2(1080, 20);
        Fill(roof.GetComponent<SC_ETVB_UGUIBoxCollider>(), "AdjustBoxCollider", true);

        var topForts = new GameObject[5];
        for (int i = 0; i < 5; i++)
        {
            topForts[i] = Node("TopFort (" + i + ")", middle.transform, 0, typeof(SC_ETVB_BattleController));
            // The five top forts form one row at y = -300: x = -400 + 200·i runs from -400 to 400.
            topForts[i].transform.localPosition = new Vector3(-400 + 200 * i, -300, 0);
        }
        var forts = new GameObject[10];
        for (int i = 0; i < 10; i++)
        {
            forts[i] = Node("BottomFort (" + i + ")", middle.transform, 0, typeof(Image));
            // The ten bottom forts form a 5×2 grid, with i % 5 as the column and i / 5 as the row.
            // For example, i = 7 gives x = -400 + 400 = 0 and y = -600 - 200 = -800.
            forts[i].transform.localPosition = new Vector3(-400 + 200 * (i % 5), -600 - 200 * (i / 5), 0);
        }
        // The buy button, named "0", has two children. Child 0 becomes currentHomeBuyCost and
        // child 1 becomes currentHomeBuyFortImg through GetChild in the Fill below.
        GameObject buy = Node("0", h, 2, typeof(Image), typeof(Button));
        buy.transform.localPosition = new Vector3(0, -880, 0);
        GameObject ufoParent = Node("UFOParent", h);

        // Pop-ups opened by scale (OpenUI/CloseUI) start at scale 0; the others start inactive.
        GameObject destroyUI = Popup("DestroyFortUI", h, true);
        GameObject upgradeUI = Popup("UpgradeSegmentUI", h, true);
        GameObject addStarUI = Popup("AddStarUI", h, true);
        GameObject autoUI = Popup("AutoCompositeUI", h, true);
        GameObject newFortUI = Popup("NewFortUI", h, true);
        // NewFortUI's background images sit mirrored at x = ±401.6 on y = 217, and EndFortBg
        // starts inactive.
        GameObject left = Node("LeftFortBg", newFortUI.transform, 0, typeof(Image));
        left.transform.localPosition = new Vector3(-401.6f, 217, 0);
        GameObject right = Node("RightFortBg", newFortUI.transform, 0, typeof(Image));
        right.transform.localPosition = new Vector3(401.6f, 217, 0);
        GameObject end = Node("EndFortBg", newFortUI.transform, 0, typeof(Image));
        end.SetActive(false);
        GameObject speedFg = Node("SpeedFg", newFortUI.transform, 0, typeof(Image));
        GameObject attackFg = Node("AttackFg", newFortUI.transform, 0, typeof(Image));

        // From here on, Popup gets false, so these pop-ups keep normal scale but start inactive.
        GameObject saveUI = Popup("SaveMoneyUI", h, false);
        GameObject saveText = Node("SaveMoneyText", saveUI.transform, 0, typeof(Text));
        GameObject tutorialUI = Popup("TutorialUI", h, false);
        // TutorialTools sits on the TutorialUI object itself, beside its three level children.
        tutorialUI.AddComponent<TutorialTools>();
        GameObject level1 = Node("TutorialLevel1", tutorialUI.transform, 1);
        GameObject level2 = Node("TutorialLevel2", tutorialUI.transform, 1);
        GameObject level3 = Node("TutorialLevel3", tutorialUI.transform, 1);
        GameObject offlineUI = Popup("OfflineRewardUI", h, false);
        GameObject offlineText = Node("OfflineMoneyText", offlineUI.transform, 0, typeof(Text));
        GameObject settingUI = Popup("SettingUI", h, false);
        GameObject soundImg = Node("SoundImg", settingUI.transform, 0, typeof(Image), typeof(Button));
        GameObject dayUI = Popup("DayRewardUI", h, false);
        // Days gets seven children, one per day, which DailyAwardFrame receives as
        // dayGetAwardButtons.
        GameObject days = Node("Days", dayUI.transform, 7);
        GameObject award = Node("AwardButton", dayUI.transform, 0, typeof(Image), typeof(Button));
        GameObject doubleAward = Node("DoubleAwardButton", dayUI.transform, 0, typeof(Image), typeof(Button));
        GameObject tips = Node("Tips", dayUI.transform, 0, typeof(Text));
        GameObject speedUI = Popup("SpeedDoubleUI", h, false);
        GameObject duration = Node("DurationTimeText", speedUI.transform, 0, typeof(Text));
        GameObject giftUI = Popup("GiftUI", h, false);
        GameObject ufoUI = Popup("UFOUI", h, false);

        Fill(daily.GetComponent<DailyAwardFrame>(),
            "dayGetAwardButtons", Children(days), "awardButton", award, "doubleAwardButton", doubleAward, "dayGetAwardTips", tips);

        // The keys are Home_View's member names, spelled as they stand (saveMonyeUI, TopfortObj).
        // MoreUI and moreUI both receive the same object.
        Fill(home.GetComponent<Home_View>(),
            "AdsButton", Children(ads), "TopUI", top, "MiddleUI", middle, "MoreUI", more,
            "EnemyParentTrans", enemies, "EnemyInitTrans", Children(starts),
            "enemySkins", skins, "enemyBody", bodies, "enemyHead", heads,
            "fortObj", forts, "TopfortObj", topForts, "destroyFortUI", destroyUI,
            "currentHomeBuyCost", buy.transform.GetChild(0).gameObject, "currentHomeBuyFortImg", buy.transform.GetChild(1).gameObject,
            "fortImg", fortImg,
            "segmentSlider", slider, "segmentText", segmentText, "segmentImgs", Sprites("segment", 7), "segmentImg", segmentImg,
            "upgradeButton", upgrade, "playerCoinText", coin, "playerStarText", star, "UpgradeSegmentUI", upgradeUI,
            "saveMonyeUI", saveUI, "saveMonyeText", saveText,
            "tutorialUI", tutorialUI, "tutorialLevel1", level1, "tutorialLevel2", level2, "tutorialLevel3", level3,
            "offlineRewardUI", offlineUI, "offlineMoneyText", offlineText,
            "moreUI", more,
            "settingUI", settingUI, "soundImg", soundImg, "soundOn", SpriteNamed("soundOn"), "soundOFF", SpriteNamed("soundOff"),
            "dayRewardUI", dayUI, "addStarUI", addStarUI, "speedDoubleUI", speedUI, "durationTimeText", duration,
            "autoCompositeUI", autoUI, "giftUI", giftUI, "UFOUI", ufoUI, "UFOParentTrans", ufoParent,
            "newFortUI", newFortUI, "leftFortBg", left, "rightFortBg", right, "endFortBg", end, "speedFg", speedFg, "attackFg", attackFg);
        return home;
    }

    /// <summary>
    /// With byScale true the pop-up stays active at scale zero; with false it keeps its scale and
    /// is deactivated. A pop-up is never both.
    /// </summary>
    static GameObject Popup(string name, Transform parent, bool byScale)
    {
        GameObject go = Node(name, parent, 0, typeof(Image));
        if (byScale) go.transform.localScale = Vector3.zero;
        else go.SetActive(false);
        return go;
    }

    /// <summary>
    /// ShopView sits 1080 to the right of the root. It has three tab buttons over three pages, and
    /// only FortPage is left active.
    /// </summary>
    static void BuildShop(Transform r)
    {
        GameObject shop = Node("ShopView", r, 0, typeof(Shop_View));
        Transform s = shop.transform;
        shop.transform.localPosition = new Vector3(1080, 0, 0);
        GameObject coin = Node("PlayerCoin", s, 0, typeof(Text));
        GameObject star = Node("PlayerStar", s, 0, typeof(Text));
        GameObject payTab = Node("PayButton", s, 0, typeof(Image), typeof(Button));
        GameObject fortTab = Node("FortButton", s, 0, typeof(Image), typeof(Button));
        GameObject privilegeTab = Node("PrivilegeButton", s, 0, typeof(Image), typeof(Button));

        GameObject payPage = Node("PayPage", s);
        Node("Gift1", payPage.transform, 0, typeof(Image), typeof(Button));
        Node("Gift2", payPage.transform, 0, typeof(Image), typeof(Button));
        Node("Gift3", payPage.transform, 0, typeof(Image), typeof(Button));
        payPage.SetActive(false);

        // Cells "1".."50": child 2 price, 3 lock, 4 have (star price), 5 free.
        GameObject fortPage = Node("FortPage", s);
        GameObject grid = Node("Grid", fortPage.transform);
        var cells = new GameObject[50];
        for (int i = 0; i < 50; i++)
        {
            // A cell's name is its index plus one, so i = 0 gives cell "1". Each cell gets six
            // children, and children 4 and 5 start hidden.
            cells[i] = Node((i + 1).ToString(), grid.transform, 6, typeof(Image), typeof(Button));
            cells[i].transform.GetChild(4).gameObject.SetActive(false);
            cells[i].transform.GetChild(5).gameObject.SetActive(false);
        }

        // Privilege rows: child 2 price, 3 lock, 4 done.
        GameObject privilegePage = Node("PrivilegePage", s);
        GameObject discount = Node("DisCount", privilegePage.transform);
        GameObject strengthen = Node("Strengthen", privilegePage.transform);
        // The DisCount and Strengthen groups each get ten rows named "0" to "9", with five
        // children per row.
        for (int i = 0; i < 10; i++)
        {
            Node(i.ToString(), discount.transform, 5, typeof(Image), typeof(Button));
            Node(i.ToString(), strengthen.transform, 5, typeof(Image), typeof(Button));
        }
        privilegePage.SetActive(false);

        // buttonSelected takes two sprites. The tab images and the three pages go in under their
        // own keys, and disCount and strengethen get the row arrays.
        Fill(shop.GetComponent<Shop_View>(),
            "gridTrans", grid, "cell", cells, "playerCoinText", coin, "playerStarText", star,
            "PayButtonImg", payTab, "FortButtonImg", fortTab, "PrivilegeButtonImg", privilegeTab, "buttonSelected", Sprites("tabSelected", 2),
            "payScrollView", payPage, "fortScrollView", fortPage, "privilegeScrollView", privilegePage,
            "disCount", Children(discount), "strengethen", Children(strengthen));
    }

    /// <summary>
    /// For every level from 1 to 51 this makes a player image and a Battle object, then one enemy,
    /// the destroy effect and the three gift kinds.
    /// </summary>
    static void BuildPrefabs(Sprite[] fortImg, Sprite[] skins, Sprite[] bodies, Sprite[] heads)
    {
        for (int level = 1; level <= 51; level++)
        {
            Prefab("Perfabs/player" + level, 0, typeof(Image)).GetComponent<Image>().sprite = fortImg[level - 1];
            // Each Battle prefab carries a Rigidbody2D, a BoxCollider2D and SC_ETVB_BattleShoot,
            // and gets the tag "Battle".
            GameObject battle = Prefab("Perfabs/Battle" + level, 0, typeof(Image), typeof(Rigidbody2D), typeof(BoxCollider2D), typeof(SC_ETVB_BattleShoot));
            battle.tag = "Battle";
        }

        // EnemyNew's children "0", "1" and "2" become body1, body2 and Head. body2's image starts
        // disabled, and Num starts with the text "1".
        GameObject enemy = Prefab("Perfabs/EnemyNew", 0, typeof(Image), typeof(Rigidbody2D), typeof(BoxCollider2D), typeof(rawTest));
        GameObject body1 = Node("0", enemy.transform, 0, typeof(Image));
        GameObject body2 = Node("1", enemy.transform, 0, typeof(Image));
        body2.GetComponent<Image>().enabled = false;
        GameObject head = Node("2", enemy.transform, 0, typeof(Image));
        Node("Num", enemy.transform, 0, typeof(Text)).GetComponent<Text>().text = "1";
        Fill(enemy.GetComponent<rawTest>(), "enemySkins", skins, "enemyBody", bodies, "enemyHead", heads,
            "body1", body1, "body2", body2, "Head", head);

        GameObject effect = Prefab("Perfabs/DestroyEffect", 0, typeof(DestroyEffect));
        for (int i = 0; i < 15; i++)
        {
            GameObject piece = Node(i < 5 ? "Coin" + i : "Chip" + (i - 5), effect.transform, 0, typeof(Image));
            // Pieces 0–4 are "Coin0"–"Coin4" in a row at y = 60. Pieces 5–14 are "Chip0"–"Chip9",
            // with y = -40·(i/5), which is -40 for i = 5–9 and -80 for i = 10–14. x cycles -100 to
            // 100 by i % 5, so i = 12 gives "Chip7" at (0, -80).
            piece.transform.localPosition = new Vector3(-100 + 50 * (i % 5), i < 5 ? 60 : -40 * (i / 5), 0);
        }
        // The effect gets four chip sprites.
        Fill(effect.GetComponent<DestroyEffect>(), "chipColors", Sprites("chip", 4));

        // Gift and SmallGift are tagged "Gift". UFO shares Gift's SC_EVTB_GiftController but gets
        // no tag.
        Prefab("Perfabs/Gift", 0, typeof(Image), typeof(Button), typeof(SC_EVTB_GiftController)).tag = "Gift";
        Prefab("Perfabs/UFO", 0, typeof(Image), typeof(Button), typeof(SC_EVTB_GiftController));
        Prefab("Perfabs/SmallGift", 0, typeof(Image), typeof(Button), typeof(SC_EVTB_SmallGiftController)).tag = "Gift";
    }
}
