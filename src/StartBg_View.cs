/*
 * Drives the race screen of a slot-car style game: it resets the per-player ranking rows, shows
 * the chosen rule, and runs the ready and countdown animations. It also keeps the race clock in
 * Update and refreshes lap, time, fuel and pit-stop readouts as other code reports them. Buttons
 * and timers turn into events on the injected dispatcher, and Bluetooth commands go through
 * ConnectBluetoothTool, some of them only on the Windows player. A second flow opens the speed,
 * fuel and brake panels, which share one player-selection panel; changePlayerAttributes records
 * which panel opened it until confirm. Most fields are scene references found by fixed child
 * indices, so the prefab hierarchy must keep that layout.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using DG.Tweening;
using strange.extensions.context.api;
using strange.extensions.dispatcher.eventdispatcher.api;
using UnityEngine;
using UnityEngine.UI;

public class StartBg_View : strange.extensions.mediation.impl.View
{
    public GameObject backBtn;

    /// <summary>
    /// Ranking rows, one per car slot. Child 0 is the name, 1 the team, 2 the head icon, 4 the fuel
    /// group (0 bar image, 1 percent text, 2 pit count), 6 laps, 7 best lap, 8 last lap and 9 total
    /// time.
    /// </summary>
    public List<GameObject> playerList;
    /// <summary>
    /// Entries in the selection panel, matched by position: child 1 is the selected mark, and child
    /// 2/0 holds the handle number that GetPlayerHeadInfo compares against.
    /// </summary>
    public List<GameObject> selectPlayerList;
    public Transform playerRankData;
    public GameObject[] playerRankBg;
    public Text currentGameName;
    public Text currentGameTotalTime;

    // 是否处于备战计时界面
    [HideInInspector]
    public bool isReadyTiming = true;
    [HideInInspector]
    public bool isStartBg = true;
    public GameObject RankingBGScene;
    public GameObject lastBgUnLock;
    /// <summary>
    /// Blank head sprite that OnInItPlayerList puts on every row before real players are filled in.
    /// </summary>
    public Sprite temp; 
    private ChangePlayerAttributes changePlayerAttributes;

    [Inject(ContextKeys.CONTEXT_DISPATCHER)]
    public IEventDispatcher dispatcher { get; set; }
    [Inject]
    public GameRuleModel gamerule { get; set; }
    [Inject]
    public AudioManager audioManager { get; set; }

    public GameObject speedChangeUI;
    public Text speedText;
    public GameObject oilChangeUI;
    public Text oilText;
    public GameObject brakeChangeUI;
    public Text brakeText;
    // 用作刹车系统ui显示的透明背景块
    public GameObject brakeBg;

    public GameObject selectPlayerUI;

    public GameObject speedPoint;
    /// <summary>
    /// Needle angles in degrees for speed levels 1 to 10, indexed by level minus one; level 3 turns
    /// the needle to 34.
    /// </summary>
    public int[] speedCount = new int[10] { 65, 48, 34, 17, 0, -18, -35, -51, -68, -82 };


    public GameObject countDownPanel;
    public Transform[] countDownTweenPos;
    public Image[] countDownBG;
    public Text countDownTipsStart;
    public Image countDownCotent;
    public Sprite[] countImage;
    public Sprite readyImage;
    public GameObject readyGameBtn;

    /// <summary>
    /// Two scrolling background tweens of the countdown panel; StartCountDownBGTween replaces them
    /// each cycle.
    /// </summary>
    private Tweener[] bgTweener = new Tweener[2];
    private Tweener textTweener;
    /// <summary>
    /// Every name/team blink tween created since the last OnInItPlayerList, kept so that method can
    /// pause all of them even after slots 2 to 5 of bgPlayerCompleteTweener were overwritten.
    /// </summary>
    private List<Tweener> startInItTweener = new List<Tweener>();
    /// <summary>
    /// Slots 2 to 5 hold the finish blink of the name and team texts; slots index+6 and index+14
    /// hold the fade-out and fade-in of car index's fuel bar in the pit. For car indices 0 to 7
    /// that reaches slot 21.
    /// </summary>
    private Tweener[] bgPlayerCompleteTweener = new Tweener[22];
    /// <summary>
    /// Remaining seconds in a timed race or elapsed seconds in a lap race, chosen by isTimeType.
    /// </summary>
    private float second = 0;
    [HideInInspector]
    public bool isGameOver = false;
    [HideInInspector]
    public bool isStartTime = false;
    /// <summary>
    /// True for rule type "1" (timed race, counts down), false for "0" (lap race, counts up); set
    /// in OnShowGameRuleInfo.
    /// </summary>
    private bool isTimeType;
    /// <summary>
    /// Keeps OnStartCountDownButtonClick from sending OnStartGame twice; cleared by
    /// OnInItPlayerList and OnRunAwayView.
    /// </summary>
    private bool isDownStartGame = false;
    /// <summary>
    /// Value of second at the last Bluetooth rule sync; 0 means none has been sent yet this race,
    /// so OnInItPlayerList must reset it.
    /// </summary>
    private float lastSyncedSecond = 0;

    [HideInInspector]
    public string[] carSound = new string[8] { "0", "0", "0", "0", "0", "0", "0", "0" };
    public string finishcardata = "0,0,0,0,0,0,0,0";

    // 选择结果界面
    public RectTransform oilImage;
    /// <summary>
    /// Fuel graphic heights for levels 1 to 10, indexed by level minus one; level 4 gives height
    /// 126.
    /// </summary>
    public int[] oilCount = { 66,86,106,126,146,166,186,206,226,246 };

    #region 退出游戏流程相关

    /// <summary>
    /// 备战计时界面：退出一场---返回选中车手界面
    /// </summary>
    public void BackToWaitPlayerBG()
    {
        // Pausing, not killing, stops the scrolling; OnReadyButtonClick kills and rebuilds these
        // tweens on the next start.
        bgTweener[0].Pause();
        bgTweener[1].Pause();
        audioManager.Play("ButtonClick");
        lastBgUnLock.SetActive(true);
        isStartTime = false;
        SC_BGMController._instance.CloseBGM();
        isReadyTiming = true;
        isStartBg = true;

        // Dispatched last, after the local flags are back to the waiting state.
        this.dispatcher.Dispatch(IocMediator_Event.OnGameCrashStop);
    }
    #endregion

    #region 游戏流程相关

    private void Update()
    {
        // The clock runs only while isStartTime is set and the active scene is "StartBg"; no code
        // in this class sets isStartTime to true.
        if (isStartTime && Aries_ChangeScene._instance.currentScene.name.Equals("StartBg"))
        {
            if (isTimeType)
            {
                // Timed race: counts down by frame time. The race ends once 0.5 s or less remain,
                // so a 60 s rule finishes after about 59.5 s.
                second -= Time.deltaTime;
                if (second > 0.5f)
                {
                    currentGameTotalTime.text = SC_TimeUtil._instance.GetSecondStringForHour(second);
                    if (Application.platform == RuntimePlatform.WindowsPlayer)
                    {
                        // The first sync goes out at once; later ones only after the clock drops
                        // by at least 0.5 s, so the device gets the remaining seconds, rounded
                        // (58.4 becomes "58"), about twice a second rather than once per frame.
                        if (lastSyncedSecond == 0)
                        {
                            ConnectBluetoothTool._instance.SettingGameRule(gamerule.currentRuleType, second.ToString("0"));
                            lastSyncedSecond = second;
                        }
                        else
                        {
                            if (lastSyncedSecond - second >= 0.5f)
                            {
                                ConnectBluetoothTool._instance.SettingGameRule(gamerule.currentRuleType, second.ToString("0"));
                                lastSyncedSecond = second;
                            }
                        }
                    }
                }
                else
                {
                    currentGameTotalTime.text = "00:00:00.000";
                    // Clearing isStartTime first makes this finish branch run in one frame only.
                    isStartTime = false;
                    ConnectBluetoothTool._instance.isResetGame = false;
                    if (Application.platform == RuntimePlatform.WindowsPlayer)
                    {
                        // Started by name so StopAllCoroutines in OnRunAwayView can also stop it.
                        StartCoroutine("InvokeCounterClearanceOne");
                    }
                    SC_BGMController._instance.CloseBGM();
                    audioManager.Play("GameFinish");
                    this.dispatcher.Dispatch(IocMediator_Event.OnGameOver, RankingBGScene);
                }
            }
            else
            {
                // Lap race: counts up until other code sets isGameOver, then records the displayed
                // total in SC_Global before announcing game over.
                if (!isGameOver)
                {
                    second += Time.deltaTime;
                    currentGameTotalTime.text = SC_TimeUtil._instance.GetSecondStringForHour(second);
                }
                else
                {
                    Debug.LogError("比赛结束，停止计时");
                    isStartTime = false;
                    ConnectBluetoothTool._instance.isResetGame = false;
                    SC_BGMController._instance.CloseBGM();
                    audioManager.Play("GameFinish");
                    SC_Global.currentTotalTime = currentGameTotalTime.text;
                    this.dispatcher.Dispatch(IocMediator_Event.OnGameOver, RankingBGScene);
                }
            }
        }
    }

    /// <summary>
    /// Repeats the same counter command ten times at 0.2 s intervals, about two seconds in all.
    /// </summary>
    IEnumerator InvokeCounterClearanceOne()
    {
        for (int i = 0; i < 10; i++)
        {
            ConnectBluetoothTool._instance.CounterClearance2("1,1,1,1,1,1,1,1");
            yield return new WaitForSeconds(0.2f);
        }
    }

    // 初始化当前playerRanking 布局
    public void OnInItPlayerList(int count)
    {
        // Prepares the rows for count players: stops old blinks, blanks every row, then hides rows
        // from count onward. It also builds the per-slot flag string sent to the counter device.
        ConnectBluetoothTool._instance.isResetGame = false;
        readyGameBtn.SetActive(true);
        isDownStartGame = false;
        Aries_TweenTools._instance.Restart();
        lastSyncedSecond = 0;
        // Pauses every recorded blink tween and all 22 slots, then empties the list so it does not
        // keep growing from race to race.
        if (startInItTweener != null)
        {
            Debug.LogWarning(startInItTweener.Count + ":::停止车手头像闪动动画");
            for (int i = 0; i < startInItTweener.Count; i++)
            {
                startInItTweener[i].Pause();
            }
            for (int i = 0; i < bgPlayerCompleteTweener.Length; i++)
            {
                bgPlayerCompleteTweener[i].Pause();
            }
            startInItTweener.Clear();
        }

        for (int i = 0; i < playerList.Count; i++)
        {
            playerList[i].SetActive(true);
            playerRankBg[i].SetActive(true);

            playerList[i].transform.GetChild(0).GetComponent<Text>().text = "";
            playerList[i].transform.GetChild(1).GetComponent<Text>().text = "";
            // Fields here go back to the values the rest of the class expects at start: pit count
            // "0" for int.Parse in ShowCarEnterOilView, 80% fuel, and white colors that the blink
            // tweens changed.
            playerList[i].transform.GetChild(2).GetChild(0).GetChild(0).GetComponentInChildren<Image>().sprite = temp;
            playerList[i].transform.GetChild(4).GetChild(2).GetComponent<Text>().text = "0";
            playerList[i].transform.GetChild(7).GetComponent<Text>().text = "00:00.000";
            playerList[i].transform.GetChild(8).GetComponent<Text>().text = "00:00.000";
            playerList[i].transform.GetChild(9).GetComponent<Text>().text = "00:00:00.000";
            playerList[i].transform.GetChild(4).GetChild(1).GetComponent<Text>().text = "80%";
            playerList[i].transform.GetChild(4).GetChild(0).GetComponent<Image>().fillAmount = 0.8f;
            playerList[i].transform.GetChild(4).GetChild(0).GetComponent<Image>().color = Color.white;
            playerList[i].transform.GetChild(0).GetComponent<Text>().color = Color.white;
            playerList[i].transform.GetChild(1).GetComponent<Text>().color = Color.white;
        }
        carSound = new string[8] { "0", "0", "0", "0", "0", "0", "0", "0" };

        // Slots without a player are flagged "1"; with count 5 the string becomes
        // "0,0,0,0,0,1,1,1". carSound has eight entries, so this loop assumes playerList has at
        // most eight rows.
        for (int i = count; i < playerList.Count; i++)
        {
            carSound[i] = "1";
        }
        finishcardata = "";
        // Joins the flags with commas, leaving none after the last entry.
        for (int i = 0; i < carSound.Length; i++)
        {
            if (i == carSound.Length - 1)
            {
                finishcardata += carSound[i];
            }
            else
            {
                finishcardata += carSound[i] + ",";
            }
        }
        if (Application.platform == RuntimePlatform.WindowsPlayer)
        {
            StartCoroutine("StartViewCounterClearanceTwo");
        }
        for (int i = count; i < playerList.Count; i++)
        {
            playerList[i].SetActive(false);
            playerRankBg[i].SetActive(false);
        }
    }
    /// <summary>
    /// Like InvokeCounterClearanceOne, but sends the per-slot string from OnInItPlayerList ten
    /// times at 0.2 s intervals.
    /// </summary>
    IEnumerator StartViewCounterClearanceTwo()
    {
        for (int i = 0; i < 10; i++)
        {
            ConnectBluetoothTool._instance.CounterClearance2(finishcardata);
            yield return new WaitForSeconds(0.2f);
        }

    }

    // 显示当前规则名称：
    // 当RuleType 为 0时，为计圈类型，unit代表圈数，mode代表是否按时结束比赛
    // 当RuleType 为 1时，为计时类型，unit代表时长，mode无意义
    public void OnShowGameRuleInfo(string gameName, string currentRuleType, string currentRuleUnit, string currentRuleMode)
    {
        currentGameName.text = gameName;
        // Any type other than "1" or "0" leaves isTimeType, second and the clock text as they
        // were.
        if (currentRuleType == "1")
        {
            isTimeType = true;
            // For a timed race the unit is the length in seconds and becomes the starting
            // countdown value; a ".000" millisecond part is added to the helper's output.
            second = Convert.ToSingle(currentRuleUnit);
            currentGameTotalTime.text = SC_TimeUtil._instance.GetSecondStringForHour(second)+".000";
        }
        else if (currentRuleType == "0")
        {
            isTimeType = false;
            second = 0;
            currentGameTotalTime.text = "00:00:00.000";
        }
    }

    /// <summary>
    /// 显示当前选中玩家的头像，名字，团队、
    /// 计时模式时，currentRuleUnit无意义
    /// 计圈模式时，currentRuleUnit代表圈数
    /// </summary>
    public void OnShowPlayerInfo(string name, string team, Sprite headicon, int index, string currentRuleUnit)
    {
        // Clears isGameOver so the lap-race clock in Update can run again.
        isGameOver = false;
        // Writes through the children of playerRankData at index, not through playerList.
        playerRankData.GetChild(index).GetChild(0).GetComponent<Text>().text = name;
        playerRankData.GetChild(index).GetChild(1).GetComponent<Text>().text = team;
        playerRankData.GetChild(index).GetChild(2).GetChild(0).GetChild(0).GetComponentInChildren<Image>().sprite = headicon;
        if (!isTimeType)
        {
            // Lap races show "0/total laps", timed races a plain lap count.
            playerRankData.GetChild(index).GetChild(6).GetComponent<Text>().text = 0 + "/" + currentRuleUnit;
        }
        else
        {
            playerRankData.GetChild(index).GetChild(6).GetComponent<Text>().text = "0";
        }
    }


    /// <summary>
    /// 备战计时界面：退出一场---返回选中车手界面
    /// </summary>
    public void OnBackToWaitPlayerBG()
    {
        audioManager.Play("ButtonClick");
        readyGameBtn.SetActive(true);
    }

    // 开始比赛按钮点击
    public void OnReadyButtonClick()
    {
        audioManager.Play("Ding");
        // Sends OnReadyGame, then shows the panel with the ready sprite, hides the start button
        // and restarts both looping animations.
        this.dispatcher.Dispatch(IocMediator_Event.OnReadyGame);
        countDownPanel.SetActive(true);
        countDownCotent.sprite = readyImage;
        countDownCotent.SetNativeSize();
        countDownTipsStart.transform.parent.gameObject.SetActive(true);
        readyGameBtn.SetActive(false);
        // Killing the old tweens before starting new ones stops two scroll loops or two blink
        // loops from running at once after repeated starts.
        bgTweener[0].Kill();
        bgTweener[1].Kill();
        StartCountDownBGTween();
        textTweener.Kill();
        StartCountDownTextTween();

    }

    /// <summary>
    /// Aborts a start in progress: hides the countdown, re-enables the start button, clears the
    /// start guard, stops this view's coroutines (countdown and counter commands), halts the
    /// scrolling and music, and mutes a leftover one-shot sound.
    /// </summary>
    public void OnRunAwayView()
    {
        countDownPanel.SetActive(false);
        readyGameBtn.SetActive(true);
        ConnectBluetoothTool._instance.isResetGame = false;
        isDownStartGame = false;
        this.dispatcher.Dispatch(IocMediator_Event.OnGameCrashStop);
        StopAllCoroutines();
        bgTweener[0].Pause();
        bgTweener[1].Pause();
        isReadyTiming = true;
        isStartBg = true;
        SC_BGMController._instance.CloseBGM();
        // GameObject.Find returns only an active object, and only the first one with this name
        // gets volume 0.
        if (GameObject.Find("One shot audio"))
        {
            GameObject.Find("One shot audio").GetComponent<AudioSource>().volume = 0;
        }
    }

    public void OnStartCountDownButtonClick()
    {
        // Sends OnStartGame only once per race, and only while the Bluetooth tool allows a start.
        if (!isDownStartGame && ConnectBluetoothTool._instance.isOnClickStartGame)
        {
            this.dispatcher.Dispatch(IocMediator_Event.OnStartGame);
            isDownStartGame = true;
        }
    }

    // 开始比赛的倒计时动画
    public void OnStartDoTween()
    {
        audioManager.Play("CountDown");        
        countDownTipsStart.transform.parent.gameObject.SetActive(false);
        StartCoroutine(StartCountDown());
    }
    IEnumerator StartCountDown()
    {
        // Shows six countdown sprites, one per second, so countImage needs at least six entries;
        // after about six seconds the scrolling stops and the panel hides.
        for (int i = 0; i < 6; i++)
        {
            countDownCotent.sprite = countImage[i];
            countDownCotent.SetNativeSize();
            yield return new WaitForSeconds(1f);
        }
        bgTweener[0].Pause();
        bgTweener[1].Pause();
        countDownPanel.SetActive(false);
    }

    public void StartCountDownBGTween()
    {
        // Snaps the two backgrounds to their start points, then moves background 0 from point 1 to
        // point 2 and background 1 from point 0 to point 1 over 5 s at constant speed. Background
        // 1's completion calls this method again, so the scroll repeats until the tweens are
        // paused or killed.
        countDownBG[0].transform.localPosition = countDownTweenPos[1].localPosition;
        countDownBG[1].transform.localPosition = countDownTweenPos[0].localPosition;

        bgTweener[0] = countDownBG[0].transform.DOMove(countDownTweenPos[2].position, 5f).SetEase(Ease.Linear);
        bgTweener[1] = countDownBG[1].transform.DOMove(countDownTweenPos[1].position, 5f).SetEase(Ease.Linear).OnComplete(StartCountDownBGTween);
    }

    public void StartCountDownTextTween()
    {
        // Fades the tip text to transparent in one second; with StartCountDownTextTweenBack it
        // loops forever, and each half replaces textTweener so Kill hits the running half.
        textTweener = DOTween.To(() => countDownTipsStart.color, x => countDownTipsStart.color = x, new Color(1, 1, 1, 0), 1).OnComplete(StartCountDownTextTweenBack);
    }

    public void StartCountDownTextTweenBack()
    {
        // Second half of the blink: back to opaque in one second, then fades out again.
        textTweener = DOTween.To(() => countDownTipsStart.color, x => countDownTipsStart.color = x, new Color(1, 1, 1, 1), 1).OnComplete(StartCountDownTextTween);
    }
    #endregion
    #region 游戏中的计时

    // 开始比赛按钮点击
    public void TestStartOnClick()
    {
        // Sends OnStartGame without the isDownStartGame and Bluetooth checks in
        // OnStartCountDownButtonClick.
        this.dispatcher.Dispatch(IocMediator_Event.OnStartGame);
    }

    /// <summary>
    /// Refreshes one row from counter data. Times come in milliseconds; a best lap of 65432 is
    /// shown as 65.432 s. currentTotleTime is a string of milliseconds.
    /// </summary>
    public void ShowCurrentPlayerStatusUI(int index, int RingNum, int bestRingTime, int lastTime, string currentRuleUnit, string currentTotleTime)
    {
        //球员当前圈数文字
        if (RingNum > 0)
        {

            // The shown lap count is RingNum minus one; zero or a negative RingNum shows no laps
            // done.
            if (!isTimeType)
            {
                playerList[index].transform.GetChild(6).GetComponent<Text>().text = (RingNum - 1) + "/" + currentRuleUnit;
            }
            else
            {
                playerList[index].transform.GetChild(6).GetComponent<Text>().text = (RingNum - 1).ToString();
            }
        }
        else
        {
            if (!isTimeType)
            {
                playerList[index].transform.GetChild(6).GetComponent<Text>().text = 0 + "/" + currentRuleUnit;
            }
            else
            {
                playerList[index].transform.GetChild(6).GetComponent<Text>().text = "0";
            }
        }

        //球员最佳计时文字
        playerList[index].transform.GetChild(7).GetComponent<Text>().text = SC_TimeUtil._instance.GetSecondString(Convert.ToSingle(bestRingTime) / 1000);

        //球员上圈计时文字
        playerList[index].transform.GetChild(8).GetComponent<Text>().text = SC_TimeUtil._instance.GetSecondString(Convert.ToSingle(lastTime) / 1000);

        //球员总圈数计时文字
        playerList[index].transform.GetChild(9).GetComponent<Text>().text = SC_TimeUtil._instance.GetSecondStringForHour(Convert.ToSingle(currentTotleTime) / 1000);
    }

    // 刷新油量
    public void ShowCurrentOil(int index, float oil)
    {
        // oil is a 0 to 1 fraction. The bar eases to it over 0.3 s while the text changes at once;
        // 0.754 shows "75%".
        DOTween.To(() => playerList[index].transform.GetChild(4).GetChild(0).GetComponent<Image>().fillAmount, X => playerList[index].transform.GetChild(4).GetChild(0).GetComponent<Image>().fillAmount = X, oil, 0.3f).SetEase(Ease.OutQuart);
        playerList[index].transform.GetChild(4).GetChild(1).GetComponent<Text>().text = (oil * 100).ToString("0") + "%";
    }

    // 显示当前车辆进入油箱
    public void ShowCarEnterOilView(int index)
    {

        // The pit count lives only in the row text, so it is parsed, incremented and written back;
        // OnInItPlayerList resets it to "0".
        int times = int.Parse(playerList[index].transform.GetChild(4).GetChild(2).GetComponent<Text>().text);
        times += 1;
        playerList[index].transform.GetChild(4).GetChild(2).GetComponent<Text>().text = times.ToString();
        ShowCarEnterOilViewDoTween(index);
        // Copies the new count to every player whose handle id equals index + 1, handle ids being
        // one-based.
        for (int i = 0; i < SC_Global.players.Count; i++)
        {
            if (SC_Global.players[i].playerHandleID == index + 1)
            {
                SC_Global.players[i].playerEnterOilNumber = times.ToString();
            }
        }
        // Plays a per-car pit sound, "CarInPit1" for index 0.
        audioManager.Play("CarInPit" + (index + 1).ToString());

    }
    // 显示当前车辆结束进入油箱
    public void ShowCarLeaveOilView(int index)
    {
        // Pauses whichever half of the pit blink is running, then forces the bar opaque white,
        // because a pause can leave it partly transparent.
        bgPlayerCompleteTweener[index + 6].Pause();
        bgPlayerCompleteTweener[index + 14].Pause();
        playerList[index].transform.GetChild(4).GetChild(0).GetComponent<Image>().color = Color.white;
        Debug.Log("Car" + index + " TwneerObject To Pause --- Color To White ******************************");
    }

    /// <summary>
    /// Fades car index's fuel bar out in 0.6 s; its completion starts the fade back in, which
    /// restarts this, so the bar blinks until ShowCarLeaveOilView pauses it.
    /// </summary>
    public void ShowCarEnterOilViewDoTween(int index)
    {
        bgPlayerCompleteTweener[index + 6] = DOTween.To(() => playerList[index].transform.GetChild(4).GetChild(0).GetComponent<Image>().color, x => playerList[index].transform.GetChild(4).GetChild(0).GetComponent<Image>().color = x, new Color(1, 1, 1, 0), 0.6f).OnComplete(() => ShowCarEnterOilViewDoTweenBack(index));
        Debug.Log("Car Into ... ... Car === " + index + " ===  Slider Color . A TO -------------------------");
    }
    public void ShowCarEnterOilViewDoTweenBack(int index)
    {
        // Fade-in half of the pit blink, stored in slot index + 14 so the leave method can find
        // it.
        bgPlayerCompleteTweener[index + 14] = DOTween.To(() => playerList[index].transform.GetChild(4).GetChild(0).GetComponent<Image>().color, x => playerList[index].transform.GetChild(4).GetChild(0).GetComponent<Image>().color = x, new Color(1, 1, 1, 1), 0.6f).OnComplete(() => ShowCarEnterOilViewDoTween(index));
        Debug.Log("Car Into ... ... Car === " + index + " ===  Slider Color . A TO ++++++++++++++++++++++++++");
    }


    /// <summary>
    /// Blinks the name and team texts of a finished player. Only the name tween chains to the other
    /// half; the team tween runs alongside without a callback. Each half-cycle adds two tweens to
    /// startInItTweener.
    /// </summary>
    public void CurrentPlayerCompleteDOTween(int index)
    {
        // Slots 2 to 5 hold only one player's blink; a later finisher overwrites them, so
        // startInItTweener is the full record.
        bgPlayerCompleteTweener[2] = DOTween.To(() => playerList[index].transform.GetChild(0).GetComponent<Text>().color, x => playerList[index].transform.GetChild(0).GetComponent<Text>().color = x, new Color(1, 1, 1, 0), 0.6f).OnComplete(() => CurrentPlayerCompleteDOTweenBack(index));
        bgPlayerCompleteTweener[3] = DOTween.To(() => playerList[index].transform.GetChild(1).GetComponent<Text>().color, x => playerList[index].transform.GetChild(1).GetComponent<Text>().color = x, new Color(1, 1, 1, 0), 0.6f);

        startInItTweener.Add(bgPlayerCompleteTweener[2]);
        startInItTweener.Add(bgPlayerCompleteTweener[3]);
    }

    /// <summary>
    /// Fade-in half of the finish blink; its name tween's completion starts the fade-out again.
    /// </summary>
    public void CurrentPlayerCompleteDOTweenBack(int index)
    {
        bgPlayerCompleteTweener[4] = DOTween.To(() => playerList[index].transform.GetChild(0).GetComponent<Text>().color, x => playerList[index].transform.GetChild(0).GetComponent<Text>().color = x, new Color(1, 1, 1, 1), 0.6f).OnComplete(() => CurrentPlayerCompleteDOTween(index));
        bgPlayerCompleteTweener[5] = DOTween.To(() => playerList[index].transform.GetChild(1).GetComponent<Text>().color, x => playerList[index].transform.GetChild(1).GetComponent<Text>().color = x, new Color(1, 1, 1, 1), 0.6f);

        startInItTweener.Add(bgPlayerCompleteTweener[4]);
        startInItTweener.Add(bgPlayerCompleteTweener[5]);
    }
    #endregion
    #region 典型一车多手也行一手多车也行
    /// <summary>
    /// 通过改变速度进入选择当前需要改变车速的车子信息
    /// </summary>
    public void OnSpeedBtnOnClick()
    {
        audioManager.Play("ButtonClick");
        // Remembers that the shared selection panel is now for speed, so the confirm buttons send
        // OnSpeed.
        changePlayerAttributes = ChangePlayerAttributes.SPEED;
        DOTween.To(() => speedChangeUI.transform.localScale, x => speedChangeUI.transform.localScale = x, Vector3.one, 0.3f);
    }

    // 速度加号按钮点击、
    public void OnSpeedAddBtnOnClick()
    {
        audioManager.Play("Ding");
        // The speed level stays in 1 to 10; at a limit only the text is rewritten. The needle
        // turns to speedCount at level minus one.
        if (SC_Global.speedtext < 10)
        {
            SC_Global.speedtext++;
            OnSpeedChangeToTween(SC_Global.speedtext - 1);
        }
        speedText.text = SC_Global.speedtext.ToString();
    }
    // 速度减号按钮点击、
    public void OnSpeedLowerBtnOnClick()
    {
        audioManager.Play("Ding");
        if (SC_Global.speedtext > 1)
        {
            SC_Global.speedtext--;
            OnSpeedChangeToTween(SC_Global.speedtext - 1);
        }
        speedText.text = SC_Global.speedtext.ToString();
    }

    /// <summary>
    /// Rotates the needle on z to the level's angle in 0.3 s with an easing that slows near the
    /// end.
    /// </summary>
    public void OnSpeedChangeToTween(int speedIndex)
    {
        speedPoint.transform.DOLocalRotate(new Vector3(0, 0, speedCount[speedIndex]), 0.3f).SetEase(Ease.OutQuart);
    }

    /// <summary>
    /// 通过改变油量进入选择当前需要改变车速的车子信息
    /// </summary>
    public void OnOilQuantityBtnOnClick()
    {
        audioManager.Play("ButtonClick");
        changePlayerAttributes = ChangePlayerAttributes.OIL;
        DOTween.To(() => oilChangeUI.transform.localScale, x => oilChangeUI.transform.localScale = x, Vector3.one, 0.3f);
    }

    // 油量加号按钮点击、
    public void OnOilAddBtnOnClick()
    {
        audioManager.Play("Ding");
        // Same 1 to 10 clamp as speed; the level picks a height from oilCount.
        if (SC_Global.oiltext < 10)
        {
            SC_Global.oiltext++;
            onOilChangeTween(SC_Global.oiltext - 1);
        }
        oilText.text = SC_Global.oiltext.ToString();
    }

    // 油量减号按钮点击、
    public void OnOilLowerBtnOnClick()
    {
        audioManager.Play("Ding");
        if (SC_Global.oiltext > 1)
        {
            SC_Global.oiltext--;
            onOilChangeTween(SC_Global.oiltext - 1);
        }
        oilText.text = SC_Global.oiltext.ToString();
    }

    /// <summary>
    /// 油量背景尺寸变动 需要将油量值作为增量之后再看是多少
    /// </summary>
    /// <param name="oilIndex"></param>
    public void onOilChangeTween(int oilIndex)
    {
        // Keeps the width at 210 and eases the height to the level's value; level 1 gives 66,
        // level 10 gives 246.
        DOTween.To(() => oilImage.sizeDelta, x => oilImage.sizeDelta = x, new Vector2(210f, oilCount[oilIndex]), 0.3f).SetEase(Ease.OutQuart);
    }

    /// <summary>
    /// 通过改变刹车进入选择当前需要改变车速的车子信息
    /// </summary>
    public void OnBrakeBtnOnClick()
    {
        audioManager.Play("ButtonClick");
        changePlayerAttributes = ChangePlayerAttributes.BRAKE;
        DOTween.To(() => brakeChangeUI.transform.localScale, x => brakeChangeUI.transform.localScale = x, Vector3.one, 0.3f);
    }

    // 刹车加号按钮点击、
    public void OnBrakeAddBtnOnClick()
    {
        audioManager.Play("Ding");
        // The brake level is shown as lit blocks: after raising it to n, children 0 to n-1 of
        // brakeBg are active. brakeBg needs ten children.
        if (SC_Global.braketext < 10)
        {
            SC_Global.braketext++;
            for (int i = 0; i < SC_Global.braketext; i++)
            {
                brakeBg.transform.GetChild(i).gameObject.SetActive(true);
            }
        }
        brakeText.text = SC_Global.braketext.ToString();
    }

    // 刹车减号按钮点击、
    public void OnBrakeLowerBtnOnClick()
    {
        audioManager.Play("Ding");
        if (SC_Global.braketext > 1)
        {
            SC_Global.braketext--;
            // Turns off children 9 down to the new level; going to 4 disables children 9 to 4 and
            // leaves 0 to 3 lit.
            for (int i = 9; i > SC_Global.braketext - 1; i--)
            {
                brakeBg.transform.GetChild(i).gameObject.SetActive(false);
            }
        }
        brakeText.text = SC_Global.braketext.ToString();
    }


    // 选择车手界面的操作
    public void OnNextBtnOnClick(GameObject currentSceneBg)
    {
        // Shows the selection panel, shrinks the calling panel to zero scale, clears old selection
        // marks and loads head icons.
        audioManager.Play("ButtonClick");
        DOTween.To(() => selectPlayerUI.transform.localScale, x => selectPlayerUI.transform.localScale = x, Vector3.one, 0.3f);
        DOTween.To(() => currentSceneBg.transform.localScale, x => currentSceneBg.transform.localScale = x, Vector3.zero, 0.3f);
        InitSelectPlayerBg();
        GetPlayerHeadInfo();
    }

    public void InitSelectPlayerBg()
    {
        for (int i = 0; i < selectPlayerList.Count; i++)
        {
            selectPlayerList[i].transform.GetChild(1).gameObject.SetActive(false);
        }
    }

    public void GetPlayerHeadInfo()
    {
        // Matches each player to a panel entry whose label text equals the player's handle id;
        // entries with no match keep their current sprite.
        for (int i = 0; i < SC_Global.players.Count; i++)
        {
            for (int k = 0; k < selectPlayerList.Count; k++)
            {
                if (SC_Global.players[i].playerHandleID.ToString() == selectPlayerList[k].transform.GetChild(2).GetChild(0).GetComponent<Text>().text)
                {
                    selectPlayerList[k].transform.GetChild(0).GetChild(0).GetComponent<Image>().sprite = SC_Global.players[i].playerHeadIconSprite;
                }
            }
        }
    }

    public void OnChoiceOneHeadOnClick(GameObject ChoiceOneBg)
    {
        audioManager.Play("ButtonClick");
        // Toggles the mark that OnSureBtnOnClick reads to find selected players.
        ChoiceOneBg.SetActive(!ChoiceOneBg.activeSelf);
    }

    // 确定界面的逻辑
    public void OnSureBtnOnClick()
    {
        audioManager.Play("ButtonClick");
        StringBuilder selectPlayerID = new StringBuilder();
        // Selected entries are joined as one-based positions with no separator; entries 1, 3 and 4
        // give "134".
        for (int i = 0; i < selectPlayerList.Count; i++)
        {
            if (selectPlayerList[i].transform.GetChild(1).gameObject.activeSelf)
            {
                selectPlayerID.Append(i + 1);
            }
        }

        // The event depends on the panel that opened the selection; with NULL nothing is sent, but
        // the panel still closes.
        switch (changePlayerAttributes)
        {
            case ChangePlayerAttributes.SPEED:
                this.dispatcher.Dispatch(IocMediator_Event.OnSpeed, selectPlayerID.ToString());
                break;
            case ChangePlayerAttributes.OIL:
                this.dispatcher.Dispatch(IocMediator_Event.OnOilQuantity, selectPlayerID.ToString());
                break;
            case ChangePlayerAttributes.BRAKE:
                this.dispatcher.Dispatch(IocMediator_Event.OnBrake, selectPlayerID.ToString());
                break;
            case ChangePlayerAttributes.NULL:
                break;
            default:
                break;
        }
        DOTween.To(() => selectPlayerUI.transform.localScale, x => selectPlayerUI.transform.localScale = x, Vector3.zero, 0.3f);
    }


    public void OnChooseAllBtnOnClick()
    {
        audioManager.Play("ButtonClick");

        // Sends the same event as confirm, but with an empty string in place of selected
        // positions.
        switch (changePlayerAttributes)
        {
            case ChangePlayerAttributes.SPEED:
                this.dispatcher.Dispatch(IocMediator_Event.OnSpeed, "");
                break;
            case ChangePlayerAttributes.OIL:
                this.dispatcher.Dispatch(IocMediator_Event.OnOilQuantity, "");
                break;
            case ChangePlayerAttributes.BRAKE:
                this.dispatcher.Dispatch(IocMediator_Event.OnBrake, "");
                break;
            case ChangePlayerAttributes.NULL:
                break;
            default:
                break;
        }
        DOTween.To(() => selectPlayerUI.transform.localScale, x => selectPlayerUI.transform.localScale = x, Vector3.zero, 0.3f);
    }
    #endregion
}

/// <summary>
/// Which attribute the shared selection panel applies; NULL is the field's default until a speed,
/// fuel or brake button is pressed, and makes confirm send nothing.
/// </summary>
public enum ChangePlayerAttributes
{
    NULL,
    SPEED,
    OIL,
    BRAKE
}
