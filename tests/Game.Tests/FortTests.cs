/*
 * The fort scene's jobs, one test each, driven as the launcher's commands do.
 * FortTest holds what the fort tests share: a later launch, enemies spawned with given numbers,
 * bullet hits and slot paths.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityStandIn;
using Xunit;

/// <summary>
/// Base for both fort test classes: scene paths as strings for Obj, TextOf and Do, plus launch,
/// spawn, hit and reward helpers. A slot's number is part of its scene name, so Bottom(3) is
/// "HomeView/MiddleUI/BottomFort (3)".
/// </summary>
public abstract class FortTest : SceneTest
{
    protected const string Mid = "HomeView/MiddleUI/";
    protected const string Coin = "HomeView/TopUI/PlayerCoin";
    protected const string Star = "HomeView/TopUI/PlayerStar";

    protected static string Bottom(int i) => Mid + "BottomFort (" + i + ")";
    protected static string Top(int i) => Mid + "TopFort (" + i + ")";
    /// <summary>
    /// A bullet fired from top slot `slot` is looked up under that slot: Bullet(0, 3) is
    /// "HomeView/MiddleUI/TopFort (0)/Battle3(Clone)", so the slot must hold a level-3 turret that
    /// has fired.
    /// </summary>
    protected static string Bullet(int slot, int level) => Top(slot) + "/Battle" + level + "(Clone)";
    /// <summary>
    /// Shop cell n sells the level-n fort; its child 2 shows the coin price, so Cell(1) + "/2"
    /// reads "$100".
    /// </summary>
    protected static string Cell(int n) => "ShopView/FortPage/Grid/" + n;

    // The name of the first thing in a slot, or null when it is empty.
    protected static string FortIn(string slot)
    {
        Transform t = Obj(slot).transform;
        // Only child 0 is read, so a slot holding two forts reports the first one.
        return t.childCount > 0 ? t.GetChild(0).name : null;
    }

    protected static bool Active(string path) => Obj(path).activeSelf;
    protected static float Scale(string path) => Obj(path).transform.localScale.x;
    protected static int Enemies => Obj("HomeView/Enemies").transform.childCount;

    /// <summary>
    /// The expected text runs up to the closing quote of the message, so a longer message with the
    /// same start does not match.
    /// </summary>
    protected bool Toasted(string msg) => Logged("makeText(currentActivity, \"" + msg + "\"");

    // A launch after the first: no tutorial, `offlineSeconds` away, today's award taken unless told;
    // `built` runs on the built scene before its first frame.
    protected void OpenLater(int offlineSeconds = 0, bool awardTaken = true, Action built = null)
    {
        // firstGame 1 skips the tutorial; the first-launch test opens without it and sees the
        // tutorial.
        SC_EVTB_Global.firstGame = 1;
        // The stored offline time is set offlineSeconds before now on Home_View's own clock, so
        // the launch sees that long away.
        SC_EVTB_Global.offlineReward = (int)Home_View.ConvertDateTimeInt(DateTime.Now) - offlineSeconds;
        // Today's date as the last claim keeps the daily award pop-up, which pauses the game, from
        // opening.
        if (awardTaken) PlayerPrefs.SetString("dayGetAwardTimesDay", DateTime.Now.ToString());
        Open("fort");
        // Runs after the scene is built but before Run, so whatever it changes is in place for the
        // first frame.
        built?.Invoke();
        // 0.2 s lets Start and the first enemy spawns run before the test checks anything.
        Run(0.2f);
    }

    // The next enemies the game spawns, given these numbers before they start, named E0, E1, ...
    protected GameObject[] Spawn(params int[] nums)
    {
        var list = new List<GameObject>();
        while (list.Count < nums.Length)
        {
            // Each pass waits up to 5 s for the game's own spawner to grow SC_EVTB_Global.enemies,
            // and fails the test if it does not; enemies spawned before the call are skipped and
            // keep their names and numbers.
            int seen = SC_EVTB_Global.enemies.Count;
            Assert.True(RunUntil(() => SC_EVTB_Global.enemies.Count > seen, 5f));
            // Several enemies can arrive within one wait; only as many as are still needed are
            // taken, in spawn order, so E0 is the oldest of the new ones.
            foreach (GameObject e in SC_EVTB_Global.enemies.Skip(seen).Take(nums.Length - list.Count).ToList())
            {
                e.name = "E" + list.Count;
                e.GetComponentInChildren<Text>().text = nums[list.Count].ToString();
                list.Add(e);
            }
        }
        // 0.05 s lets the renamed enemies start with their new numbers before the test hits them.
        Run(0.05f);
        return list.ToArray();
    }

    /// <summary>
    /// Delivers the collision as the host does: the bullet's path becomes the Collision2D argument
    /// of the enemy's OnCollisionEnter2D, with no physics involved.
    /// </summary>
    protected void Hit(string enemy, string bullet) => Do("HomeView/Enemies/" + enemy + " OnCollisionEnter2D " + bullet);

    protected static string Num(string enemy) => TextOf("HomeView/Enemies/" + enemy + "/Num");

    protected void Reward(string videoState)
    {
        // The stored VideoState picks which reward the callback pays; 22222 is the same video id
        // the ad request logs.
        PlayerPrefs.SetString("VideoState", videoState);
        Do("SDKManager rewardVideoAdDid 22222");
    }
}

public class FortTests : FortTest
{
    // Start: the context maps, the start command runs, enemies keep coming.
    [Fact]
    public void Start_RunsStartCommandAndEnemiesKeepComing()
    {
        OpenLater();
        // Both lines are logged within the 0.2 s of OpenLater, so the context mapping and the
        // start command run at launch.
        Assert.True(Logged("this is mapBindings"));
        Assert.True(Logged("this is StartCommand APP version:::1.0"));
        int first = Enemies;
        Assert.InRange(first, 1, 4);
        // EnemyNew(Clone) is an enemy not renamed by Spawn; its starting number lies between 1 and
        // 10.
        Assert.InRange(int.Parse(Num("EnemyNew(Clone)")), 1, 10);
        Run(5.1f);
        // Counts every child of HomeView/Enemies, so at least two spawns in 5.1 s are needed with
        // none removed.
        Assert.True(Enemies >= first + 2);
        Assert.True(Obj("HomeView/Enemies").transform.GetChild(0).localPosition.y < 700);
    }

    // First launch: the tutorial pauses the game, a starter fort stands in slot 0, buys lead the tutorial on.
    [Fact]
    public void FirstLaunch_ShowsTutorialAndStarterFort()
    {
        // Open without OpenLater leaves firstGame unset, so the tutorial runs.
        Open("fort");
        Run(3f);
        Assert.True(Active("HomeView/TutorialUI/TutorialLevel1"));
        Assert.Equal(0f, Time.timeScale);
        Assert.True(SC_EVTB_Global.isTutorial);
        // The first launch sets firstGame to 1 itself, so the next launch skips the tutorial.
        Assert.Equal(1, SC_EVTB_Global.firstGame);
        Assert.Equal("player1(Clone)", FortIn(Bottom(0)));
        Assert.False(Active("HomeView/OfflineRewardUI"));
        int enemies = Enemies;
        // Two buys at the level-1 prices, 100 then 200, take the 2500 start coins to 2200, and the
        // second buy moves the tutorial to its next step.
        Do("HomeView HomeBuyFort HomeView/0");
        Do("HomeView HomeBuyFort HomeView/0");
        Assert.True(Active("HomeView/TutorialUI/TutorialLevel2"));
        Assert.Equal("$2200", TextOf(Coin));
        Do("HomeView OnTutorialThree BottomFort (1)");
        Assert.True(Active("HomeView/TutorialUI/TutorialLevel3"));
        Do("HomeView OnTutorialEnd");
        Assert.False(Active("HomeView/TutorialUI"));
        Assert.Equal(1f, Time.timeScale);
        // 2.6 s of play after the tutorial ends brings at least one new enemy.
        Run(2.6f);
        Assert.True(Enemies > enemies);
    }

    // Later launch: offline money offered (tripled for 5 stars), the saved forts come back.
    [Fact]
    public void LaterLaunch_OffersOfflineRewardAndBringsSavedFortsBack()
    {
        // Saved slot values are fort levels: BottonFort3 = 5 and TopFort1 = 2 come back as player5
        // and player2.
        SC_EVTB_Global.BottonFort3 = 5;
        SC_EVTB_Global.TopFort1 = 2;
        SC_EVTB_Global.playerStar = 10;
        OpenLater(offlineSeconds: 600);
        Assert.False(Active("HomeView/TutorialUI"));
        Assert.Equal("player5(Clone)", FortIn(Bottom(3)));
        Assert.Equal("player2(Clone)", FortIn(Top(1)));
        Assert.Null(FortIn(Bottom(0)));
        Assert.True(Active("HomeView/OfflineRewardUI"));
        // 600 s away offers $10000.
        Assert.Equal("$10000", TextOf("HomeView/OfflineRewardUI/OfflineMoneyText"));
        Assert.Equal(0f, Time.timeScale);
        Do("HomeView OnTripleOfflineAwardBtnClick");
        // Tripling costs 5 of the 10 stars and pays 3 × 10000 onto the 2500 start coins, giving
        // 32500.
        Assert.Equal("$32500", TextOf(Coin));
        Assert.Equal("5", TextOf(Star));
        Assert.False(Active("HomeView/OfflineRewardUI"));
        Assert.Equal(1f, Time.timeScale);
    }

    // Buy from home: discounted cost taken, next price raised, fort placed; too few coins; no room.
    [Fact]
    public void BuyFromHome_TakesCoinsRaisesPriceAndPlacesFort()
    {
        SC_EVTB_Global.disCountLevel = 2;
        SC_EVTB_Global.playerCoin = 100;
        // Slots 2 to 9 are filled through the saved prefs, leaving room for only two bought forts,
        // in slots 0 and 1.
        for (int i = 2; i < 10; i++) PlayerPrefs.SetInt("BottonFort" + i, 2);
        OpenLater();
        // The label shows the undiscounted price; at discount level 2 the 100 fort costs 90,
        // leaving 10 of the 100 coins.
        Assert.Equal("$100", TextOf("HomeView/0/0"));
        Do("HomeView HomeBuyFort HomeView/0");
        Assert.Equal("$10", TextOf(Coin));
        Assert.Equal("$200", TextOf("HomeView/0/0"));
        Assert.Equal("player1(Clone)", FortIn(Bottom(0)));
        // The next price, 200, costs 180 after the discount, more than the 10 coins left, so
        // nothing is placed or taken.
        Do("HomeView HomeBuyFort HomeView/0");
        Assert.True(Toasted("金币不足"));
        Assert.Null(FortIn(Bottom(1)));
        Assert.Equal("$10", TextOf(Coin));
        SC_EVTB_Global.playerCoin = 1000;
        Do("HomeView HomeBuyFort HomeView/0");
        Assert.Equal("player1(Clone)", FortIn(Bottom(1)));
        // 1000 − 180 = 820.
        Assert.Equal("$820", TextOf(Coin));
        Do("HomeView HomeBuyFort HomeView/0");
        Assert.True(Toasted("没有空余位置哦"));
        Assert.Equal("$820", TextOf(Coin));
        // The buy is saved at once: slot 1 holds level 1.
        Assert.Equal(1, SC_EVTB_Global.BottonFort1);
    }

    // Turrets fire bullets of their level (one shot each per tick, two in one slot too); the speed double halves the interval.
    [Fact]
    public void Turrets_FireBulletsOfTheirLevelAndSpeedDoubleHalvesInterval()
    {
        SC_EVTB_Global.TopFort0 = 3;
        SC_EVTB_Global.playerStar = 10;
        // Two level-2 turrets are put into top slot 1 before the first frame; false keeps their
        // local layout instead of their world position.
        OpenLater(built: () => { for (int i = 0; i < 2; i++) GameObject.Instantiate(Resources.Load("Perfabs/player2") as GameObject).transform.SetParent(Obj(Top(1)).transform, false); });
        Transform top = Obj(Top(0)).transform;
        Func<int> bullets = () => Enumerable.Range(0, top.childCount).Count(i => top.GetChild(i).name == "Battle3(Clone)");
        // Within the 0.2 s of OpenLater the level-3 turret has fired once.
        Assert.Equal(1, bullets());
        Transform two = Obj(Top(1)).transform;
        Assert.Equal(2, Enumerable.Range(0, two.childCount).Count(i => two.GetChild(i).name == "Battle2(Clone)"));
        // 1777 is the upward speed the game gives the bullet, which stays a child of its slot.
        Assert.Equal(1777f, Obj(Bullet(0, 3)).GetComponent<Rigidbody2D>().velocity.y);
        int before = bullets();
        Run(1.8f);
        // Without the speed double, 1.8 s gives one or two shots, depending on where the firing
        // tick falls.
        Assert.InRange(bullets() - before, 1, 2);
        // The speed double costs all 10 stars here.
        Do("HomeView OnCostStarDoubleSpeedReward");
        Assert.Equal(1, SC_EVTB_Global.speedDouble);
        Assert.Equal(0, SC_EVTB_Global.playerStar);
        before = bullets();
        Run(1.8f);
        // With the interval halved, the same 1.8 s gives exactly 4 shots.
        Assert.Equal(4, bullets() - before);
        // The duration label counts down as minutes:seconds and reads 2:5x after about 1.8 s.
        Assert.StartsWith("2:5", TextOf("HomeView/SpeedDoubleUI/DurationTimeText"));
    }

    // Enemy hit: the number drops; a kill pays its number (x5 with UFO money), splits big ones, fills the segment bar.
    [Fact]
    public void EnemyHit_KillPaysSplitsAndFillsSegment()
    {
        // At segment level 2 a kill splits from 90 up, and the bar's threshold is 150·50·1² =
        // 7500.
        SC_EVTB_Global.playerSegmentLevel = 2;
        SC_EVTB_Global.TopFort0 = 1;
        SC_EVTB_Global.TopFort1 = 5;
        OpenLater();
        Spawn(100, 20);
        Hit("E0", Bullet(0, 1));
        // A level-1 bullet does 10 damage: 100 → 90.
        Assert.Equal("90", Num("E0"));
        int enemies = Enemies;
        // A level-5 bullet does 10 + 20·5 = 110 damage, which kills the 90 left.
        Hit("E0", Bullet(1, 5));
        // The kill pays the starting number 100, not what was left: 2500 → 2600.
        Assert.Equal("$2600", TextOf(Coin));
        Assert.Equal(enemies + 2, Enemies);
        Transform all = Obj("HomeView/Enemies").transform;
        // 100 ≥ 90, so it splits into two enemies of 80% of 100, added as the last two children.
        Assert.Equal("80", all.GetChild(enemies).GetComponentInChildren<Text>().text);
        Assert.Equal("80", all.GetChild(enemies + 1).GetComponentInChildren<Text>().text);
        // The segment counter also gets the starting number, 100, so the slider shows 100 / 7500.
        Assert.Equal(100, SC_EVTB_Global.currentSegmentNum);
        Assert.Equal(100f / 7500, Obj("HomeView/TopUI/SegmentSlider").GetComponent<Slider>().value, 5);
        Assert.NotNull(Obj("HomeView/DestroyEffect(Clone)"));
        Run(0.1f);
        // The killed enemy is removed on a later frame, not during the hit.
        Assert.Null(Obj("HomeView/Enemies/E0"));
        SC_EVTB_Global.ufoMoney = 1;
        enemies = Enemies;
        // With ufoMoney the 20 pays 5 × 20 = 100; 20 is under the split threshold of 90, so no
        // enemies are added.
        Hit("E1", Bullet(1, 5));
        Assert.Equal("$2700", TextOf(Coin));
        Assert.Equal(enemies, Enemies);
    }

    // An enemy reaching the line clears the enemies and banks twice their numbers in the piggy bank.
    [Fact]
    public void EnemyReachingLine_FillsPiggyBank()
    {
        OpenLater();
        Spawn(7, 9);
        Transform all = Obj("HomeView/Enemies").transform;
        // Sums every enemy on screen, not only E0 and E1, because all of them are cleared and
        // banked.
        int sum = Enumerable.Range(0, all.childCount).Sum(i => int.Parse(all.GetChild(i).GetComponentInChildren<Text>().text));
        // E1 touching the line is sent as a trigger with the line object as its argument.
        Do("HomeView/Enemies/E1 OnTriggerEnter2D HomeView/DestoryEnemyLine");
        Run(0.05f);
        Assert.Equal(0, Enemies);
        Assert.Equal(2 * sum, SC_EVTB_Global.currentSaveMoney);
        Do("HomeView OnSaveMoneyButtonClick");
        Assert.True(Active("HomeView/SaveMoneyUI"));
        Assert.Equal("$" + 2 * sum, TextOf("HomeView/SaveMoneyUI/SaveMoneyText"));
    }

    // Segment upgrade through its pop-up; the video reward lowers the segment again.
    [Fact]
    public void Segment_UpgradesAndLowSegmentRewardLowersIt()
    {
        // 500 is the level-1 threshold, so the upgrade button shows from the start.
        SC_EVTB_Global.currentSegmentNum = 500;
        OpenLater();
        Assert.True(Active("HomeView/TopUI/UpgradeButton"));
        Assert.Equal("青铜3", TextOf("HomeView/TopUI/SegmentText"));
        Do("HomeView OnUpgradeButtonOnClick");
        // 0.4 s lets the pop-up's scale animation reach 1.
        Run(0.4f);
        Assert.Equal(1f, Scale("HomeView/UpgradeSegmentUI"));
        Assert.Equal(0f, Time.timeScale);
        Do("HomeView OnUpgradeSegmentButtonOnClick");
        Run(0.4f);
        Assert.Equal("青铜2", TextOf("HomeView/TopUI/SegmentText"));
        Assert.Equal(2, PlayerPrefs.GetInt("PlayerSegmentLevel"));
        // Upgrading resets the counter to 0, below the level-2 threshold, so the button hides
        // again.
        Assert.Equal(0, SC_EVTB_Global.currentSegmentNum);
        Assert.False(Active("HomeView/TopUI/UpgradeButton"));
        Assert.Equal(0f, Scale("HomeView/UpgradeSegmentUI"));
        Assert.Equal(1f, Time.timeScale);
        // VideoState 11 is the lower-segment reward: level 2 back to 1, and every enemy removed.
        Reward("11");
        Run(0.05f);
        Assert.True(Toasted("降低段位成功"));
        Assert.Equal("青铜3", TextOf("HomeView/TopUI/SegmentText"));
        Assert.Equal(1, SC_EVTB_Global.playerSegmentLevel);
        Assert.Equal(0, Enemies);
    }

    // Destroying a fort: cancel keeps it, confirm removes it and adds segment progress.
    [Fact]
    public void DestroyFort_CancelKeepsConfirmRemoves()
    {
        SC_EVTB_Global.BottonFort0 = 5;
        OpenLater();
        string fort = Bottom(0) + "/player5(Clone)";
        // The fort's path is passed as the argument, marking it as the one to destroy.
        Do("HomeView OnTriggerDestroyFort " + fort);
        Run(0.4f);
        Assert.Equal(1f, Scale("HomeView/DestroyFortUI"));
        Assert.Equal(0f, Time.timeScale);
        Do("HomeView OnCannelDestroyFortButtonOnClick");
        Run(0.4f);
        Assert.Equal("player5(Clone)", FortIn(Bottom(0)));
        Assert.Equal(0f, Scale("HomeView/DestroyFortUI"));
        Assert.Equal(1f, Time.timeScale);
        Do("HomeView OnTriggerDestroyFort " + fort);
        Do("HomeView OnSureDestroyFortButtonOnClick");
        Run(0.4f);
        Assert.Null(FortIn(Bottom(0)));
        // Confirming for a level-5 fort adds 10000 segment progress, past the level-1 threshold of
        // 500.
        Assert.Equal(10000, SC_EVTB_Global.currentSegmentNum);
        Assert.True(Active("HomeView/TopUI/UpgradeButton"));
        Assert.Equal(0f, Scale("HomeView/DestroyFortUI"));
    }

    // Auto-composite (bought with a video) merges two equal forts.
    [Fact]
    public void AutoComposite_MergesEqualFortsWhileOn()
    {
        SC_EVTB_Global.BottonFort1 = 2;
        SC_EVTB_Global.BottonFort3 = 2;
        SC_EVTB_Global.BottonFort5 = 1;
        OpenLater();
        // VideoState 12 turns auto-composite on.
        Reward("12");
        Run(1.5f);
        // The two level-2 forts in slots 1 and 3 merge into a level 3 in slot 1 within 1.5 s; the
        // lone level 1 in slot 5 stays.
        Assert.Equal("player3(Clone)", FortIn(Bottom(1)));
        Assert.Null(FortIn(Bottom(3)));
        Assert.Equal("player1(Clone)", FortIn(Bottom(5)));
        Assert.Equal(1, Obj(Bottom(1)).transform.childCount);
    }

    // Shop: opens and closes, tabs, cell prices and locks, buy with stars, discount and strengthen.
    [Fact]
    public void Shop_OpensTabsPricesLocksAndBuysWithStars()
    {
        SC_EVTB_Global.fortMaxLevel = 12;
        SC_EVTB_Global.playerStar = 20;
        OpenLater();
        Do("HomeView OnShopButtonClick");
        Run(0.5f);
        // Opening the shop makes ShopView the current scene of Aries_ChangeScene and pauses the
        // game.
        Assert.Same(Obj("ShopView"), Aries_ChangeScene._instance.currentScene);
        Assert.Equal(0f, Time.timeScale);
        Assert.True(Active("ShopView/FortPage"));
        Assert.False(Active("ShopView/PayPage"));
        Assert.Equal("tabSelected0", Obj("ShopView/FortButton").GetComponent<Image>().sprite.name);
        Assert.Equal("$2500", TextOf("ShopView/PlayerCoin"));
        // Cell prices come from the same table as home buys, here for levels 1, 2 and 50.
        Assert.Equal(new[] { "$100", "$750", "$1800750" }, new[] { 1, 2, 50 }.Select(n => TextOf(Cell(n) + "/2")));
        // With fortMaxLevel 12 the child-3 lock shows on cell 11 but not on cell 10, and cell 10
        // offers a star price of 3 in its child 4.
        Assert.False(Active(Cell(10) + "/3"));
        Assert.True(Active(Cell(11) + "/3"));
        Assert.True(Active(Cell(10) + "/4"));
        Assert.Equal("3", TextOf(Cell(10) + "/4"));
        Assert.False(Active(Cell(9) + "/5"));

        // Buying cell 10 with stars places player10 in the first free bottom slot and takes 3 of
        // the 20 stars, shown on both views.
        Do("ShopView OnCostStar " + Cell(10));
        Assert.Equal("player10(Clone)", FortIn(Bottom(0)));
        Assert.Equal("17", TextOf("ShopView/PlayerStar"));
        Assert.Equal("17", TextOf(Star));

        Do("ShopView OnShopPrivilegeButtonClick");
        Assert.True(Active("ShopView/PrivilegePage"));
        Assert.False(Active("ShopView/FortPage"));
        Do("ShopView OnDisCountBtnClick");
        Assert.Equal(1, SC_EVTB_Global.disCountLevel);
        Assert.True(Active("ShopView/PrivilegePage/DisCount/0/4"));
        Assert.False(Active("ShopView/PrivilegePage/DisCount/1/3"));
        Assert.True(Active("ShopView/PrivilegePage/DisCount/2/3"));
        Assert.Equal("25", TextOf("ShopView/PrivilegePage/DisCount/1/2"));
        // Discount and then strengthen bring 17 stars to 7; a second strengthen is refused for too
        // few stars and changes nothing.
        Do("ShopView OnStrengthenBtnClick");
        Assert.Equal(1, SC_EVTB_Global.strengethenLevel);
        Assert.Equal("7", TextOf("ShopView/PlayerStar"));
        Do("ShopView OnStrengthenBtnClick");
        Assert.True(Toasted("星星不足"));
        Assert.Equal(1, SC_EVTB_Global.strengethenLevel);
        Assert.Equal(7, SC_EVTB_Global.playerStar);
        // At level 10 both buttons do nothing, even with 300 stars.
        SC_EVTB_Global.disCountLevel = SC_EVTB_Global.strengethenLevel = 10;
        SC_EVTB_Global.playerStar = 300;
        Do("ShopView OnDisCountBtnClick");
        Do("ShopView OnStrengthenBtnClick");
        Assert.Equal(300, SC_EVTB_Global.playerStar);
        Assert.Equal(10, SC_EVTB_Global.disCountLevel);

        Do("ShopView OnShopPayButtonClick");
        Assert.True(Active("ShopView/PayPage"));
        Assert.Equal("tabSelected0", Obj("ShopView/PayButton").GetComponent<Image>().sprite.name);
        Do("ShopView CloseShop");
        Run(0.5f);
        // Closing the shop makes HomeView current again and resumes the game.
        Assert.Same(Obj("HomeView"), Aries_ChangeScene._instance.currentScene);
        Assert.Equal(1f, Time.timeScale);
    }

    // Gift pack: the pay request stays unpaid; the plug-in's paySuccess gives the stars.
    [Fact]
    public void GiftPack_StaysUnpaidUntilPaySuccess()
    {
        OpenLater();
        Do("HomeView OnShopButtonClick");
        Run(0.5f);
        Do("ShopView OnShopPayButtonClick");
        Do("ShopView OnGift2ButtonClick");
        // The pay call is logged with the pack text, price 600 and order 2.
        Assert.True(Logged("UPay(currentActivity, \"立即获得80星\", \"立即获得80星\", 600, 2)"));
        // A second of waiting adds no stars; only the callback pays.
        Run(1f);
        Assert.Equal("3", TextOf("ShopView/PlayerStar"));
        // paySuccess with order:2 adds 80 to the 3 start stars, on both views and in the prefs.
        Do("SDKManager paySuccess order:2");
        Assert.Equal("83", TextOf("ShopView/PlayerStar"));
        Assert.Equal("83", TextOf(Star));
        Assert.Equal(83, PlayerPrefs.GetInt("PlayerStar"));
    }

    // Daily award: claimed once a day; the next day's double claim.
    [Fact]
    public void DailyAward_ClaimOnceADayAndDoubleClaim()
    {
        SC_EVTB_Global.isAds = true;
        // Leaving today's claim open makes the daily pop-up appear and pause the game.
        OpenLater(awardTaken: false);
        Assert.True(Active("HomeView/DayRewardUI"));
        Assert.Equal(0f, Time.timeScale);
        Assert.True(Active("HomeView/DayRewardUI/AwardButton"));
        Assert.True(Active("HomeView/DayRewardUI/DoubleAwardButton"));
        Assert.False(Active("HomeView/DayRewardUI/Tips"));
        Do("DailyAwardFrame OnGetAwardBtnClick");
        // Day one pays 5 stars onto the 3 start stars.
        Assert.Equal(8, SC_EVTB_Global.playerStar);
        Assert.True(Active("HomeView/DayRewardUI/Days/0"));
        Assert.False(Active("HomeView/DayRewardUI/AwardButton"));
        Assert.True(Active("HomeView/DayRewardUI/Tips"));
        Do("HomeView OnCloseDayAwardButtonClick");
        Assert.Equal("8", TextOf(Star));
        Assert.Equal(1f, Time.timeScale);

        // Reopened on the same day, both claim buttons are hidden and only the tip shows.
        Do("HomeView OnDayAwardButtonClick");
        Assert.False(Active("HomeView/DayRewardUI/AwardButton"));
        Assert.False(Active("HomeView/DayRewardUI/DoubleAwardButton"));
        Assert.True(Active("HomeView/DayRewardUI/Tips"));
        Do("HomeView OnCloseDayAwardButtonClick");

        // Backdating the last claim by a day opens the next claim.
        PlayerPrefs.SetString("dayGetAwardTimesDay", DateTime.Now.AddDays(-1).ToString());
        Do("HomeView OnDayAwardButtonClick");
        Assert.True(Active("HomeView/DayRewardUI/DoubleAwardButton"));
        Assert.False(Active("HomeView/DayRewardUI/Days/1"));
        Do("DailyAwardFrame OnGetDoubleAwardBtnClick");
        // The double claim of day two adds 14 stars, 8 → 22, and currentDay becomes 2.
        Assert.Equal(22, SC_EVTB_Global.playerStar);
        Assert.True(Active("HomeView/DayRewardUI/Days/1"));
        Assert.Equal(2, PlayerPrefs.GetInt("currentDay"));

        // After day 7 the claim pays 5 stars, 22 → 27, and currentDay starts again at 1.
        PlayerPrefs.SetInt("currentDay", 7);
        PlayerPrefs.SetString("dayGetAwardTimesDay", DateTime.Now.AddDays(-1).ToString());
        Do("HomeView OnDayAwardButtonClick");
        Do("DailyAwardFrame OnGetAwardBtnClick");
        Assert.Equal(27, SC_EVTB_Global.playerStar);
        Assert.Equal(1, PlayerPrefs.GetInt("currentDay"));
    }

    // Gift, UFO and small gift: taps open their pop-ups, count for ads, the small gift becomes a fort.
    [Fact]
    public void GiftUfoAndSmallGift_TapsOpenPopupsAndGiveFort()
    {
        SC_EVTB_Global.isAds = true;
        OpenLater();
        // 33.5 s of play brings a small gift into the first empty bottom slot.
        Run(33.5f);
        Assert.Equal("SmallGift(Clone)", FortIn(Bottom(0)));
        // A tap is sent as onClick on the object itself; 0.1 s later the small gift has become a
        // level-1 fort.
        Do(Bottom(0) + "/SmallGift(Clone) onClick");
        Run(0.1f);
        Assert.Equal("player1(Clone)", FortIn(Bottom(0)));

        Run(27f);
        // About a minute in, a gift appears in the next free slot, slot 1.
        Assert.Equal("Gift(Clone)", FortIn(Bottom(1)));
        Do(Bottom(1) + "/Gift(Clone) onClick");
        // The gift tap counts one toward AdsNumbers.
        Assert.Equal(1, SC_EVTB_Global.AdsNumbers);
        Assert.True(Active("HomeView/GiftUI"));
        Assert.Equal(0f, Time.timeScale);
        Do("HomeView OnCloseGiftUI");
        Assert.Equal(1f, Time.timeScale);

        SC_EVTB_Global.fortHomeBuyLevel = 5;
        Run(60.5f);
        // With fortHomeBuyLevel 5, the gift left in slot 1 has been replaced by a level-3 fort.
        Assert.Equal("player3(Clone)", FortIn(Bottom(1)));
        Assert.Equal("UFO(Clone)", Obj("HomeView/UFOParent").transform.GetChild(0).name);
        // At AdsNumbers 4 the UFO tap shows an ad of type 3 and resets the count to 0.
        SC_EVTB_Global.AdsNumbers = 4;
        Do("HomeView/UFOParent/UFO(Clone) onClick");
        Assert.True(Active("HomeView/UFOUI"));
        Assert.Equal(0, SC_EVTB_Global.AdsNumbers);
        Assert.True(Logged("ShowType======>>>>>>3"));
        Run(0.1f);
        // 0.1 s later the tapped UFO is gone.
        Assert.Equal(0, Obj("HomeView/UFOParent").transform.childCount);
    }

    // FORT_CHANNEL=OPPO and FORT_ADS=1: the ad buttons show; a video asked for goes to the ad plug-in and its
    // watched callback pays out.
    [Fact]
    public void AdChannelSettings_VideoRewardPaysOut()
    {
        Environment.SetEnvironmentVariable("FORT_CHANNEL", "OPPO");
        Environment.SetEnvironmentVariable("FORT_ADS", "1");
        // The variables only need to be set while the scene starts; clearing them in finally keeps
        // them out of other tests, and the checks below show the settings still apply.
        try
        {
            OpenLater();
        }
        finally
        {
            Environment.SetEnvironmentVariable("FORT_CHANNEL", null);
            Environment.SetEnvironmentVariable("FORT_ADS", null);
        }
        Assert.True(Active("HomeView/MoreUI/AdsButtons/0"));
        Do("HomeView OnVideoAddStarReward");
        // Asking for the video only logs the plug-in call; stars stay at 3 until rewardVideoAdDid
        // 22222 arrives and pays 5.
        Assert.True(Logged("currentActivity.UShowReward(22222)"));
        Assert.Equal("3", TextOf(Star));
        Do("SDKManager rewardVideoAdDid 22222");
        Assert.Equal("8", TextOf(Star));
    }

    // Ad reward callbacks: each videoState reaches its Home_View handler.
    [Fact]
    public void AdRewardCallbacks_ReachTheirHandlers()
    {
        SC_EVTB_Global.currentSaveMoney = 300;
        SC_EVTB_Global.fortMaxLevel = 9;
        SC_EVTB_Global.BottonFort9 = 4;
        // 120 s away opens the offline pop-up that reward 3 then triples.
        OpenLater(offlineSeconds: 120);
        Reward("3");
        // Reward 3 triples the offline money, 2500 → 6500, and closes the pop-up.
        Assert.Equal("$6500", TextOf(Coin));
        Assert.False(Active("HomeView/OfflineRewardUI"));
        Reward("1");
        // Rewards 1, 9 and 4 add 5, 6 and 10 stars: 3 → 8 → 14 → 24.
        Assert.Equal("8", TextOf(Star));
        Reward("9");
        Assert.Equal("14", TextOf(Star));
        Reward("4");
        Assert.Equal(24, SC_EVTB_Global.playerStar);
        Reward("5");
        // Reward 5 moves the piggy bank's 300 into coins: 6500 → 6800.
        Assert.Equal("$6800", TextOf(Coin));
        Assert.Equal(0, SC_EVTB_Global.currentSaveMoney);
        Reward("2");
        Assert.Equal(1, SC_EVTB_Global.speedDouble);
        Reward("7");
        Assert.Equal(1, SC_EVTB_Global.ufoMoney);
        Reward("6");
        // Reward 6 at fortMaxLevel 9 fills slots 0 to 3 with level-3 forts.
        Assert.All(Enumerable.Range(0, 4), i => Assert.Equal("player3(Clone)", FortIn(Bottom(i))));
        // The shop's free-fort button marks cell 9; reward 8 then places player9 in the next free
        // slot, 4.
        Do("ShopView OnVideoFreeFortReward " + Cell(9));
        Reward("8");
        Assert.Equal("player9(Clone)", FortIn(Bottom(4)));
        SC_EVTB_Global.fortMaxLevel = 6;
        // At fortMaxLevel 6, reward 6 gives one level-1 fort instead, in slot 5.
        Reward("6");
        Assert.Equal("player1(Clone)", FortIn(Bottom(5)));
        SC_EVTB_Global.fortMaxLevel = 9;
        // Marks slot 9's level-4 fort; reward 10 raises it to level 7.
        Do("HomeView OnTriggerDestroyFort " + Bottom(9) + "/player4(Clone)");
        Reward("10");
        Run(0.1f);
        Assert.Equal("player7(Clone)", FortIn(Bottom(9)));
        Reward("12");
        Assert.Equal(1, SC_EVTB_Global.autoComposite);
        Run(4f);
        // Auto-composite merges the four level-3 forts pairwise, two level 4s and then one level 5
        // in slot 0.
        Assert.Equal("player5(Clone)", FortIn(Bottom(0)));
        // The stored VideoState reads "0" once the rewards are handled.
        Assert.Equal("0", PlayerPrefs.GetString("VideoState"));
        Assert.True(Toasted("获得奖励"));
    }

    // Auto merge: a fort bought while a merge runs is merged after it, and no fort is lost.
    [Fact]
    public void AutoComposite_BuyDuringMergeLosesNoFort()
    {
        SC_EVTB_Global.fortHomeBuyLevel = 2;
        SC_EVTB_Global.BottonFort0 = 2;
        SC_EVTB_Global.BottonFort1 = 1;
        SC_EVTB_Global.BottonFort2 = 1;
        OpenLater();
        Reward("12");
        Do("HomeView HomeBuyFort HomeView/0");
        Run(3f);
        // Levels 2, 1, 1 and the bought 2 end as one level 3 in slot 0 and one level 2 in slot 3:
        // 1+1 → 2, then 2+2 → 3, with no fort lost.
        Assert.Equal(new[] { "player3(Clone)", null, null, "player2(Clone)" }, Enumerable.Range(0, 4).Select(i => FortIn(Bottom(i))));
    }

    // Back key: once shows the hint (and cools down), twice saves the forts and quits.
    [Fact]
    public void BackKeyTwice_SavesFortsAndQuits()
    {
        SC_EVTB_Global.currentSaveMoney = 500;
        OpenLater();
        // The bought level-1 fort in slot 0 is what the quit saves.
        Do("HomeView HomeBuyFort HomeView/0");
        Do("key Escape");
        Run(0.1f);
        Assert.True(Toasted("再按一次退出"));
        Assert.False(Host.QuitRequested);
        // 2.5 s lets the hint's cooldown pass, so the next Escape counts as a first press again
        // and logs the same line a second time.
        Run(2.5f);
        Do("key Escape");
        Run(0.1f);
        Assert.Equal(2, CountLogged("OTHER第一次点击退出"));
        Assert.False(Host.QuitRequested);
        // A press within the window quits.
        Do("key Escape");
        Run(0.1f);
        Assert.True(Host.QuitRequested);
        Assert.Equal(1, PlayerPrefs.GetInt("BottonFort0"));
        // Quitting also empties the piggy bank's 500.
        Assert.Equal(0, SC_EVTB_Global.currentSaveMoney);
    }

    // Sound switch: off silences the clicks and is saved; on again brings them back.
    [Fact]
    public void SoundSwitch_TurnsClickSoundsOffAndOn()
    {
        OpenLater();
        Do("HomeView OnSettingButtonClick");
        Assert.True(Active("HomeView/SettingUI"));
        // Clicks play as a one-shot audio object, found by that name.
        Assert.NotNull(GameObject.Find("One shot audio"));
        // 1.1 s lets the first click's one-shot object go, so the null check below is not fooled
        // by it.
        Run(1.1f);
        Do("HomeView OnMusicButtonClick");
        Assert.Equal("soundOff", Obj("HomeView/SettingUI/SoundImg").GetComponent<Image>().sprite.name);
        // Off is saved as AudioSwitch 0.
        Assert.Equal(0, PlayerPrefs.GetInt("AudioSwitch"));
        Do("HomeView OnSettingButtonClick");
        Assert.Null(GameObject.Find("One shot audio"));
        Do("HomeView OnMusicButtonClick");
        Assert.Equal("soundOn", Obj("HomeView/SettingUI/SoundImg").GetComponent<Image>().sprite.name);
        Do("HomeView OnSettingButtonClick");
        Assert.NotNull(GameObject.Find("One shot audio"));
    }
}
