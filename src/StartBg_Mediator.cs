/*
 * Mediator of the race screen: fills the rows from SC_Global.players and the current game rule,
 * sends start, run-away and game-over packets, keeps each player's lap crossings and ranking,
 * ends a lap-mode race, and passes speed, oil and brake settings to the track.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using LitJson;
using strange.extensions.context.api;
using strange.extensions.dispatcher.eventdispatcher.api;
using strange.extensions.mediation.impl;
using UnityEngine;

/// <summary>
/// Keeps no state of its own: race data lives on the PlayerInfoDataModel entries of
/// SC_Global.players and in flags of the injected view, which every handler below reads and writes.
/// </summary>
public class StartBg_Mediator : Mediator
{
    [Inject(ContextKeys.CONTEXT_DISPATCHER)]
    public IEventDispatcher dispatcher { get; set; }
    [Inject]
    public StartBg_View startBg_View { get; set; }
    [Inject]
    public GameRuleModel gamerule { get; set; }

    public override void OnRegister()
    {
        // Each listener here has a matching RemoveListener in OnRemove; keep both lists in step
        // when adding an event.
        dispatcher.AddListener(IocMediator_Event.OnInitStartBgScene, OnInitStartBgScene);
        dispatcher.AddListener(IocMediator_Event.OnReadyGame, OnReadyGame);
        dispatcher.AddListener(IocMediator_Event.OnStartGame, OnStartGame);
        dispatcher.AddListener(IocMediator_Event.OnReadTimeCallBack, OnReadTimeCallBack);
        dispatcher.AddListener(IocMediator_Event.OnGameCrashStop, OnGameCrashStop);
        dispatcher.AddListener(IocMediator_Event.OnGameOver, OnGameOver);
        dispatcher.AddListener(IocMediator_Event.OnSpeed, OnSpeed);
        dispatcher.AddListener(IocMediator_Event.OnOilQuantity, OnOilQuantity);
        dispatcher.AddListener(IocMediator_Event.OnBrake, OnBrake);
    }

    public override void OnRemove()
    {
        dispatcher.RemoveListener(IocMediator_Event.OnInitStartBgScene, OnInitStartBgScene);
        dispatcher.RemoveListener(IocMediator_Event.OnReadyGame, OnReadyGame);
        dispatcher.RemoveListener(IocMediator_Event.OnStartGame, OnStartGame);
        dispatcher.RemoveListener(IocMediator_Event.OnReadTimeCallBack, OnReadTimeCallBack);
        dispatcher.RemoveListener(IocMediator_Event.OnGameCrashStop, OnGameCrashStop);
        dispatcher.RemoveListener(IocMediator_Event.OnGameOver, OnGameOver);
        dispatcher.RemoveListener(IocMediator_Event.OnSpeed, OnSpeed);
        dispatcher.RemoveListener(IocMediator_Event.OnOilQuantity, OnOilQuantity);
        dispatcher.RemoveListener(IocMediator_Event.OnBrake, OnBrake);
    }

    //初始化比赛界面
    public void OnInitStartBgScene()
    {
        startBg_View.OnInItPlayerList(SC_Global.players.Count);
        startBg_View.OnShowGameRuleInfo(gamerule.currentGameName, gamerule.currentRuleType, gamerule.currentRuleUnit, gamerule.currentRuleMode);
        for (int i = 0; i < SC_Global.players.Count; i++)
        {
            PlayerInfoDataModel p = SC_Global.players[i];
            // Clears each player's crossings, count and total so a restarted race (OnGameCrashStop
            // calls this method) begins from nothing; the row index is the handle ID minus one, so
            // handle 1 fills row 0.
            p.playerEachCirclelTime = new List<string>();
            p.playerRingNum = 0;
            p.playerTotalTime = "0";
            startBg_View.OnShowPlayerInfo(p.playerName, p.playerTeam, p.playerHeadIconSprite, p.playerHandleID - 1, gamerule.currentRuleUnit);
        }
    }

    public void OnReadyGame()
    {
        ConnectBluetoothTool._instance.isResetGame = true;
    }

    public void OnStartGame()
    {
        GameStartRequestPacket packet = new GameStartRequestPacket();
        packet.Msg = gamerule.currentGameID;
        BaseController.GetInstance().SendMsg(packet);
        startBg_View.OnStartDoTween();
        // OnReadTimeCallBack drops crossings until StartTiming sets isStartTime, six seconds after
        // the start tween begins.
        StartCoroutine(StartTiming());
    }

    //倒计时六秒后开始计时
    private IEnumerator StartTiming()
    {
        yield return new WaitForSeconds(6f);
        startBg_View.isStartTime = true;
        startBg_View.isReadyTiming = false;
    }

    //小车过线 {"car":"n","time":"ms"}
    public void OnReadTimeCallBack(IEvent evt)
    {
        if (!startBg_View.isStartTime)
        {
            return;
        }
        // evt.data must be a JSON string with car and time fields holding integers as text; a car
        // number that matches no player's handle ID is ignored.
        JsonData data = JsonMapper.ToObject((string)evt.data);
        int car = int.Parse(data["car"].ToString());
        PlayerInfoDataModel p = SC_Global.players.FirstOrDefault(a => a.playerHandleID == car);
        if (p == null)
        {
            return;
        }
        List<string> times = p.playerEachCirclelTime;
        // Each entry is the absolute time of one crossing, and the first crossing only starts the
        // clock. Example: times 1000, 31000, 58000 give ring count 3, total 57000 and lap times
        // 30000 then 27000, so best and last are both 27000.
        times.Add(data["time"].ToString());
        p.playerRingNum = times.Count;
        int total = int.Parse(times[times.Count - 1]) - int.Parse(times[0]);
        p.playerTotalTime = total.ToString();
        int best = 0;
        int last = 0;
        for (int i = 1; i < times.Count; i++)
        {
            last = int.Parse(times[i]) - int.Parse(times[i - 1]);
            // best 0 means no lap yet; with a single crossing the loop does not run, and best and
            // last stay 0.
            if (best == 0 || last < best)
            {
                best = last;
            }
        }
        startBg_View.ShowCurrentPlayerStatusUI(p.playerHandleID - 1, p.playerRingNum, best, last, gamerule.currentRuleUnit, p.playerTotalTime);
        RankPlayers();
        // Rule type "0" ends when completed laps (crossings minus the first) reach the rule unit,
        // so unit "3" ends on the fourth crossing. This only sets the view's flag.
        if (gamerule.currentRuleType == "0" && p.playerRingNum - 1 >= int.Parse(gamerule.currentRuleUnit))
        {
            startBg_View.isGameOver = true;
        }
    }

    //排名：圈数多者在前，圈数相同总时间短者在前
    private void RankPlayers()
    {
        // More crossings rank first, then the smaller total time, then the lower handle ID so that
        // ties get a fixed order; playerRank is zero-based and OnGameOver reports it plus one.
        List<PlayerInfoDataModel> ranked = SC_Global.players.OrderByDescending(a => a.playerRingNum)
            .ThenBy(a => int.Parse(a.playerTotalTime)).ThenBy(a => a.playerHandleID).ToList();
        for (int i = 0; i < ranked.Count; i++)
        {
            ranked[i].playerRank = i;
        }
    }

    public void OnGameCrashStop()
    {
        GameCrashStopRequestPacket packet = new GameCrashStopRequestPacket();
        packet.Msg = gamerule.currentGameID;
        BaseController.GetInstance().SendMsg(packet);
        // Cancels a pending StartTiming so that it cannot set isStartTime back to true after this
        // reset.
        StopAllCoroutines();
        startBg_View.isStartTime = false;
        OnInitStartBgScene();
    }

    public void OnGameOver(IEvent evt)
    {
        RankPlayers();
        JsonData results = new JsonData();
        results.SetJsonType(JsonType.Array);
        foreach (PlayerInfoDataModel p in SC_Global.players)
        {
            JsonData one = new JsonData();
            one["bs_id"] = p.bs_id;
            one["id"] = p.playerID;
            one["handle"] = p.playerHandleID;
            one["rank"] = p.playerRank + 1;
            // Reported laps are crossings minus the starting one, floored at 0 for a player who
            // never crossed; circle_time holds the raw crossing times joined by commas, not lap
            // durations.
            one["ring"] = Math.Max(p.playerRingNum - 1, 0);
            one["total_time"] = p.playerTotalTime;
            one["circle_time"] = string.Join(",", p.playerEachCirclelTime);
            results.Add(one);
        }
        GameOverRequestPacket packet = new GameOverRequestPacket();
        packet.Msg = results.ToJson();
        BaseController.GetInstance().SendMsg(packet);
        // evt.data must be a GameObject; the game-over packet is sent before the scene change, and
        // the ranking screen is initialised after it.
        Aries_ChangeScene._instance.ChangeScene((GameObject)evt.data);
        dispatcher.Dispatch(IocMediator_Event.OnInitRankingBgScene);
    }

    public void OnSpeed(IEvent evt)
    {
        // evt.data must be a string naming the cars; the value sent is the matching SC_Global
        // setting at the time of the call.
        ConnectBluetoothTool._instance.SettingCarAttribute("speed", (string)evt.data, SC_Global.speedtext.ToString());
    }

    public void OnOilQuantity(IEvent evt)
    {
        ConnectBluetoothTool._instance.SettingCarAttribute("oil", (string)evt.data, SC_Global.oiltext.ToString());
    }

    public void OnBrake(IEvent evt)
    {
        ConnectBluetoothTool._instance.SettingCarAttribute("brake", (string)evt.data, SC_Global.braketext.ToString());
    }
}
