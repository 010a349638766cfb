/*
 * The fort rules worth their own case: the price table, segment thresholds, damage and
 * split thresholds, each checked through the scene.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityStandIn;
using Xunit;

public class FortRulesTests : FortTest
{
    const string Upgrade = "HomeView/TopUI/UpgradeButton";

    // Price table: the formula on first read, kept as "level,price." text, raised per buy, parsed back at relaunch.
    [Fact]
    public void FortPriceTable_StoredAsTextAndParsedBack()
    {
        SC_EVTB_Global.fortHomeBuyLevel = 2;
        OpenLater();
        Assert.Equal(new[] { 100, 750, 3000, 60750, 1800750 }, new[] { 1, 2, 3, 10, 50 }.Select(l => SC_EVTB_Global.fortBuyCost[l]));
        Assert.Equal(50, SC_EVTB_Global.fortBuyCost.Count);
        Assert.StartsWith("1,100.2,750.3,3000.4,6750.", PlayerPrefs.GetString("FortBuyCost"));
        Assert.Equal("$750", TextOf("HomeView/0/0"));
        Do("HomeView HomeBuyFort HomeView/0");
        Assert.Equal("player2(Clone)", FortIn(Bottom(0)));
        Assert.Equal("$1750", TextOf(Coin));
        Assert.StartsWith("1,100.2,1150.3,3000.", PlayerPrefs.GetString("FortBuyCost"));
        Assert.EndsWith("50,1800750.", PlayerPrefs.GetString("FortBuyCost"));

        Host.Reset();
        OpenLater();
        Assert.Equal("$1150", TextOf("HomeView/0/0"));
        Do("HomeView OnShopButtonClick");
        Run(0.5f);
        Assert.Equal("$100", TextOf(Cell(1) + "/2"));
        Assert.Equal("$1150", TextOf(Cell(2) + "/2"));
    }

    // Segment thresholds: 500 at level 1, 150(L+48)(L-1)^2 above; kills fill the bar only below it; 50 is the top.
    [Fact]
    public void SegmentUpgrade_ThresholdsByLevel()
    {
        SC_EVTB_Global.currentSegmentNum = 495;
        SC_EVTB_Global.TopFort0 = 1;
        OpenLater();
        Assert.False(Active(Upgrade));
        Assert.Equal(0.99f, Obj("HomeView/TopUI/SegmentSlider").GetComponent<Slider>().value, 4);
        Spawn(5, 5);
        Hit("E0", Bullet(0, 1));
        Assert.Equal(500, SC_EVTB_Global.currentSegmentNum);
        Assert.True(Active(Upgrade));
        Hit("E1", Bullet(0, 1));
        Assert.Equal(500, SC_EVTB_Global.currentSegmentNum);
        Assert.Equal("$2510", TextOf(Coin));
        foreach ((int level, int need) in new[] { (2, 7500), (3, 30600) })
        {
            Do("HomeView OnUpgradeSegmentButtonOnClick");
            Assert.Equal(level, SC_EVTB_Global.playerSegmentLevel);
            SC_EVTB_Global.currentSegmentNum = need - 1;
            Do("HomeView UpgradeSugmentSlider");
            Assert.False(Active(Upgrade));
            SC_EVTB_Global.currentSegmentNum = need;
            Do("HomeView UpgradeSugmentSlider");
            Assert.True(Active(Upgrade));
        }
        SC_EVTB_Global.playerSegmentLevel = 50;
        Do("HomeView OnUpgradeSegmentButtonOnClick");
        Assert.Equal(50, SC_EVTB_Global.playerSegmentLevel);
        Assert.Equal("王者25星", TextOf("HomeView/TopUI/SegmentText"));
        Assert.Equal("segment6", Obj("HomeView/TopUI/SegmentImg").GetComponent<Image>().sprite.name);
    }

    // Damage: 10 for level-1 bullets, 10+20*level above, plus ((s-1)*0.1+0.05) of that with strengthen s, truncated.
    [Fact]
    public void Damage_ByBulletLevelAndStrengthen()
    {
        SC_EVTB_Global.TopFort0 = 1;
        SC_EVTB_Global.TopFort1 = 3;
        OpenLater();
        Spawn(300);
        foreach ((int strengthen, int level, string left) in new[] { (0, 1, "290"), (3, 1, "278"), (1, 1, "268"), (0, 3, "198"), (2, 3, "118"), (10, 1, "99") })
        {
            SC_EVTB_Global.strengethenLevel = strengthen;
            Hit("E0", Bullet(level == 1 ? 0 : 1, level));
            Assert.Equal(left, Num("E0"));
        }
    }

    // Split: a kill splits into two of 80% the starting number from 6 at level 1, from (level-1)*90 above.
    [Fact]
    public void Split_ThresholdsByLevel()
    {
        SC_EVTB_Global.TopFort0 = 9;
        OpenLater();
        Spawn(5, 6, 89, 90, 179, 180);
        Transform all = Obj("HomeView/Enemies").transform;
        foreach ((int level, int enemy, string part) in new[] { (1, 0, null), (1, 1, "5"), (2, 2, null), (2, 3, "72"), (3, 4, null), (3, 5, "144") })
        {
            SC_EVTB_Global.playerSegmentLevel = level;
            int before = Enemies;
            Hit("E" + enemy, Bullet(0, 9));
            Assert.Equal(before + (part == null ? 0 : 2), Enemies);
            if (part != null) Assert.Equal(new[] { part, part }, new[] { before, before + 1 }.Select(i => all.GetChild(i).GetComponentInChildren<Text>().text));
        }
    }
}
