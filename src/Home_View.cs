/*
 * Runs the main merge screen. At start it rebuilds the saved forts as prefab children of the
 * bottom and top slot objects. It also spawns enemy waves on a coroutine that restarts itself,
 * sells forts and merges pairs of forts, and drives the pop-up panels for the offline, daily,
 * speed, gift, UFO and tier rewards. Persistent state lives in static fields of SC_EVTB_Global,
 * which this view reads and writes directly, and a fort's level is recovered only by parsing its
 * GameObject name. Most panels pause the game by setting Time.timeScale to 0, so any tween that
 * must play while paused uses DOTween's timescale-independent update. Rewarded-video buttons only
 * store a reward code in PlayerPrefs and request an ad; the matching ...Handle methods hold the
 * code that grants each reward. On application pause, the slot contents are written back to
 * SC_EVTB_Global and a timestamp is stored for the next offline-reward calculation.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;
using DG.Tweening;
using System;
using strange.extensions.mediation.impl;
using strange.extensions.signal.impl;
using System.Text;
using strange.extensions.injector;
using strange.extensions.context.api;
using strange.extensions.dispatcher.eventdispatcher.impl;
using LitJson;
using UnityEngine.Networking;
using Spine.Unity;
using strange.extensions.dispatcher.eventdispatcher.api;
using Random = UnityEngine.Random;

public class Home_View : View
{
    /// <summary>
    /// Seconds between enemy waves. Start sets it to 2.5 in Random mode and 1.8 in People mode, and
    /// StartEnemy waits this long in scaled time before calling CreateEnemy again.
    /// </summary>
    private float enemyCreateSpeed = 2.5f;
    /// <summary>
    /// Holds only the current wave. CreateEnemy clears it before each wave and RandomEnemy hides
    /// entries from it, while SC_EVTB_Global.enemies keeps every enemy ever added.
    /// </summary>
    private List<GameObject> enemyList = new List<GameObject>();

    private Dictionary<int, string> segmentInfo = new Dictionary<int, string>();
    /// <summary>
    /// Tutorial stage. It starts at 1, and HomeBuyFort moves it to 2 after the first home-button
    /// purchase and to 3 (showing the second hint) after the next one. OnTutorialThree sets it to 4
    /// and OnTutorialEnd sets it to 0.
    /// </summary>
    private int tutorialLevel = 1;
    /// <summary>
    /// Local-space targets that the looping hint pointers tween toward, one per tutorial step.
    /// </summary>
    private Vector3 tutorialLevelVector1 = new Vector3(18, -1099, 0);
    private Vector3 tutorialLevelVector2 = new Vector3(-385, -689, 0);
    private Vector3 tutorialLevelVector3 = new Vector3(26, -484, 0);
    /// <summary>
    /// World positions for the step-three pointer, chosen in OnTutorialThree by which bottom slot
    /// name was reported.
    /// </summary>
    private Vector3 level3Left = new Vector3(160, 471, 0);
    private Vector3 level3Right = new Vector3(362, 471, 0);

    /// <summary>
    /// Countdown in seconds to the next big drop, which alternates between a Gift and a UFO. Update
    /// resets it to 60, and it only counts while SC_EVTB_Global.isAds is true.
    /// </summary>
    private float giftTime = 60;
    /// <summary>
    /// Countdown in seconds to the next small gift drop. Update resets it to 33 whenever it runs
    /// out, whether or not ads are enabled.
    /// </summary>
    private float smallGiftTime = 33;

    /// <summary>
    /// True only until StateGame clears it 0.1 scaled seconds after Start, so an OnApplicationPause
    /// that fires right at startup outside the tutorial saves nothing.
    /// </summary>
    private bool isStartGame = true;

    [Header("AdsInfo")]
    public GameObject[] AdsButton;
    /// <summary>
    /// When the screen is at least twice as tall as it is wide, Start moves these three rows down
    /// by 30 units.
    /// </summary>
    [Header("刘海屏适配")]
    public RectTransform TopUI;
    public RectTransform MiddleUI;
    public RectTransform MoreUI;

    [Header("EnemyInfo")]
    public Transform EnemyParentTrans;
    public Transform[] EnemyInitTrans;
    public Sprite[] enemySkins;
    public Sprite[] enemyBody;
    public Sprite[] enemyHead;

    [Header("FortInfo")]
    public GameObject[] fortObj;
    public GameObject[] TopfortObj;
    public GameObject destroyFortUI;
    /// <summary>
    /// The fort chosen for the remove-or-replace panel. OnTriggerDestroyFort sets it, and the
    /// confirm and video-replace handlers destroy it.
    /// </summary>
    private GameObject currentDestroyFort;

    public Text currentHomeBuyCost;
    public Image currentHomeBuyFortImg;
    public Sprite[] fortImg;

    [Header("SugmentInfo")]
    public Slider segmentSlider;
    public Text segmentText;
    public Sprite[] segmentImgs;
    public Image segmentImg;
    public GameObject upgradeButton;
    public Text playerCoinText;
    public Text playerStarText;
    public GameObject UpgradeSegmentUI;

    /// <summary>
    /// Filled by the Strange IoC context. This view uses it to raise OpenShopPanel and UpdateCoins
    /// events.
    /// </summary>
    [Inject(ContextKeys.CONTEXT_DISPATCHER)]
    public IEventDispatcher dispatcher { get; set; }

    [Header("SaveMoneyInfo")]
    public GameObject saveMonyeUI;
    public Text saveMonyeText;

    [Header("TutorialInfo")]
    public GameObject tutorialUI;
    public GameObject tutorialLevel1;
    public GameObject tutorialLevel2;
    public GameObject tutorialLevel3;

    [Header("OfflineRewardInfo")]
    public GameObject offlineRewardUI;
    public Text offlineMoneyText;

    /// <summary>
    /// Coins offered by the offline-reward panel. InitOfflineRewardUI sets it, the claim methods
    /// multiply it by 2 or 3, and closing without a claim sets it back to 0.
    /// </summary>
    private int offlineReward = 0;

    [Inject]
    public AudioManager audioManager { get; set; }
    [Inject]
    public SDKManager sdkManager { get; set; }

    [Header("MoreInfo")]
    public GameObject moreUI;

    [Header("SettingInfo")]
    public GameObject settingUI;
    public Image soundImg;
    public Sprite soundOn;
    public Sprite soundOFF;

    [Header("DAayRewardInfo")]
    public GameObject dayRewardUI;

    [Header("AddStarInfo")]
    public GameObject addStarUI;

    [Header("SpeedDoubleInfo")]
    public GameObject speedDoubleUI;
    public Text durationTimeText;
    /// <summary>
    /// Remaining seconds of double speed. Update counts it down, writes it to durationTimeText, and
    /// clears SC_EVTB_Global.speedDouble when it reaches zero.
    /// </summary>
    private float durationTime;

    [Header("AutoCompositeInfo")]
    public GameObject autoCompositeUI;
    /// <summary>
    /// Remaining seconds of automatic merging. When Update runs it down to zero,
    /// SC_EVTB_Global.autoComposite goes back to 0.
    /// </summary>
    private float autoCompositeTime;
    /// <summary>
    /// Lets only one merge animation run at a time. CompositeMove sets it and AutoCompoositeNext
    /// clears it 0.2 seconds after the merge completes.
    /// </summary>
    private bool isStartComposite = false;

    [Header("GiftInfo")]
    public GameObject giftUI;
    public GameObject UFOUI;
    public GameObject UFOParentTrans;
    /// <summary>
    /// Counts big drops that actually landed. An even value drops a Gift into a slot and an odd
    /// value spawns a UFO, so the two always alternate.
    /// </summary>
    private int giftKind = 0;
    /// <summary>
    /// Remaining seconds of the UFO money bonus. Update clears SC_EVTB_Global.ufoMoney when this
    /// reaches zero.
    /// </summary>
    private float ufoMoneyTime;

    [Header("NewFortInfo")]
    public GameObject newFortUI;
    public GameObject leftFortBg;
    public GameObject rightFortBg;
    public GameObject endFortBg;
    public Image speedFg;
    public Image attackFg;
    /// <summary>
    /// Order matters here. The ad buttons and notch offset come first, then the first-run tutorial
    /// or the offline panel (both pause time), and then the forts are rebuilt from saved levels
    /// before the purchase, tier and currency labels are refreshed.
    /// </summary>
    protected override void Start()
    {
        InitAds();

        Debug.Log(Screen.height * 1f / (Screen.width * 1f));
        // The aspect ratio is height over width as a float. For example, 2340x1080 gives 2.17,
        // which is at least 2, so the three rows shift down 30; 1920x1080 gives 1.78 and leaves
        // them in place.
        if ((Screen.height * 1f / (Screen.width * 1f)) >= 2)
        {
            TopUI.anchoredPosition = new Vector2(TopUI.anchoredPosition.x, TopUI.anchoredPosition.y - 30);
            MiddleUI.anchoredPosition = new Vector2(MiddleUI.anchoredPosition.x, MiddleUI.anchoredPosition.y - 30);
            MoreUI.anchoredPosition = new Vector2(MoreUI.anchoredPosition.x, MoreUI.anchoredPosition.y - 30);
        }

        // A firstGame value of 0 marks the very first run. The flag is set to 1 at once so this
        // branch runs a single time, the tutorial starts, and a level-1 fort is placed in bottom
        // slot 0.
        if (SC_EVTB_Global.firstGame == 0)
        {
            SC_EVTB_Global.firstGame = 1;
            InitTutorial();
            GameObject p = Instantiate(Resources.Load("Perfabs/player1")) as GameObject;
            p.transform.SetParent(fortObj[0].transform, false);
        }
        else
        {
            // Returning players get the offline-reward panel instead, which then leads into the
            // daily-award check.
            InitOfflineRewardUI();
        }
        InitFort();
        UpdateHomeBuyFort();

        UpdateCurrentSegment();
        UpgradeSugmentSlider();

        playerCoinText.text = "$" + SC_EVTB_Global.playerCoin;
        playerStarText.text = SC_EVTB_Global.playerStar.ToString();

        if (SC_EVTB_Global.audioSwitch == 1)
        {
            soundImg.sprite = soundOn;
        }
        else
        {
            soundImg.sprite = soundOFF;
        }

        // Any enemy mode other than these two keeps the field's initial 2.5 seconds.
        if(SC_EVTB_Global.enemyState == SC_EVTB_Global.ENEMYSTATE.Random)
        {
            enemyCreateSpeed = 2.5f;
        }else if(SC_EVTB_Global.enemyState == SC_EVTB_Global.ENEMYSTATE.People)
        {
            enemyCreateSpeed = 1.8f;
        }

        // The countdowns that clear these bonus flags are fields of this view and start at zero. A
        // flag left at 1 from an earlier screen would therefore never be turned off by Update.
        SC_EVTB_Global.speedDouble = 0;
        SC_EVTB_Global.ufoMoney = 0;
        SC_EVTB_Global.autoComposite = 0;

        // The purchase and ad-trigger counters start again from zero on every visit to this
        // screen.
        SC_EVTB_Global.FortBuyNumbers = 0;
        SC_EVTB_Global.AdsNumbers = 0;
            StartCoroutine(StateGame());
    }

    /// <summary>
    /// WaitForSeconds uses scaled time. If Start paused the game for the tutorial or the offline
    /// panel, this wait does not finish until time resumes, so isStartGame stays true longer.
    /// </summary>
    IEnumerator StateGame()
    {
        yield return new WaitForSeconds(0.1f);
        isStartGame = false;
    }
    /// <summary>
    /// 初始化广告
    /// </summary>
    public void InitAds()
    {
        // Every ad button is shown or hidden together, following the global isAds switch.
        if (SC_EVTB_Global.isAds)
        {
            for (int i = 0; i < AdsButton.Length; i++)
            {
                AdsButton[i].SetActive(true);
            }
        }
        else
        {
            for (int i = 0; i < AdsButton.Length; i++)
            {
                AdsButton[i].SetActive(false);
            }
        }
    }

    /// <summary>
    /// 教程ui
    /// </summary>
    public void InitTutorial()
    {
        // Pauses gameplay for the tutorial. The pointer tween below uses SetUpdate(Normal, true),
        // so it still animates while timeScale is 0.
        Time.timeScale = 0;
        SC_EVTB_Global.isTutorial = true;
        tutorialUI.SetActive(true);
        tutorialLevel = 1;
        tutorialLevel1.SetActive(true);
        tutorialLevel2.SetActive(false);
        tutorialLevel3.SetActive(false);

        // SetLoops(-1) repeats the one-second slide of the pointer toward tutorialLevelVector1
        // endlessly, restarting from its start each time.
        tutorialLevel1.transform.GetChild(0).DOLocalMove(tutorialLevelVector1, 1).SetLoops(-1).SetEase(Ease.Linear).SetUpdate(UpdateType.Normal, true);
    }

    /// <summary>
    /// Switches to the third hint. dataName is a bottom slot's name, and only "BottomFort (0)" and
    /// "BottomFort (1)" move the pointer; any other name leaves it where it was.
    /// </summary>
    public void OnTutorialThree(string dataName)
    {
        tutorialLevel = 4;
        tutorialLevel1.SetActive(false);
        tutorialLevel2.SetActive(false);
        tutorialLevel3.SetActive(true);

        if (dataName == "BottomFort (0)")
        {
            // This sets the world position, while the tween below animates the local position
            // toward tutorialLevelVector3.
            tutorialLevel3.transform.GetChild(0).transform.position = level3Left;
        }
        else if (dataName == "BottomFort (1)")
        {
            tutorialLevel3.transform.GetChild(0).transform.position = level3Right;
        }

        tutorialLevel3.transform.GetChild(0).DOLocalMove(tutorialLevelVector3, 1).SetLoops(-1).SetEase(Ease.Linear).SetUpdate(UpdateType.Normal, true);
    }

    /// <summary>
    /// 教程结束
    /// </summary>
    public void OnTutorialEnd()
    {
        // Clears the tutorial flag, hides every hint and resumes time. OnCloseNewFortUI relies on
        // this flag to decide whether it may unpause.
        SC_EVTB_Global.isTutorial = false;
        tutorialLevel = 0;
        tutorialLevel1.SetActive(false);
        tutorialLevel2.SetActive(false);
        tutorialLevel3.SetActive(false);
        tutorialUI.SetActive(false);
        Time.timeScale = 1;
    }

    /// <summary>
    /// 初始化离线收益
    /// </summary>
    public void InitOfflineRewardUI()
    {
        // The reward is whole minutes away times 1000. The stored value is the Unix-style
        // timestamp saved on the last pause or quit. For example, 150 seconds away gives 150 / 60
        // = 2 minutes, so 2000 coins.
        Time.timeScale = 0;
        offlineRewardUI.SetActive(true);
        double timeInt = ConvertDateTimeInt(DateTime.Now);
        int offlineSeconds = (int)timeInt - SC_EVTB_Global.offlineReward;
        offlineReward = (offlineSeconds / 60) * 1000;
        // Anything under one minute, or a negative gap, gives 0. The panel is then skipped, and
        // the daily-award panel either opens (keeping time paused) or time resumes.
        if (offlineReward > 0)
        {
            offlineMoneyText.text = "$" + offlineReward;
        }
        else
        {
            offlineRewardUI.SetActive(false);

            // The last daily claim is read from PlayerPrefs as a date string, with
            // DateTime.MinValue's text as the default when nothing was saved.
            DateTime lastGetTime = DateTime.Parse(PlayerPrefs.GetString("dayGetAwardTimesDay", DateTime.MinValue.ToString()));
            if (!DailyAwardFrame.GetInstance().IsOneDay(lastGetTime, DateTime.Now))
            {
                OnDayAwardButtonClick();
            }
            else
            {
                Time.timeScale = 1;
            }
        }
    }

    /// <summary>
    /// 关闭离线ui
    /// </summary>
    public void OnCloseOfflineRewardUIButtonClick()
    {
        // Closing forfeits the offline coins. Like every other exit from the offline panel, it
        // must either open the daily panel, which keeps time paused, or set timeScale back to 1.
        offlineReward = 0;
        offlineRewardUI.SetActive(false);
        DateTime lastGetTime = DateTime.Parse(PlayerPrefs.GetString("dayGetAwardTimesDay", DateTime.MinValue.ToString()));
        if (!DailyAwardFrame.GetInstance().IsOneDay(lastGetTime, DateTime.Now))
        {
            OnDayAwardButtonClick();
        }
        else
        {
            Time.timeScale = 1;
        }
    }


    /// <summary>
    /// 离线3倍
    /// </summary>
    public void OnTripleOfflineAwardBtnClick()
    {
        // Triple claim costs 5 stars. For example, an offer of 3000 adds 9000 coins. With fewer
        // than 5 stars only a toast appears, and the panel stays open with time paused.
        audioManager.Play("ButtonClick");
        if (SC_EVTB_Global.playerStar >= 5)
        {
            SC_EVTB_Global.playerStar -= 5;
            playerStarText.text = SC_EVTB_Global.playerStar.ToString();

            int newOfflineReward = offlineReward * 3;

            SC_EVTB_Global.playerCoin += newOfflineReward;
            playerCoinText.text = "$" + SC_EVTB_Global.playerCoin;

            offlineRewardUI.SetActive(false);
            DateTime lastGetTime = DateTime.Parse(PlayerPrefs.GetString("dayGetAwardTimesDay", DateTime.MinValue.ToString()));
            if (!DailyAwardFrame.GetInstance().IsOneDay(lastGetTime, DateTime.Now))
            {
                OnDayAwardButtonClick();
            }
            else
            {
                Time.timeScale = 1;
            }
        }
        else
        {
            sdkManager.ShowToast("星星不足");
        }
    }
    /// <summary>
    /// 更新当前的段位信息
    /// </summary>
    public void UpdateCurrentSegment()
    {
        // The tier number is cast to EVTB_PlayerSegmentEnum, and the member's name becomes the
        // label. The sprite is then picked by which of seven tier words the name contains, indexes
        // 0 to 6. A number with no enum member leaves the label and sprite unchanged, and an
        // unmatched name logs an error and uses sprite 0.
        int currentSegment = SC_EVTB_Global.playerSegmentLevel;
        if (Enum.IsDefined(typeof(EVTB_PlayerSegmentEnum), currentSegment))
        {
            segmentText.text = ((EVTB_PlayerSegmentEnum)(Enum.ToObject(typeof(EVTB_PlayerSegmentEnum), currentSegment))).ToString();

            if (segmentText.text.Contains("青铜"))
            {
                segmentImg.sprite = segmentImgs[0];
            }
            else if (segmentText.text.Contains("白银"))
            {
                segmentImg.sprite = segmentImgs[1];
            }
            else if (segmentText.text.Contains("黄金"))
            {
                segmentImg.sprite = segmentImgs[2];
            }
            else if (segmentText.text.Contains("白金"))
            {
                segmentImg.sprite = segmentImgs[3];
            }
            else if (segmentText.text.Contains("钻石"))
            {
                segmentImg.sprite = segmentImgs[4];
            }
            else if (segmentText.text.Contains("星耀"))
            {
                segmentImg.sprite = segmentImgs[5];
            }
            else if (segmentText.text.Contains("王者"))
            {
                segmentImg.sprite = segmentImgs[6];
            }
            else
            {
                Debug.LogError("段位出现问题");
                segmentImg.sprite = segmentImgs[0];
            }
        }

    }
    /// <summary>
    /// 更新主界面的购买信息
    /// </summary>
    public void UpdateHomeBuyFort()
    {
        // fortBuyCost is keyed by the home-buy level, while fortImg is zero-based, so level 1 uses
        // sprite 0. The level must be at least 1 and present in the dictionary for these lookups
        // to succeed.
        currentHomeBuyCost.text = "$" + SC_EVTB_Global.fortBuyCost[SC_EVTB_Global.fortHomeBuyLevel];
        currentHomeBuyFortImg.sprite = fortImg[SC_EVTB_Global.fortHomeBuyLevel - 1];
    }

    /// <summary>
    /// Each saved level N loads the Resources prefab "Perfabs/player" + N into its matching slot,
    /// and 0 marks an empty slot. SetParent(…, false) keeps the prefab's local layout inside the
    /// slot. There are ten bottom values and five top values, so fortObj needs ten entries and
    /// TopfortObj five.
    /// </summary>
    public void InitFort()
    {

        //底部炮台
        if (SC_EVTB_Global.BottonFort0 != 0)
        {
            GameObject p = Instantiate(Resources.Load("Perfabs/player" + SC_EVTB_Global.BottonFort0)) as GameObject;
            p.transform.SetParent(fortObj[0].transform, false);
        }
        if (SC_EVTB_Global.BottonFort1 != 0)
        {
            GameObject p = Instantiate(Resources.Load("Perfabs/player" + SC_EVTB_Global.BottonFort1)) as GameObject;
            p.transform.SetParent(fortObj[1].transform, false);
        }
        if (SC_EVTB_Global.BottonFort2 != 0)
        {
            GameObject p = Instantiate(Resources.Load("Perfabs/player" + SC_EVTB_Global.BottonFort2)) as GameObject;
            p.transform.SetParent(fortObj[2].transform, false);
        }
        if (SC_EVTB_Global.BottonFort3 != 0)
        {
            GameObject p = Instantiate(Resources.Load("Perfabs/player" + SC_EVTB_Global.BottonFort3)) as GameObject;
            p.transform.SetParent(fortObj[3].transform, false);
        }
        if (SC_EVTB_Global.BottonFort4 != 0)
        {
            GameObject p = Instantiate(Resources.Load("Perfabs/player" + SC_EVTB_Global.BottonFort4)) as GameObject;
            p.transform.SetParent(fortObj[4].transform, false);
        }
        if (SC_EVTB_Global.BottonFort5 != 0)
        {
            GameObject p = Instantiate(Resources.Load("Perfabs/player" + SC_EVTB_Global.BottonFort5)) as GameObject;
            p.transform.SetParent(fortObj[5].transform, false);
        }
        if (SC_EVTB_Global.BottonFort6 != 0)
        {
            GameObject p = Instantiate(Resources.Load("Perfabs/player" + SC_EVTB_Global.BottonFort6)) as GameObject;
            p.transform.SetParent(fortObj[6].transform, false);
        }
        if (SC_EVTB_Global.BottonFort7 != 0)
        {
            GameObject p = Instantiate(Resources.Load("Perfabs/player" + SC_EVTB_Global.BottonFort7)) as GameObject;
            p.transform.SetParent(fortObj[7].transform, false);
        }
        if (SC_EVTB_Global.BottonFort8 != 0)
        {
            GameObject p = Instantiate(Resources.Load("Perfabs/player" + SC_EVTB_Global.BottonFort8)) as GameObject;
            p.transform.SetParent(fortObj[8].transform, false);
        }
        if (SC_EVTB_Global.BottonFort9 != 0)
        {
            GameObject p = Instantiate(Resources.Load("Perfabs/player" + SC_EVTB_Global.BottonFort9)) as GameObject;
            p.transform.SetParent(fortObj[9].transform, false);
        }

        //顶部炮台
        if (SC_EVTB_Global.TopFort0 != 0)
        {
            GameObject p = Instantiate(Resources.Load("Perfabs/player" + SC_EVTB_Global.TopFort0)) as GameObject;
            p.transform.SetParent(TopfortObj[0].transform, false);
        }
        if (SC_EVTB_Global.TopFort1 != 0)
        {
            GameObject p = Instantiate(Resources.Load("Perfabs/player" + SC_EVTB_Global.TopFort1)) as GameObject;
            p.transform.SetParent(TopfortObj[1].transform, false);
        }
        if (SC_EVTB_Global.TopFort2 != 0)
        {
            GameObject p = Instantiate(Resources.Load("Perfabs/player" + SC_EVTB_Global.TopFort2)) as GameObject;
            p.transform.SetParent(TopfortObj[2].transform, false);
        }
        if (SC_EVTB_Global.TopFort3 != 0)
        {
            GameObject p = Instantiate(Resources.Load("Perfabs/player" + SC_EVTB_Global.TopFort3)) as GameObject;
            p.transform.SetParent(TopfortObj[3].transform, false);
        }
        if (SC_EVTB_Global.TopFort4 != 0)
        {
            GameObject p = Instantiate(Resources.Load("Perfabs/player" + SC_EVTB_Global.TopFort4)) as GameObject;
            p.transform.SetParent(TopfortObj[4].transform, false);
        }

    }

    /// <summary>
    /// Shows the remove panel. First it applies the shared ad rule used by several buttons: each
    /// counted action adds one to AdsNumbers, and on reaching 5 the counter returns to 0 and,
    /// unless the channel is "OTHER", an ad and a banner are requested.
    /// </summary>
    public void OnTriggerDestroyFort(GameObject fortInfo)
    {
        SC_EVTB_Global.AdsNumbers += 1;
        if (SC_EVTB_Global.AdsNumbers == 5)
        {
            SC_EVTB_Global.AdsNumbers = 0;
            if (sdkManager.channel != "OTHER")
            {
                sdkManager.AdShowRequest_Unity(3, 10000);
                sdkManager.ShowBanner();
            }
        }

        OpenUI(destroyFortUI);
        currentDestroyFort = fortInfo;
        // The fort is remembered before time stops. Confirm, cancel and the video replace path all
        // read currentDestroyFort.
        Time.timeScale = 0;
    }

    public void OnSureDestroyFortButtonOnClick()
    {
        // Time resumes before anything else, so the slider update and the Destroy happen with the
        // game running.
        Time.timeScale = 1;

        if (SC_EVTB_Global.audioSwitch == 1)
        {
            audioManager.Play("ButtonClick");
        }

        // Fort level comes from the instance name. A clone named "player12(Clone)" splits at '('
        // into "player12", and the text after "player" is "12".
        int currentFortLv = 0;
        if (currentDestroyFort.name.Contains("player"))
        {
            string[] nameParts = currentDestroyFort.name.Split('(');
            currentFortLv = int.Parse(nameParts[0].Substring("player".Length, nameParts[0].Length - "player".Length));
        }
        else
        {
            // A name without "player" counts as level 4.
            currentFortLv = 4;
        }
        Debug.Log(currentFortLv * 500 * (currentFortLv - 1));
        // Removing a fort of level L earns L*500*(L-1) tier points. Level 1 earns 0, level 4 earns
        // 6000, and level 10 earns 45000. The slider then refreshes at once.
        SC_EVTB_Global.currentSegmentNum += currentFortLv * 500 * (currentFortLv - 1);
        UpgradeSugmentSlider();

        // Unity's Destroy takes effect at the end of the frame, so the fort object still exists
        // until this frame finishes.
        Destroy(currentDestroyFort);
        CloseUI(destroyFortUI);
    }

    public void OnCannelDestroyFortButtonOnClick()
    {
        // Cancelling keeps the fort. The speed message is sent to the top slots again.
        Time.timeScale = 1;

        if (SC_EVTB_Global.audioSwitch == 1)
        {
            audioManager.Play("ButtonClick");
        }

        StartFortSpeed();
        CloseUI(destroyFortUI);
    }

    /// <summary>
    /// 创建敌人
    /// </summary>
    public void CreateEnemy()
    {
        // Builds one wave and schedules the next through StartEnemy, so waves repeat until the
        // coroutines stop. Unity stops coroutines when this object is disabled or destroyed.
        enemyList.Clear();
        int enemyCount;
        if(SC_EVTB_Global.enemyState == SC_EVTB_Global.ENEMYSTATE.Random)
        {
            // In Random mode, Random.Range with int bounds excludes the maximum, so a wave has 1
            // to 4 enemies at random spawn points, and several may share a point. People mode puts
            // one enemy on each spawn point in order.
            enemyCount = Random.Range(1, 5);
        }
        else
        {
            enemyCount = EnemyInitTrans.Length;
        }

        for (int i = 0; i < enemyCount; i++)
        {
            GameObject enemy = Instantiate(Resources.Load("Perfabs/EnemyNew")) as GameObject;
            enemy.transform.SetParent(EnemyParentTrans);
            if (SC_EVTB_Global.enemyState == SC_EVTB_Global.ENEMYSTATE.Random)
            {
                int index = Random.Range(0, EnemyInitTrans.Length);
                enemy.transform.localPosition = EnemyInitTrans[index].localPosition;
            }
            else
            {
                enemy.transform.localPosition = EnemyInitTrans[i].localPosition;
            }

            // Enemy value depends on the player's tier. Tier 1 gives 1 to 10, and tier N above 1
            // gives values from 15(N-1) up to 150(N-1)-1, so tier 3 gives 30 to 299. A tier of 0
            // or below keeps 0. The value is shown in the enemy's first Text child.
            int randomValue = 0;
            if (SC_EVTB_Global.playerSegmentLevel == 1)
            {
                randomValue = Random.Range(1, 11);
            }
            else if (SC_EVTB_Global.playerSegmentLevel>1)
            {
                randomValue = Random.Range(15 * (SC_EVTB_Global.playerSegmentLevel - 1), 150 * (SC_EVTB_Global.playerSegmentLevel - 1));
            }
            enemy.transform.GetComponentInChildren<Text>().text = randomValue.ToString();

            enemyList.Add(enemy);

            // One random index picks matching entries from the skin, body and head arrays, so
            // enemyBody and enemyHead need at least as many entries as enemySkins. Children 0, 1
            // and 2 of the prefab are the body, second body and head images.
            int skinIndex = Random.Range(0, enemySkins.Length);
            enemy.transform.GetComponent<Image>().sprite = enemySkins[skinIndex];
            enemy.transform.GetChild(0).GetComponent<Image>().sprite = enemyBody[skinIndex];
            enemy.transform.GetChild(2).GetComponent<Image>().sprite = enemyHead[skinIndex];

            // Skin indexes 0 to 10 also enable child 1 with the body sprite. Higher indexes leave
            // child 1's Image as the prefab has it.
            if(skinIndex <= 10)
            {
                enemy.transform.GetChild(1).GetComponent<Image>().enabled = true;
                enemy.transform.GetChild(1).GetComponent<Image>().sprite = enemyBody[skinIndex];
            }
           

            // Every spawned enemy is also added to the global list, which this method never
            // clears.
            SC_EVTB_Global.enemies.Add(enemy);

            if(SC_EVTB_Global.enemyState == SC_EVTB_Global.ENEMYSTATE.People)
            {
                // In People mode each enemy walks straight down to local y -600 over 16 seconds of
                // scaled time.
                enemy.transform.DOLocalMoveY(-600, 16f).SetEase(Ease.Linear);
            }

        }

        // In People mode a random subset of the wave is hidden after spawning, which leaves gaps
        // in the row.
        if(SC_EVTB_Global.enemyState == SC_EVTB_Global.ENEMYSTATE.People)
        {
            RandomEnemy(enemyList);
        }
        

        StartCoroutine(StartEnemy());
    }

    /// <summary>
    /// The wait uses scaled time, so no new waves arrive while a panel has timeScale at 0.
    /// </summary>
    IEnumerator StartEnemy()
    {
        yield return new WaitForSeconds(enemyCreateSpeed);
        CreateEnemy();
    }

    public void RandomEnemy(List<GameObject> enemyList)
    {
        // randomKind 0 to 3 is the number of enemies to hide, and each index falls in 0 to 7. The
        // while loops redraw until the indexes are distinct, so the list needs at least eight
        // entries, which People mode gives when there are at least eight spawn points.
        int randomKind = Random.Range(0, 4);
        int randomIndex = Random.Range(0, 8);

        switch (randomKind)
        {
            case 0:
                break;
            case 1:
                // Hidden enemies are only deactivated. They stay in enemyList and
                // SC_EVTB_Global.enemies.
                enemyList[randomIndex].SetActive(false);
                break;
            case 2:
                int randomIndex2 = Random.Range(0, 8);
                while(randomIndex2 == randomIndex)
                {
                    randomIndex2 = Random.Range(0, 8);
                }
            
                enemyList[randomIndex].SetActive(false);
                enemyList[randomIndex2].SetActive(false);
                break;
            case 3:
                int r2 = Random.Range(0, 8);
                while (r2 == randomIndex)
                {
                    r2 = Random.Range(0, 8);
                }

                int r3 = Random.Range(0, 8);
                while (r3 == randomIndex || r3 == r2)
                {
                    r3 = Random.Range(0, 8);
                }

                enemyList[randomIndex].SetActive(false);
                enemyList[r2].SetActive(false);
                enemyList[r3].SetActive(false);
                break;
            default:
                break;
        }
    }
    /// <summary>
    /// 更新段位扩展UI信息
    /// </summary>
    public void UpgradeSugmentSlider()
    {
        // A ratio of at least 1 means the tier points cover the upgrade cost. For example, 6000
        // points against 5000 needed shows the upgrade button pulsing between its scale and 1.3 in
        // an endless yoyo loop.
        if (SC_EVTB_Global.currentSegmentNum / SC_EVTB_Global.currentSegmentUpgradeNum >= 1)
        {
            upgradeButton.SetActive(true);
            upgradeButton.transform.DOScale(1.3f, 0.5f).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.Linear);
            playerCoinText.text = "$" + SC_EVTB_Global.playerCoin;
        }
        else
        {
            // Below the threshold the slider shows the fraction directly. For example, 2500 of
            // 10000 sets it to 0.25. The full branch does not touch the slider.
            double segmentPercent = (SC_EVTB_Global.currentSegmentNum * 1.0) / SC_EVTB_Global.currentSegmentUpgradeNum;
            segmentSlider.value = (float)segmentPercent;
            playerCoinText.text = "$" + SC_EVTB_Global.playerCoin;
        }
    }

    public void UpgradePlayerCoin()
    {
        // Re-reads both currencies from the globals into the labels, for use after other code
        // changes them.
        playerCoinText.text = "$" + SC_EVTB_Global.playerCoin;
        playerStarText.text = SC_EVTB_Global.playerStar.ToString();
    }

    /// <summary>
    /// 扩展段位ui
    /// </summary>
    public void OnUpgradeButtonOnClick()
    {
        // Pauses time and scales up the tier-upgrade panel. One of the two handlers below resumes
        // time.
        Time.timeScale = 0;
        OpenUI(UpgradeSegmentUI);
    }

    /// <summary>
    /// 提升段位
    /// </summary>
    public void OnUpgradeSegmentButtonOnClick()
    {
        // Promotion resets the tier points and slider to zero and raises the tier by one, up to
        // 50. It then refreshes the tier label and sprite, hides the pulsing button, and counts
        // toward the every-fifth-action ad.
        Time.timeScale = 1;
        segmentSlider.value = 0;
        SC_EVTB_Global.currentSegmentNum = 0;
        if (SC_EVTB_Global.playerSegmentLevel < 50)
        {
            SC_EVTB_Global.playerSegmentLevel++;
        }
        UpdateCurrentSegment();
        upgradeButton.SetActive(false);
        CloseUI(UpgradeSegmentUI);

        SC_EVTB_Global.AdsNumbers += 1;
        if (SC_EVTB_Global.AdsNumbers == 5)
        {
            SC_EVTB_Global.AdsNumbers = 0;
            if (sdkManager.channel != "OTHER")
            {
                sdkManager.AdShowRequest_Unity(3, 10000);
                sdkManager.ShowBanner();
            }

        }
    }
    /// <summary>
    /// Debounce for the shop button, cleared 0.5 scaled seconds after a tap by ResetClick.
    /// </summary>
    bool isClick = false;
    /// <summary>
    /// 进入商店
    /// </summary>
    public void OnShopButtonClick()
    {
        // Only the first tap within the debounce window plays the sound and raises OpenShopPanel.
        // The ad counter below still counts every tap, including those ignored by the debounce.
        if (!isClick)
        {
            if (SC_EVTB_Global.audioSwitch == 1)
            {
                audioManager.Play("ButtonClick");
            }
            dispatcher.Dispatch(IOCMediator_ETVB_EVENT.OpenShopPanel);
            isClick = true;
            StartCoroutine(ResetClick());
        }
        SC_EVTB_Global.AdsNumbers += 1;
        if (SC_EVTB_Global.AdsNumbers == 5)
        {
            SC_EVTB_Global.AdsNumbers = 0;
            if (sdkManager.channel != "OTHER")
            {
                sdkManager.AdShowRequest_Unity(3, 10000);
                sdkManager.ShowBanner();
            }

        }

    }

    IEnumerator ResetClick()
    {
        yield return new WaitForSeconds(0.5f);
        isClick = false;
    }

    /// <summary>
    /// Hands this view's GameObject to the scene changer singleton after the click sound.
    /// </summary>
    public void OpenHome()
    {
        if (SC_EVTB_Global.audioSwitch == 1)
        {
            audioManager.Play("ButtonClick");
        }
        Aries_ChangeScene._instance.ChangeSceneToHome(gameObject);
    }


    /// <summary>
    /// 直接从主界面购买炮台
    /// </summary>
    public void HomeBuyFort(GameObject cell)
    {
        // Scans the bottom slots in order and fills the first empty one, then returns whether or
        // not the purchase succeeded. The loop only finishes when every slot is taken, which leads
        // to OnSaveFort below.
        for (int i = 0; i < fortObj.Length; i++)
        {
            // On the last slot, an occupied slot means every earlier slot was occupied too,
            // because an empty one would already have returned. The toast therefore appears only
            // when the board is full.
            if (i == fortObj.Length - 1 && fortObj[i].transform.childCount >= 1)
            {
                sdkManager.ShowToast("没有空余位置哦");
            }

            if (fortObj[i].transform.childCount < 1)
            {
                int fortLevel = 0;

                // A cell named "0" is the home-screen buy button, which sells the current home-buy
                // level. Any other cell name is parsed as the fort level it sells.
                if (cell.name == "0")
                {
                    fortLevel = SC_EVTB_Global.fortHomeBuyLevel;
                }
                else
                {
                    fortLevel = int.Parse(cell.name);
                }
                // Levels above 50 are clamped, so prefab names never go past player50.
                if (fortLevel >= 50)
                {
                    fortLevel = 50;
                }
                if (cell.name == "0")
                {
                    // Tutorial progress moves forward on a home-button tap before the
                    // affordability check, so even a failed purchase advances the step.
                    if (SC_EVTB_Global.isTutorial)
                    {
                        if (tutorialLevel == 1)
                        {
                            tutorialLevel = 2;
                        }
                        else if (tutorialLevel == 2)
                        {
                            tutorialLevel = 3;
                            tutorialLevel1.SetActive(false);
                            tutorialLevel2.SetActive(true);
                            tutorialLevel3.SetActive(false);

                            tutorialLevel2.transform.GetChild(0).DOLocalMove(tutorialLevelVector2, 1).SetLoops(-1).SetEase(Ease.Linear).SetUpdate(UpdateType.Normal, true);
                        }
                    }
                    // The price is read back from the button label by dropping the leading '$'.
                    // With a discount level of 2, the reduction is 2 * 0.05 * 1200 = 120, so
                    // "$1200" costs 1080.
                    string costText = cell.transform.GetChild(0).GetComponent<Text>().text;
                    int cost = int.Parse(costText.Substring(1, costText.Length - 1));
                    int initCost = cost;
                    float costReduce = SC_EVTB_Global.disCountLevel * 0.05f * initCost;
                    cost = cost - (int)costReduce;

                    if (cost <= SC_EVTB_Global.playerCoin)
                    {
                        if (SC_EVTB_Global.audioSwitch == 1)
                        {
                            audioManager.Play("ButtonClick");
                        }
                        SC_EVTB_Global.playerCoin -= cost;
                        playerCoinText.text = "$" + SC_EVTB_Global.playerCoin;
                        // The next price for this level is 100*L*L plus the undiscounted price.
                        // For example, L = 3 and 1200 gives 2100. The updated dictionary is then
                        // assigned back through the global setter.
                        int boughtLevel = SC_EVTB_Global.fortHomeBuyLevel;
                        int nextCost = 100 * boughtLevel * boughtLevel + initCost;
                        Dictionary<int, int> newCost = SC_EVTB_Global.fortBuyCost;
                        newCost[boughtLevel] = nextCost;
                        SC_EVTB_Global.fortBuyCost = newCost;
                        // UpdateCoins is raised after the coin change, and the home button is
                        // refreshed so it shows the new price.
                        dispatcher.Dispatch(IOCMediator_ETVB_EVENT.UpdateCoins);
                        UpdateHomeBuyFort();
                        GameObject p = Instantiate(Resources.Load("Perfabs/player" + fortLevel)) as GameObject;
                        p.transform.SetParent(fortObj[i].transform, false);

                        // Every tenth home-button purchase requests an ad, unless the channel is
                        // "OTHER". There is no banner on this path.
                        SC_EVTB_Global.FortBuyNumbers += 1;
                        if (SC_EVTB_Global.FortBuyNumbers == 10)
                        {
                            SC_EVTB_Global.FortBuyNumbers = 0;
                            if (sdkManager.channel != "OTHER")
                            {
                                sdkManager.AdShowRequest_Unity(3, 10000);
                            }
                        }
                        if (SC_EVTB_Global.autoComposite == 1)
                        {
                            AutoComposite();
                        }
                    }
                    else
                    {
                        sdkManager.ShowToast("金币不足");
                    }

                    return;
                }
                else
                {
                    // Shop cells charge according to the global buyState: coins, one free fort, or
                    // stars.
                    switch (SC_EVTB_Global.buyState)
                    {
                        case SC_EVTB_Global.BUYSTATE.Money:

                            // Shop cells keep their price label under child 2, not child 0 as on
                            // the home button.
                            string costText = cell.transform.GetChild(2).GetComponentInChildren<Text>().text;
                            int cost = int.Parse(costText.Substring(1, costText.Length - 1));
                            int initCost = cost;
                            float costReduce = SC_EVTB_Global.disCountLevel * 0.05f * initCost;
                            cost = cost - (int)costReduce;

                            if (cost <= SC_EVTB_Global.playerCoin)
                            {
                                if (SC_EVTB_Global.audioSwitch == 1)
                                {
                                    audioManager.Play("ButtonClick");
                                }
                                SC_EVTB_Global.playerCoin -= cost;
                                playerCoinText.text = "$" + SC_EVTB_Global.playerCoin;
                                // The price rise is keyed by the level of the cell that was
                                // bought, using the same 100*L*L + base formula as the home
                                // button.
                                int boughtLevel = int.Parse(cell.name);
                                int nextCost = 100 * boughtLevel * boughtLevel + initCost;
                                Dictionary<int, int> newCost = SC_EVTB_Global.fortBuyCost;
                                newCost[boughtLevel] = nextCost;
                                SC_EVTB_Global.fortBuyCost = newCost;
                                dispatcher.Dispatch(IOCMediator_ETVB_EVENT.UpdateCoins);
                                UpdateHomeBuyFort();
                                GameObject p = Instantiate(Resources.Load("Perfabs/player" + fortLevel)) as GameObject;
                                p.transform.SetParent(fortObj[i].transform, false);

                                // On this path the counter wraps at 5 and triggers no ad.
                                SC_EVTB_Global.FortBuyNumbers += 1;
                                if (SC_EVTB_Global.FortBuyNumbers == 5)
                                {
                                    SC_EVTB_Global.FortBuyNumbers = 0;
                                }
                                if (SC_EVTB_Global.autoComposite == 1)
                                {
                                    AutoComposite();
                                }
                            }
                            else
                            {
                                sdkManager.ShowToast("金币不足");
                            }

                            break;
                        case SC_EVTB_Global.BUYSTATE.Free:
                            // Free mode covers one fort only. buyState goes back to Money before
                            // the fort is placed.
                            SC_EVTB_Global.buyState = SC_EVTB_Global.BUYSTATE.Money;

                            if (SC_EVTB_Global.audioSwitch == 1)
                            {
                                audioManager.Play("ButtonClick");
                            }
                            GameObject p1 = Instantiate(Resources.Load("Perfabs/player" + fortLevel)) as GameObject;
                            p1.transform.SetParent(fortObj[i].transform, false);

                            SC_EVTB_Global.FortBuyNumbers += 1;
                            if (SC_EVTB_Global.FortBuyNumbers == 5)
                            {
                                SC_EVTB_Global.FortBuyNumbers = 0;
                            }
                            if (SC_EVTB_Global.autoComposite == 1)
                            {
                                AutoComposite();
                            }
                            break;
                        case SC_EVTB_Global.BUYSTATE.CostStar:
                            // Star mode also falls back to Money right away, even if the player
                            // cannot afford the fort.
                            SC_EVTB_Global.buyState = SC_EVTB_Global.BUYSTATE.Money;
                            // The star price is the cell level minus 7. For example, cell "12"
                            // costs 5 stars.
                            int star = int.Parse(cell.name) - 7;
                            if (star <= SC_EVTB_Global.playerStar)
                            {
                                if (SC_EVTB_Global.audioSwitch == 1)
                                {
                                    audioManager.Play("ButtonClick");
                                }
                                SC_EVTB_Global.playerStar -= star;
                                playerStarText.text = SC_EVTB_Global.playerStar.ToString();
                                dispatcher.Dispatch(IOCMediator_ETVB_EVENT.UpdateCoins);
                                GameObject p = Instantiate(Resources.Load("Perfabs/player" + fortLevel)) as GameObject;
                                p.transform.SetParent(fortObj[i].transform, false);

                                SC_EVTB_Global.FortBuyNumbers += 1;
                                if (SC_EVTB_Global.FortBuyNumbers == 5)
                                {
                                    SC_EVTB_Global.FortBuyNumbers = 0;
                                }
                                if (SC_EVTB_Global.autoComposite == 1)
                                {
                                    AutoComposite();
                                }
                            }
                            else
                            {
                                sdkManager.ShowToast("星星不足");
                            }
                            break;
                        default:
                            break;
                    }
                    return;
                }

            }
        }

        //完全没位置了会走这里把
        Debug.Log("完全没位置了会走这里把");
        // Reached only when no bottom slot was empty; the current board is then written back to
        // the globals.
        OnSaveFort();

    }

    /// <summary>
    /// 初始化新炮台UI
    /// </summary>
    public void OnNewFortUIShow(int fortLevel)
    {
        // Counts toward the every-fifth-action ad, then fills the merge panel. The two source
        // images use fortImg[fortLevel - 1], the result uses the next sprite, and both bars show
        // fortLevel*2/100, so level 10 fills to 0.2 and level 50 to 1.0.
        SC_EVTB_Global.AdsNumbers += 1;
        if (SC_EVTB_Global.AdsNumbers == 5)
        {
            SC_EVTB_Global.AdsNumbers = 0;
            if (sdkManager.channel != "OTHER")
            {
                sdkManager.AdShowRequest_Unity(3, 10000);
                sdkManager.ShowBanner();
            }
        }

        leftFortBg.GetComponent<Image>().sprite = fortImg[fortLevel - 1];
        rightFortBg.GetComponent<Image>().sprite = fortImg[fortLevel - 1];
        endFortBg.GetComponent<Image>().sprite = fortImg[fortLevel];

        speedFg.fillAmount = fortLevel * 2/100f;
        attackFg.fillAmount = fortLevel * 2/100f;

        OpenUI(newFortUI);

        // Time pauses, but every tween below uses SetUpdate(Normal, true), so the merge animation
        // still plays.
        Time.timeScale = 0;
        
        // Each side tilts 10 degrees and back (two yoyo loops of 0.3 seconds), then slides to x 0.
        // When the right-hand slide finishes, endFortBg appears.
        leftFortBg.transform.DOLocalRotate(new Vector3(0, 0, -10), 0.3f).SetLoops(2, LoopType.Yoyo).SetEase(Ease.Linear).SetUpdate(UpdateType.Normal, true)
            .OnComplete(() => {
                leftFortBg.transform.DOLocalMoveX(0, 1).SetEase(Ease.InBack).SetUpdate(UpdateType.Normal, true);
            });
        rightFortBg.transform.DOLocalRotate(new Vector3(0, 0, 10), 0.3f).SetLoops(2, LoopType.Yoyo).SetEase(Ease.Linear).SetUpdate(UpdateType.Normal, true)
            .OnComplete(() =>
            {
                rightFortBg.transform.DOLocalMoveX(0, 1).SetEase(Ease.InBack).SetUpdate(UpdateType.Normal, true).OnComplete(()=> {
                    endFortBg.SetActive(true);
                });
            });
    }

    public void OnCloseNewFortUI()
    {
        // During the tutorial, time stays paused after closing, because the tutorial itself holds
        // timeScale at 0.
        CloseUI(newFortUI);
        if (!SC_EVTB_Global.isTutorial)
        {
            Time.timeScale = 1;
        }
        UpdateHomeBuyFort();
        // Positions are restored 1.5 scaled seconds later, after the 0.3-second closing scale
        // tween has hidden the panel.
        StartCoroutine(ResetNewFortUI());
    }

    IEnumerator ResetNewFortUI()
    {
        yield return new WaitForSeconds(1.5f);
        // These are the start positions the two sides slide in from. Their rotation is already
        // back to normal because the tilt tweens end on a yoyo return.
        leftFortBg.transform.localPosition = new Vector3(-401.6f, 217, 0);
        rightFortBg.transform.localPosition = new Vector3(401.6f, 217, 0);
        endFortBg.SetActive(false);
    }

    /// <summary>
    /// 存钱罐
    /// </summary>
    public void OnSaveMoneyButtonClick()
    {
        // Opens the piggy bank showing the saved amount, with its own sound, and counts toward the
        // every-fifth-action ad.
        if (SC_EVTB_Global.audioSwitch == 1)
        {
            audioManager.Play("OpenPigMoney");
        }
        saveMonyeUI.SetActive(true);
        saveMonyeText.text = "$" + SC_EVTB_Global.currentSaveMoney;
        SC_EVTB_Global.AdsNumbers += 1;
        if (SC_EVTB_Global.AdsNumbers == 5)
        {
            SC_EVTB_Global.AdsNumbers = 0;
            if (sdkManager.channel != "OTHER")
            {
                sdkManager.AdShowRequest_Unity(3, 10000);
                sdkManager.ShowBanner();
            }
        }
    }

    /// <summary>
    /// Debounce for OnSaveMoney, cleared one scaled second later by ResetSave.
    /// </summary>
    bool isSave = false;
    /// <summary>
    /// Adds to the piggy bank at most once per second. The deposit is applied only if the new total
    /// stays within totalSaveMoney, so 900 + 200 against a cap of 1000 adds nothing rather than
    /// 100. The phone vibrates on every accepted tap, even when the bank is full.
    /// </summary>
    public void OnSaveMoney(int saveNum)
    {
        if (!isSave)
        {
            isSave = true;
            Handheld.Vibrate();
            if((SC_EVTB_Global.currentSaveMoney + saveNum) <= SC_EVTB_Global.totalSaveMoney)
            {
                SC_EVTB_Global.currentSaveMoney += saveNum;
            }
            StartCoroutine(ResetSave());
        }
    }

    IEnumerator ResetSave()
    {
        yield return new WaitForSeconds(1f);
        isSave = false;
    }

    bool isClickMore = false;
    /// <summary>
    /// Each tap toggles the side menu between local x -392 (shown) and -568 (hidden), using
    /// different easing in each direction.
    /// </summary>
    public void OnMoreButtonClick()
    {
        if (SC_EVTB_Global.audioSwitch == 1)
        {
            audioManager.Play("ButtonClick");
        }
        if (!isClickMore)
        {
            isClickMore = true;
            moreUI.transform.DOLocalMoveX(-392, 1).SetEase(Ease.InOutCirc);
        }
        else
        {
            isClickMore = false;
            moreUI.transform.DOLocalMoveX(-568, 1).SetEase(Ease.InOutExpo);
        }
    }

    public void OnSettingButtonClick()
    {
        if (SC_EVTB_Global.audioSwitch == 1)
        {
            audioManager.Play("ButtonClick");
        }
        settingUI.SetActive(true);
    }
    /// <summary>
    /// 控制背景音乐的开关
    /// </summary>
    public void OnMusicButtonClick()
    {
        // Only flips the global switch and the icon. Every sound call in this view checks
        // audioSwitch before playing.
        if (SC_EVTB_Global.audioSwitch == 1)
        {
            SC_EVTB_Global.audioSwitch = 0;
            soundImg.sprite = soundOFF;
        }
        else
        {
            SC_EVTB_Global.audioSwitch = 1;
            soundImg.sprite = soundOn;
        }
    }

    public void OnDayAwardButtonClick()
    {
        // Opens the daily panel and pauses. The offline-reward flow also calls this method when
        // today's award has not been claimed.
        dayRewardUI.SetActive(true);
        DailyAwardFrame.GetInstance().ShowDayAward();
        Time.timeScale = 0;
    }

    public void OnCloseDayAwardButtonClick()
    {
        // Resumes time and refreshes the star label, since claiming the daily award can change the
        // stars.
        Time.timeScale = 1;
        dayRewardUI.SetActive(false);

        playerStarText.text = SC_EVTB_Global.playerStar.ToString();
    }

    public void OnAddStarButtonClick()
    {
        // Opens the star panel, pauses, and counts toward the every-fifth-action ad.
        OpenUI(addStarUI);
        Time.timeScale = 0;
        SC_EVTB_Global.AdsNumbers += 1;
        if (SC_EVTB_Global.AdsNumbers == 5)
        {
            SC_EVTB_Global.AdsNumbers = 0;
            if (sdkManager.channel != "OTHER")
            {
                sdkManager.AdShowRequest_Unity(3, 10000);
                sdkManager.ShowBanner();
            }
        }
    }

    public void OnCloseAddStarButtonClick()
    {
        Time.timeScale = 1;
        CloseUI(addStarUI);
    }

    public void OnSpeedDoubleButtonClick()
    {
        // This panel is switched on with SetActive rather than the scale tween, and it also pauses
        // and counts toward the ad.
        speedDoubleUI.SetActive(true);
        Time.timeScale = 0;
        SC_EVTB_Global.AdsNumbers += 1;
        if (SC_EVTB_Global.AdsNumbers == 5)
        {
            SC_EVTB_Global.AdsNumbers = 0;
            if (sdkManager.channel != "OTHER")
            {
                sdkManager.AdShowRequest_Unity(3, 10000);
                sdkManager.ShowBanner();
            }
        }
    }

    public void OnCloseSpeedDoubleButtonClick()
    {
        Time.timeScale = 1;
        playerStarText.text = SC_EVTB_Global.playerStar.ToString();
        speedDoubleUI.SetActive(false);
    }

    public void OnCostStarDoubleSpeedReward()
    {
        // Buying double speed costs 10 stars and adds 180 seconds to whatever remains. For
        // example, 100 seconds left becomes 280. Unlike the video reward, this path has no
        // 1800-second cap.
        if (SC_EVTB_Global.playerStar >= 10)
        {
            SC_EVTB_Global.playerStar -= 10;
            SC_EVTB_Global.speedDouble = 1;
            durationTime += 180;
            StartFortSpeed();
        }
        else
        {
            sdkManager.ShowToast("星星不足");
        }

    }

    void StartFortSpeed()
    {
        // Tells the top forts to re-check the speed state.
        Debug.Log("开启速度重置");

        for (int i = 0; i < TopfortObj.Length; i++)
        {
            // For each top slot with a child, SendMessage calls SpeedDouble on the components of
            // that slot's own GameObject. Unity's default SendMessage options log an error when no
            // component there has that method.
            if (TopfortObj[i].transform.childCount > 0)
            {
                TopfortObj[i].transform.SendMessage("SpeedDouble");
            }
        }
    }

    public void OnAutoCompositeButtonClick()
    {
        OpenUI(autoCompositeUI);
        Time.timeScale = 0;
        SC_EVTB_Global.AdsNumbers += 1;
        if (SC_EVTB_Global.AdsNumbers == 5)
        {
            SC_EVTB_Global.AdsNumbers = 0;
            if (sdkManager.channel != "OTHER")
            {
                sdkManager.AdShowRequest_Unity(3, 10000);
                sdkManager.ShowBanner();
            }
        }
    }

    public void OnCloseAutoCompositeButtonClick()
    {
        Time.timeScale = 1;
        CloseUI(autoCompositeUI);
    }

    /// <summary>
    /// 自动合成
    /// </summary>
    public void AutoComposite()
    {
        // Finds the first pair of bottom forts with the same level and merges them. Gift-tagged
        // children are skipped, and every other child's name must parse as "player<N>".
        string currentFileName = "";
        string compareFileName = "";

        for (int i = 0; i < fortObj.Length; i++)
        {
            if (fortObj[i].transform.childCount > 0 && !fortObj[i].transform.GetChild(0).gameObject.CompareTag("Gift"))
            {
                string[] nameParts = fortObj[i].transform.GetChild(0).name.Split('(');
                currentFileName = nameParts[0].Substring("player".Length, nameParts[0].Length - "player".Length);
                for (int j = 0; j < fortObj.Length; j++)
                {
                    if (fortObj[j].transform.childCount > 0 && !fortObj[j].transform.GetChild(0).gameObject.CompareTag("Gift") && j != i)
                    {
                        string[] compareNameParts = fortObj[j].transform.GetChild(0).name.Split('(');
                        compareFileName = compareNameParts[0].Substring("player".Length, compareNameParts[0].Length - "player".Length);

                        if (compareFileName == currentFileName)
                        {
                            // The first match always has j > i, because any equal pair with a
                            // lower index would have matched earlier. For example, level-6 forts
                            // in slots 1 and 4 move slot 4's fort onto slot 1, leaving a level 7
                            // in slot 1 and slot 4 empty.
                            CompositeMove(fortObj[i], fortObj[j], int.Parse(compareFileName));
                            return;
                        }
                    }
                }
            }
        }
    }

    public void CompositeMove(GameObject targetObj, GameObject moveObj,int level)
    {
        // A merge already in flight blocks new ones. The chain restarts from AutoCompoositeNext
        // once that merge finishes.
        if (isStartComposite)
            return;
        isStartComposite = true;
        // Moving the slot to the last sibling makes the travelling fort draw over the other slots.
        moveObj.transform.SetAsLastSibling();

        // This first move has no timescale-independent update, so it stalls while a panel keeps
        // time at 0. The bump tweens that follow ignore the pause.
        moveObj.transform.GetChild(0).DOMove(targetObj.transform.position, 0.3f).OnComplete(() =>
        {
            targetObj.transform.GetChild(0).DOLocalMoveX(targetObj.transform.GetChild(0).localPosition.x - 100, 0.2f).SetEase(Ease.Linear).SetUpdate(UpdateType.Normal, true)
            .SetLoops(2, LoopType.Yoyo);
            moveObj.transform.GetChild(0).DOLocalMoveX(moveObj.transform.GetChild(0).localPosition.x + 100, 0.2f).SetEase(Ease.Linear).SetUpdate(UpdateType.Normal, true)
            .SetLoops(2, LoopType.Yoyo).OnComplete(() =>
            {
                if (SC_EVTB_Global.audioSwitch == 1)
                {
                    audioManager.Play("MergeFort");
                }
                // Both source forts are destroyed and a level+1 prefab is created in the target
                // slot. This needs a prefab for level+1 to exist.
                Destroy(targetObj.transform.GetChild(0).gameObject);
                Destroy(moveObj.transform.GetChild(0).gameObject);

                GameObject p = Instantiate(Resources.Load("Perfabs/player" + (level + 1))) as GameObject;
                p.transform.SetParent(targetObj.transform, false);

                StartCoroutine(AutoCompoositeNext());
            });
        });
    }

    IEnumerator AutoCompoositeNext()
    {
        // After a 0.2-second gap the guard is cleared and the board is scanned again, so merging
        // repeats until no equal pair remains.
        yield return new WaitForSeconds(0.2f);
        isStartComposite = false;
        AutoComposite();
    }

    /// <summary>
    /// Gift and UFO panels simply toggle active and pause or resume time.
    /// </summary>
    public void OpenGiftUI()
    {
        giftUI.SetActive(true);
        Time.timeScale = 0;
    }

    public void OnCloseGiftUI()
    {
        giftUI.SetActive(false);
        Time.timeScale = 1;
    }

    public void OpenUFOUI()
    {
        UFOUI.SetActive(true);
        Time.timeScale = 0;
    }

    public void OnCloseUFOUI()
    {
        UFOUI.SetActive(false);
        Time.timeScale = 1;
    }


    public void OnVideoAddStarReward()
    {
        // Rewarded videos are requested only on the five listed channels; on any other channel the
        // button does nothing. Each button writes its own code under the PlayerPrefs key named by
        // sdkManager.VideoState, and OnApplicationPause treats "0" in that key specially.
        if (sdkManager.channel == "OPPO" || sdkManager.channel == "VIVO" || sdkManager.channel == "TOUTIAO" || sdkManager.channel == "IOS" || sdkManager.channel == "MI")
        {
            Debug.Log("星星的馈赠");
            PlayerPrefs.SetString(sdkManager.VideoState, "1");
            sdkManager.AdShowRequest_Unity(5, 22222);
        }
    }

    public void OnVideoSpeedDoubleReward()
    {
        if (sdkManager.channel == "OPPO" || sdkManager.channel == "VIVO" || sdkManager.channel == "TOUTIAO" || sdkManager.channel == "IOS" || sdkManager.channel == "MI")
        {
            Debug.Log("速度双倍");
            // Same channel check as above, with code "2" for double speed.
            PlayerPrefs.SetString(sdkManager.VideoState, "2");
            sdkManager.AdShowRequest_Unity(5, 22222);
        }
    }

    public void OnVideoDoubleOfflineReward()
    {
        if (sdkManager.channel == "OPPO" || sdkManager.channel == "VIVO" || sdkManager.channel == "TOUTIAO" || sdkManager.channel == "IOS" || sdkManager.channel == "MI")
        {
            Debug.Log("双倍领取离线奖励");
            // Code "3" marks the double offline-reward claim.
            PlayerPrefs.SetString(sdkManager.VideoState, "3");
            sdkManager.AdShowRequest_Unity(5, 22222);
        }
    }

    public void OnVideoDoubleDayReward()
    {
        if (sdkManager.channel == "OPPO" || sdkManager.channel == "VIVO" || sdkManager.channel == "TOUTIAO" || sdkManager.channel == "IOS" || sdkManager.channel == "MI")
        {
            Debug.Log("双倍领取签到奖励");
            // Code "4" marks the double daily-award claim.
            PlayerPrefs.SetString(sdkManager.VideoState, "4");
            sdkManager.AdShowRequest_Unity(5, 22222);
        }
    }

    public void OnVideoSaveMoneyPigReward()
    {
        if (sdkManager.channel == "OPPO" || sdkManager.channel == "VIVO" || sdkManager.channel == "TOUTIAO" || sdkManager.channel == "IOS" || sdkManager.channel == "MI")
        {
            Debug.Log("领取存钱罐奖励");
            // Code "5" marks the piggy-bank claim.
            PlayerPrefs.SetString(sdkManager.VideoState, "5");
            sdkManager.AdShowRequest_Unity(5, 22222);
        }
    }

    public void OnVideoGiftReward()
    {
        if (sdkManager.channel == "OPPO" || sdkManager.channel == "VIVO" || sdkManager.channel == "TOUTIAO" || sdkManager.channel == "IOS" || sdkManager.channel == "MI")
        {
            Debug.Log("领取豪华大礼包奖励");
            // Code "6" marks the gift-pack reward.
            PlayerPrefs.SetString(sdkManager.VideoState, "6");
            sdkManager.AdShowRequest_Unity(5, 22222);
        }
    }

    public void OnVideoUFOReward()
    {
        if (sdkManager.channel == "OPPO" || sdkManager.channel == "VIVO" || sdkManager.channel == "TOUTIAO" || sdkManager.channel == "IOS" || sdkManager.channel == "MI")
        {
            Debug.Log("领取UFO金币五倍奖励");
            // Code "7" marks the UFO coin bonus.
            PlayerPrefs.SetString(sdkManager.VideoState, "7");
            sdkManager.AdShowRequest_Unity(5, 22222);
        }
    }

    public void OnNewFortUIStarReward()
    {
        if (sdkManager.channel == "OPPO" || sdkManager.channel == "VIVO" || sdkManager.channel == "TOUTIAO" || sdkManager.channel == "IOS" || sdkManager.channel == "MI")
        {
            Debug.Log("新炮台界面激励领取星星");
            // Code "9" marks the star reward on the new-fort panel.
            PlayerPrefs.SetString(sdkManager.VideoState, "9");
            sdkManager.AdShowRequest_Unity(5, 22222);
        }
    }

    public void OnUpgradeTopFortReward()
    {
        if (sdkManager.channel == "OPPO" || sdkManager.channel == "VIVO" || sdkManager.channel == "TOUTIAO" || sdkManager.channel == "IOS" || sdkManager.channel == "MI")
        {
            Debug.Log("删除炮台界面激励领取最高炮台");
            // Code "10" marks replacing the selected fort with a high-level one.
            PlayerPrefs.SetString(sdkManager.VideoState, "10");
            sdkManager.AdShowRequest_Unity(5, 22222);
        }
    }

    public void OnLowSegmentReward()
    {
        if (sdkManager.channel == "OPPO" || sdkManager.channel == "VIVO" || sdkManager.channel == "TOUTIAO" || sdkManager.channel == "IOS" || sdkManager.channel == "MI")
        {
            Debug.Log("段位系统激励降级段位");
            // Code "11" marks lowering the tier.
            PlayerPrefs.SetString(sdkManager.VideoState, "11");
            sdkManager.AdShowRequest_Unity(5, 22222);
        }
    }

    public void OnAutoCompositeReward()
    {
        if (sdkManager.channel == "OPPO" || sdkManager.channel == "VIVO" || sdkManager.channel == "TOUTIAO" || sdkManager.channel == "IOS" || sdkManager.channel == "MI")
        {
            Debug.Log("自动合成激励");
            // Code "12" marks auto-merge time.
            PlayerPrefs.SetString(sdkManager.VideoState, "12");
            sdkManager.AdShowRequest_Unity(5, 22222);
        }
    }
    /// <summary>
    /// 激励星星
    /// </summary>
    public void OnVideoAddStarRewardHandle()
    {
        // Adds 5 stars.
        SC_EVTB_Global.playerStar += 5;
        playerStarText.text = SC_EVTB_Global.playerStar.ToString();
    }
    /// <summary>
    /// 激励加速
    /// </summary>
    public void OnVideoSpeedDoubleRewardHandle()
    {
        // Adds 180 seconds of double speed, capped at 1800 with a toast. For example, 1700 seconds
        // left would become 1880, so it is clamped to 1800.
        SC_EVTB_Global.speedDouble = 1;
        durationTime += 180;
        if (durationTime >= 1800)
        {
            durationTime = 1800;
            sdkManager.ShowToast("最高加速时长30分钟");
        }
        StartFortSpeed();

    }
    /// <summary>
    /// 激励双倍领取奖励
    /// </summary>
    public void OnVideoDoubleOfflineRewardHandle()
    {
        // Pays twice the offline offer, then follows the same daily-award-or-resume exit as the
        // other offline claims.
        int newOfflineReward = offlineReward * 2;

        SC_EVTB_Global.playerCoin += newOfflineReward;
        playerCoinText.text = "$" + SC_EVTB_Global.playerCoin;

        offlineRewardUI.SetActive(false);
        DateTime lastGetTime = DateTime.Parse(PlayerPrefs.GetString("dayGetAwardTimesDay", DateTime.MinValue.ToString()));
        if (!DailyAwardFrame.GetInstance().IsOneDay(lastGetTime, DateTime.Now))
        {
            // Today's award is unclaimed, so the daily panel opens with time still paused.
            Debug.Log("当天还没有进行签到");
            OnDayAwardButtonClick();
        }
        else
        {
            Time.timeScale = 1;
        }
    }
    /// <summary>
    /// 激励双倍领取签到奖励
    /// </summary>
    public void OnVideoDoubleDayRewardHandle()
    {
        // The doubling itself happens in DailyAwardFrame.
        DailyAwardFrame.GetInstance().OnGetDoubleAwardBtnClick();
    }
    /// <summary>
    /// 激励双倍领取存钱罐
    /// </summary>
    public void OnVideoSaveMoneyPigRewardHandle()
    {
        // Credits the whole piggy bank to the player's coins and empties it.
        saveMonyeUI.SetActive(false);
        SC_EVTB_Global.playerCoin += SC_EVTB_Global.currentSaveMoney;
        playerCoinText.text = "$" + SC_EVTB_Global.playerCoin;
        SC_EVTB_Global.currentSaveMoney = 0;
    }
    /// <summary>
    /// 激励领取豪华大礼包
    /// </summary>
    public void OnVideoGiftRewardHandle()
    {
        // Drops up to four forts at the highest reached level minus 6, never below 1. For example,
        // a maximum of 10 gives four level-4 forts. Each outer pass fills only the first empty
        // slot, and a full board adds nothing.
        int fortLevel = SC_EVTB_Global.fortMaxLevel - 6;
        if (fortLevel < 1)
        {
            fortLevel = 1;
        }

        for (int i = 0; i < 4; i++)
        {
            for (int j = 0; j < fortObj.Length; j++)
            {
                if (fortObj[j].transform.childCount < 1)
                {
                    GameObject p = Instantiate(Resources.Load("Perfabs/player" + fortLevel)) as GameObject;
                    p.transform.SetParent(fortObj[j].transform, false);
                    if (SC_EVTB_Global.autoComposite == 1)
                    {
                        AutoComposite();
                    }

                    break;
                }
            }
        }
        OnCloseGiftUI();
    }
    /// <summary>
    /// 激励5倍UFO金币
    /// </summary>
    public void OnVideoUFORewardHandle()
    {
        // Turns on the UFO money flag and adds 60 seconds, which Update counts down.
        SC_EVTB_Global.ufoMoney = 1;
        ufoMoneyTime += 60;
        OnCloseUFOUI();

    }
    /// <summary>
    /// 新炮台领取双倍星星
    /// </summary>
    public void OnNewFortUIStarRewardHandle()
    {
        // Adds 6 stars, then closes through OnCloseNewFortUI, so time stays paused if the tutorial
        // is running.
        SC_EVTB_Global.playerStar += 6;
        playerStarText.text = SC_EVTB_Global.playerStar.ToString();
        OnCloseNewFortUI();
    }
    /// <summary>
    /// 试炮台UI-激励替换最高
    /// </summary>
    public void OnUpgradeTopFortRewardHandle()
    {
        Time.timeScale = 1;

        if (SC_EVTB_Global.audioSwitch == 1)
        {
            audioManager.Play("ButtonClick");
        }
        // Reading the fort's parent works here because the fort has not been destroyed yet.
        Debug.Log(currentDestroyFort.name + ":::" + currentDestroyFort.transform.parent.name);      

        // Destroy is deferred to the end of the frame, so currentDestroyFort.transform.parent can
        // still be read for the new fort below.
        Destroy(currentDestroyFort);

        // The replacement level is the highest reached level minus 2, at least 1. For example, a
        // maximum of 9 gives level 7, and a maximum of 2 or below gives level 1.
        int currentFortLv = 0;
        if (SC_EVTB_Global.fortMaxLevel <= 2)
        {
            currentFortLv = 1;
        }
        else
        {
            currentFortLv = SC_EVTB_Global.fortMaxLevel - 2;
        }

        GameObject p = Instantiate(Resources.Load("Perfabs/player" + currentFortLv)) as GameObject;
        p.transform.SetParent(currentDestroyFort.transform.parent, false);

        StartFortSpeed();
        CloseUI(destroyFortUI);

        if (SC_EVTB_Global.autoComposite == 1)
        {
            AutoComposite();
        }
    }

    public void OnLowSegmentRewardHandle()
    {
        // Destroy is deferred, so childCount stays the same during this loop and indexing by i
        // reaches every enemy.
        for (int i = 0; i < EnemyParentTrans.childCount; i++)
        {
            Destroy(EnemyParentTrans.GetChild(i).gameObject);
        }

        Time.timeScale = 1;
        segmentSlider.value = 0;
        SC_EVTB_Global.currentSegmentNum = 0;
        // Demotion lowers the tier by one only from tiers 2 to 50. Tier points and the slider are
        // reset either way.
        if (SC_EVTB_Global.playerSegmentLevel <= 50 && SC_EVTB_Global.playerSegmentLevel > 1)
        {
            SC_EVTB_Global.playerSegmentLevel--;
        }
        UpdateCurrentSegment();
        upgradeButton.SetActive(false);
        CloseUI(UpgradeSegmentUI);
    }

    public void OnAutoCompositeRewardHandle()
    {
        // Adds 180 seconds of auto-merge and merges right away.
        Time.timeScale = 1;
        SC_EVTB_Global.autoComposite = 1;
        autoCompositeTime += 180;
        AutoComposite();
        CloseUI(autoCompositeUI);
    }

    private void Update()
    {
        // Every timer here uses Time.deltaTime, which is scaled, so all bonuses freeze while a
        // panel has timeScale at 0.
        if (durationTime > 0)
        {
            durationTime -= Time.deltaTime;
            if (durationTime <= 0)
            {
                Debug.Log("加速结束");
                SC_EVTB_Global.speedDouble = 0;
                // Speed is turned off before the final label update, and the top forts are told to
                // re-check.
                StartFortSpeed();
            }
            // The remaining seconds are shown as m:ss. For example, 125.4 gives 2:05.
            int minute = (int)durationTime / 60;
            int second = (int)durationTime % 60;
            if (second < 10)
            {
                durationTimeText.text = minute + ":0" + second;
            }
            else
            {
                durationTimeText.text = minute + ":" + second;
            }
        }

        if (ufoMoneyTime > 0)
        {
            ufoMoneyTime -= Time.deltaTime;
            if (ufoMoneyTime <= 0)
            {
                Debug.Log("五倍金币加速结束");
                SC_EVTB_Global.ufoMoney = 0;
            }
        }

        if (autoCompositeTime > 0)
        {
            autoCompositeTime -= Time.deltaTime;
            if (autoCompositeTime <= 0)
            {
                Debug.Log("自动合成结束");
                SC_EVTB_Global.autoComposite = 0;
            }
        }

        // The big-drop timer runs only while ads are enabled, and it fires on the first frame it
        // is below zero (exactly 0 does not fire).
        if (giftTime > 0 && SC_EVTB_Global.isAds)
        {
            giftTime -= Time.deltaTime;
        }
        else if (giftTime < 0 && SC_EVTB_Global.isAds)
        {
            giftTime = 60;
            for (int i = 0; i < fortObj.Length; i++)
            {
                if (fortObj[i].transform.childCount <= 0)
                {
                    // Gift drops start 1000 units above the slot and fall into place over 0.5
                    // seconds. Each gift also removes any UFOs still on screen.
                    if (giftKind % 2 == 0)
                    {
                        GameObject gift = Instantiate(Resources.Load("Perfabs/Gift")) as GameObject;
                        gift.transform.SetParent(fortObj[i].transform, false);
                        gift.transform.localPosition = new Vector3(gift.transform.localPosition.x, gift.transform.localPosition.y + 1000, gift.transform.localPosition.z);
                        gift.transform.DOLocalMoveY(0, 0.5f).SetEase(Ease.Linear);

                        if (UFOParentTrans.transform.childCount > 0)
                        {
                            for (int j = 0; j < UFOParentTrans.transform.childCount; j++)
                            {
                                Destroy(UFOParentTrans.transform.GetChild(j).gameObject);
                            }
                        }
                    }
                    else
                    {
                        GameObject ufo = Instantiate(Resources.Load("Perfabs/UFO")) as GameObject;
                        ufo.transform.SetParent(UFOParentTrans.transform, false);
                    }

                    // giftKind advances only when a slot was free. If the board is full, the timer
                    // has already reset to 60 and nothing drops.
                    giftKind++;
                    // The return ends this Update call, so the small-gift timer skips that frame.
                    return;
                }
            }
        }

        if(smallGiftTime > 0)
        {
            smallGiftTime -= Time.deltaTime;
        }
        else
        {
            // Every 33 seconds a small gift falls into the first empty slot, if there is one.
            smallGiftTime = 33;
            for (int i = 0; i < fortObj.Length; i++)
            {
                if (fortObj[i].transform.childCount <= 0)
                {
                    GameObject gift = Instantiate(Resources.Load("Perfabs/SmallGift")) as GameObject;
                    gift.transform.SetParent(fortObj[i].transform, false);
                    gift.transform.localPosition = new Vector3(gift.transform.localPosition.x, gift.transform.localPosition.y + 1000, gift.transform.localPosition.z);
                    gift.transform.DOLocalMoveY(0, 0.5f).SetEase(Ease.Linear);

                    break;
                }
            }
        }
    }

    /// <summary>
    /// 部分存储
    /// </summary>
    public void OnSaveFort()
    {
        //自动合成
        if (SC_EVTB_Global.autoComposite == 1)
        {
            // The merge only starts animations here; the levels below are read from the board as
            // it stands now.
            AutoComposite();
        }

        for (int i = 0; i < fortObj.Length; i++)
        {
            // Each bottom slot stores its fort level, or 0 when the slot is empty or holds a
            // Gift-tagged child.
            if (fortObj[i].transform.childCount > 0 && !fortObj[i].transform.GetChild(0).gameObject.CompareTag("Gift"))
            {
                string[] nameParts = fortObj[i].transform.GetChild(0).name.Split('(');
                string fileName = nameParts[0].Substring("player".Length, nameParts[0].Length - "player".Length);
                switch (i)
                {
                    case 0:
                        SC_EVTB_Global.BottonFort0 = int.Parse(fileName);
                        break;
                    case 1:
                        SC_EVTB_Global.BottonFort1 = int.Parse(fileName);
                        break;
                    case 2:
                        SC_EVTB_Global.BottonFort2 = int.Parse(fileName);
                        break;
                    case 3:
                        SC_EVTB_Global.BottonFort3 = int.Parse(fileName);
                        break;
                    case 4:
                        SC_EVTB_Global.BottonFort4 = int.Parse(fileName);
                        break;
                    case 5:
                        SC_EVTB_Global.BottonFort5 = int.Parse(fileName);
                        break;
                    case 6:
                        SC_EVTB_Global.BottonFort6 = int.Parse(fileName);
                        break;
                    case 7:
                        SC_EVTB_Global.BottonFort7 = int.Parse(fileName);
                        break;
                    case 8:
                        SC_EVTB_Global.BottonFort8 = int.Parse(fileName);
                        break;
                    case 9:
                        SC_EVTB_Global.BottonFort9 = int.Parse(fileName);
                        break;
                    default:
                        break;
                }
            }
            else
            {
                switch (i)
                {
                    case 0:
                        SC_EVTB_Global.BottonFort0 = 0;
                        break;
                    case 1:
                        SC_EVTB_Global.BottonFort1 = 0;
                        break;
                    case 2:
                        SC_EVTB_Global.BottonFort2 = 0;
                        break;
                    case 3:
                        SC_EVTB_Global.BottonFort3 = 0;
                        break;
                    case 4:
                        SC_EVTB_Global.BottonFort4 = 0;
                        break;
                    case 5:
                        SC_EVTB_Global.BottonFort5 = 0;
                        break;
                    case 6:
                        SC_EVTB_Global.BottonFort6 = 0;
                        break;
                    case 7:
                        SC_EVTB_Global.BottonFort7 = 0;
                        break;
                    case 8:
                        SC_EVTB_Global.BottonFort8 = 0;
                        break;
                    case 9:
                        SC_EVTB_Global.BottonFort9 = 0;
                        break;
                    default:
                        break;
                }
            }
        }

        for (int j = 0; j < TopfortObj.Length; j++)
        {
            if (TopfortObj[j].transform.childCount > 0)
            {
                // In a top slot, the last child whose name contains "player" sets the value. A
                // slot whose children have no such name keeps its previous saved value.
                for (int k = 0; k < TopfortObj[j].transform.childCount; k++)
                {
                    if (TopfortObj[j].transform.GetChild(k).name.Contains("player"))
                    {
                        string[] nameParts = TopfortObj[j].transform.GetChild(k).name.Split('(');
                        string fileName = nameParts[0].Substring("player".Length, nameParts[0].Length - "player".Length);
                        switch (j)
                        {
                            case 0:
                                SC_EVTB_Global.TopFort0 = int.Parse(fileName);
                                break;
                            case 1:
                                SC_EVTB_Global.TopFort1 = int.Parse(fileName);
                                break;
                            case 2:
                                SC_EVTB_Global.TopFort2 = int.Parse(fileName);
                                break;
                            case 3:
                                SC_EVTB_Global.TopFort3 = int.Parse(fileName);
                                break;
                            case 4:
                                SC_EVTB_Global.TopFort4 = int.Parse(fileName);
                                break;
                            default:
                                break;
                        }
                    }
                }
            }
            else
            {
                switch (j)
                {
                    case 0:
                        SC_EVTB_Global.TopFort0 = 0;
                        break;
                    case 1:
                        SC_EVTB_Global.TopFort1 = 0;
                        break;
                    case 2:
                        SC_EVTB_Global.TopFort2 = 0;
                        break;
                    case 3:
                        SC_EVTB_Global.TopFort3 = 0;
                        break;
                    case 4:
                        SC_EVTB_Global.TopFort4 = 0;
                        break;
                    default:
                        break;
                }
            }
        }
    }

    private void OnApplicationPause(bool pause)
    {
        if (pause)
        {
            // A pause during the first 0.1 seconds outside the tutorial is ignored. In that case
            // nothing is saved and no timestamp is stored.
            if (isStartGame && !SC_EVTB_Global.isTutorial)
            {
                Debug.Log("OnApplicationPause游戏刚刚开始就执行了暂停，8.0以上系统手机的问题，直接返回");
                return;
            }
            OnSaveFort();
            double timeInt = ConvertDateTimeInt(DateTime.Now);
            Debug.Log(pause.ToString() + ":::当前时间戳为OnApplicationPause:" + timeInt);
            // This timestamp is what InitOfflineRewardUI subtracts from the current time on the
            // next start.
            SC_EVTB_Global.offlineReward = (int)timeInt;

            if (PlayerPrefs.GetString(sdkManager.VideoState) == "0")
            {
                // If the stored video code is "0", the piggy-bank savings are cleared.
                SC_EVTB_Global.currentSaveMoney = 0;
            }
        }
    }

    public void OnApplicationQuit()
    {
        double timeInt = ConvertDateTimeInt(DateTime.Now);
        Debug.Log("当前时间戳为OnApplicationQuit:" + timeInt);
        // Quitting and destroying this view both record the timestamp the same way, without saving
        // the forts.
        SC_EVTB_Global.offlineReward = (int)timeInt;
    }

    public void OnDestroy()
    {
        double timeInt = ConvertDateTimeInt(DateTime.Now);
        Debug.Log("当前时间戳为OnDestroy:" + timeInt);
        SC_EVTB_Global.offlineReward = (int)timeInt;
    }
    public void OnButtonClickAudio()
    {
        if (SC_EVTB_Global.audioSwitch == 1)
        {
            audioManager.Play("ButtonClick");
        }
    }

    //int类型转换为时间戳
    public static DateTime ConvertIntDateTime(double timestamp)
    {
        // Inverse of ConvertDateTimeInt: it adds the seconds to the same local-time 1970-01-01
        // start.
        DateTime startTime = TimeZone.CurrentTimeZone.ToLocalTime(new System.DateTime(1970, 1, 1, 0, 0, 0));
        Debug.Log(startTime);
        return startTime.AddSeconds(timestamp);

    }
    //时间戳int类型
    public static double ConvertDateTimeInt(System.DateTime time)
    {
        // Seconds from 1970-01-01, converted to local time, up to the given time. Callers cast the
        // result to int.
        System.DateTime startTime = TimeZone.CurrentTimeZone.ToLocalTime(new System.DateTime(1970, 1, 1));
        return (time - startTime).TotalSeconds;
    }

    /// <summary>
    /// 打开Ui界面
    /// </summary>
    public void OpenUI(GameObject obj)
    {
        // Opening only tweens the scale to 1 over 0.3 seconds, independent of timeScale, so panels
        // open while the game is paused. The panel's active state is not changed.
        DOTween.To(() => obj.transform.localScale, x => obj.transform.localScale = x, Vector3.one, 0.3f).SetUpdate(UpdateType.Normal, true);
    }
    /// <summary>
    /// 关闭Ui界面 
    /// </summary>
    public void CloseUI(GameObject obj)
    {
        // Closing tweens the scale to 0 over 0.3 seconds; the panel stays active and is only
        // scaled out of sight.
        DOTween.To(() => obj.transform.localScale, x => obj.transform.localScale = x, Vector3.zero, 0.3f).SetUpdate(UpdateType.Normal, true);
    }
}
