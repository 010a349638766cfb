/*
 * Tracks the players who join the waiting room across six slots, numbered 0 to 5. Each incoming
 * player is put into the lowest free slot and also stored in SC_Global.players, where the handle
 * ID is the slot plus one and the rank is the slot. Three collections must stay in step:
 * playerInfos keyed by player id, playerhandleInfos keyed by slot, and handidArray holding the
 * free slots. Drag swaps and departures update all three along with the view. The init event
 * resets everything before a new waiting session.
 */
using System.Collections.Generic;
using LitJson;
using strange.extensions.context.api;
using strange.extensions.dispatcher.eventdispatcher.api;
using strange.extensions.mediation.impl;
using UnityEngine;
/// <summary>
/// 关卡玩家等待类
/// </summary>
public class WaitPlayerBG_Mediator : Mediator
{
    //变地图时的临时数据
    //记录手环ID与用户名是否插入
    //id-name
    private Dictionary<string, PlayerInfo> playerInfos = new Dictionary<string, PlayerInfo>();
    //id-playerinfo
    private Dictionary<int, PlayerInfo> playerhandleInfos = new Dictionary<int, PlayerInfo>();
    //playerShownum
    private List<int> handidArray = new List<int> { 0, 1, 2, 3, 4, 5 };
    [Inject(ContextKeys.CONTEXT_DISPATCHER)]
    public IEventDispatcher dispatcher { get; set; }
    [Inject]
    public WaitPlayerBG_View waitPlayerBG_View { get; set; }
    [Inject]
    public PlayerInfoDataModel player { get; set; }
    [Inject]
    public GameRuleModel gamerule { get; set; }
    public override void OnRegister()
    {
        dispatcher.AddListener(IocMediator_Event.OnInitWaitPlayerBgScene, OnInitWaitPlayerBgScene);
        dispatcher.AddListener(IocMediator_Event.OnPlayerInfoResponse, OnPlayerInfoResponse);
        dispatcher.AddListener(IocMediator_Event.OnSavaPlayerHeadIcon, OnSavaPlayerHeadIcon);
        dispatcher.AddListener(IocMediator_Event.OnChangeSceneToStart, OnChangeSceneToStart);
        dispatcher.AddListener(IocMediator_Event.OnChangePlayerPos, OnChangePlayerPos);
        dispatcher.AddListener(IocMediator_Event.OnDeletePlayerInfo, OnDeletePlayerInfo);
    }

    public override void OnRemove()
    {
        dispatcher.RemoveListener(IocMediator_Event.OnInitWaitPlayerBgScene, OnInitWaitPlayerBgScene);
        dispatcher.RemoveListener(IocMediator_Event.OnPlayerInfoResponse, OnPlayerInfoResponse);
        dispatcher.RemoveListener(IocMediator_Event.OnSavaPlayerHeadIcon, OnSavaPlayerHeadIcon);
        dispatcher.RemoveListener(IocMediator_Event.OnChangeSceneToStart, OnChangeSceneToStart);
        dispatcher.RemoveListener(IocMediator_Event.OnChangePlayerPos, OnChangePlayerPos);
        dispatcher.RemoveListener(IocMediator_Event.OnDeletePlayerInfo, OnDeletePlayerInfo);
    }
    //清除数据集合
    public void OnInitWaitPlayerBgScene()
    {
        // Replaces the shared player list and rebuilds every local collection, so no slot or
        // player carries over from a previous session.
        SC_Global.players = new List<PlayerInfoDataModel>();
        playerInfos.Clear();
        playerInfos = new Dictionary<string, PlayerInfo>();
        playerhandleInfos = new Dictionary<int, PlayerInfo>();
        handidArray = new List<int> { 0, 1, 2, 3, 4, 5 };
        waitPlayerBG_View.OnInitPlayerListInfo();
    }
    /// <summary>
    /// 玩家信息处理
    /// </summary>
    /// <param name="evt"></param>
    public void OnPlayerInfoResponse(IEvent evt)
    {
        // Ignores player data unless the active scene is named WaitPlayerBG.
        if (Aries_ChangeScene._instance.currentScene.name.Equals("WaitPlayerBG"))
        {
            // The payload is unescaped with Regex.Unescape before JSON parsing, so escaped
            // characters in the string become literal text first.
            PlayerInfo[] userinfos = JsonMapper.ToObject<PlayerInfo[]>(System.Text.RegularExpressions.Regex.Unescape((string)evt.data));
            //如果存在集合中直接忽略，不在集合则添加
            for (int i = 0; i < userinfos.Length; i++)
            {
                if (!playerInfos.ContainsKey(userinfos[i].id))
                {
                    // Picks the smallest free slot, starting from 5. For example, free slots
                    // {1,3,4} give slot 1. If no slot is free the value stays 5, and the Remove
                    // below changes nothing.
                    int handId = 5;
                    for (int j = 0; j < handidArray.Count; j++)
                    {
                        if (handidArray[j] < handId)
                        {
                            handId = handidArray[j];
                        }
                    }
                    int finalhandId = handId;
                    handidArray.Remove(finalhandId);
                    // The id is recorded even when all six slots are full, so a later message with
                    // the same id is treated as a duplicate.
                    playerInfos.Add(userinfos[i].id, userinfos[i]);
                    if (playerhandleInfos.Count < 6)
                    {
                        playerhandleInfos.Add(finalhandId, userinfos[i]);
                        // Replaces the injected model with the newest player. OnSavaPlayerHeadIcon
                        // later matches on this field's playerID, so it refers to the most
                        // recently added player.
                        player = new PlayerInfoDataModel();
                        player.bs_id = gamerule.currentGameID;
                        player.playerID = playerInfos[userinfos[i].id].id;
                        player.playerName = playerInfos[userinfos[i].id].name;
                        player.playerTeam = playerInfos[userinfos[i].id].team;
                        player.playerHeadIconUrl = playerInfos[userinfos[i].id].head_img;
                        // The handle ID is one-based and the rank is the zero-based slot. For
                        // example, slot 2 gives handle 3 and rank 2.
                        player.playerHandleID = finalhandId + 1;
                        player.playerEachCirclelTime = new List<string>();
                        player.playerTotalTime = "0";
                        player.playerRank = finalhandId;
                        player.playerCurrentOil = "0";
                        SC_Global.players.Add(player);
                    }
                    else
                    {
                        Debug.LogError("超出六名车手加入");
                    }
                    if (playerInfos.Count <= 6)
                    {
                        waitPlayerBG_View.OnShowPlayerInfo(userinfos[i].name, userinfos[i].team, userinfos[i].head_img, finalhandId);
                    }
                    else
                    {
                        Debug.LogError("超出六名车手加入");
                    }
                }
                else
                {
                    Debug.LogError("该车手已存在");
                }
            }
            // Shows the unlock control once, after the first player joins. The view flag prevents
            // it from being shown again.
            if (playerInfos.Count >= 1&&waitPlayerBG_View.isShowNextUnLock==false)
            {
                waitPlayerBG_View.OnShowNextUnLock();
            }
        }
        else
        {
            Debug.LogError("还未到车手扫码加入的时候");
        }
    }
    /// <summary>
    /// 当玩家头像获取后保存数据
    /// </summary>
    /// <param name="evt"></param>
    public void OnSavaPlayerHeadIcon(IEvent evt)
    {
        for (int i = 0; i < SC_Global.players.Count; i++)
        {
            if (SC_Global.players[i].playerID == player.playerID)
            {
                // Assigns the sprite to every list entry whose ID matches the most recently added
                // player.
                SC_Global.players[i].playerHeadIconSprite = (Sprite)evt.data;
            }
        }
    }
    public void OnChangeSceneToStart(IEvent evt)
    {
        // Raises the start scene's init event before switching to the scene object passed as event
        // data.
        dispatcher.Dispatch(IocMediator_Event.OnInitStartBgScene);
        Aries_ChangeScene._instance.ChangeScene((GameObject)evt.data);
    }

    /// <summary>
    /// 当玩家位置变换
    /// </summary>
    public void OnChangePlayerPos(IEvent evt)
    {
        // The data is "target,source", with both values as one-based handle IDs. The view is given
        // zero-based indexes with the source first.
        string[] poss =  ((string)evt.data).Split(',');
        waitPlayerBG_View.OnChangePlayerPos(int.Parse(poss[1])-1, int.Parse(poss[0])-1);
        // The source slot must be occupied, because the dictionary indexer throws if the key is
        // missing.
        PlayerInfo lastinfo = playerhandleInfos[int.Parse(poss[1]) - 1];
        if (playerhandleInfos.ContainsKey(int.Parse(poss[0]) - 1))
        {
            // If the target is occupied, the two entries swap. Otherwise the player moves in, the
            // source slot is freed, and the target is taken out of the free list. For example,
            // "3,1" with slot 2 empty moves slot 0 to slot 2 and frees slot 0.
            playerhandleInfos[int.Parse(poss[1]) - 1] = playerhandleInfos[int.Parse(poss[0]) - 1];
            playerhandleInfos[int.Parse(poss[0]) - 1] = lastinfo;
        }
        else
        {
            playerhandleInfos[int.Parse(poss[0]) - 1] = lastinfo;
            playerhandleInfos.Remove(int.Parse(poss[1]) - 1);
            handidArray.Remove(int.Parse(poss[0]) - 1);
            handidArray.Add(int.Parse(poss[1]) - 1);
        }
        for (int i = 0; i < SC_Global.players.Count; i++)
        {
            // Updates the shared models the same way. Two models at the source and target handles
            // swap handle and rank, while a lone source model takes handle target and rank target
            // minus one. Each branch returns after the first match.
            if (SC_Global.players[i].playerHandleID == int.Parse(poss[1]))
            {
                for (int j = 0; j < SC_Global.players.Count; j++)
                {
                    if (SC_Global.players[j].playerHandleID == int.Parse(poss[0]))
                    {
                        int handeId = SC_Global.players[i].playerHandleID;
                        int playerRank = SC_Global.players[i].playerRank;
                        SC_Global.players[i].playerHandleID = SC_Global.players[j].playerHandleID;
                        SC_Global.players[i].playerRank = SC_Global.players[j].playerRank;
                        SC_Global.players[j].playerHandleID = handeId;
                        SC_Global.players[j].playerRank = playerRank;
                        
                        return;
                    }
                }
                SC_Global.players[i].playerHandleID = int.Parse(poss[0]);
                SC_Global.players[i].playerRank = int.Parse(poss[0])-1;
                return;
            }
        }
    }

    /// <summary>
    /// 当玩家离开时，移除相应的数据
    /// </summary>
    /// <param name="evt"></param>
    public void OnDeletePlayerInfo(IEvent evt)
    {
        string message = (string)evt.data;
        // The message is a one-based handle ID, converted here to a zero-based slot that goes back
        // into the free list unless it is already there.
        int handeId = int.Parse(message) - 1;
        if (!handidArray.Contains(handeId))
        {
            handidArray.Add(handeId);
            Debug.LogError(handeId + "::加入playerListIndex");
        }
        // Runs before the model is removed from SC_Global.players, because the view only clears a
        // slot while a model with that handle still exists.
        waitPlayerBG_View.OnDelectPlayerView(int.Parse(message));
        if (playerInfos.Count != 0&&playerhandleInfos.ContainsKey(handeId))
        {
            // Must run before the slot entry is removed below, because it reads the slot's player
            // id to remove that player from playerInfos.
            playerInfos.Remove(playerhandleInfos[handeId].id);
        }
        if (playerhandleInfos.Count != 0 && playerhandleInfos.ContainsKey(handeId))
        {
            playerhandleInfos.Remove(handeId);
        }
        for (int i = 0; i < SC_Global.players.Count; i++)
        {
            if (SC_Global.players[i].playerHandleID == int.Parse(message))
            {
                SC_Global.players.Remove(SC_Global.players[i]);
                // Stops after the first match, so the loop never goes on over the list it has just
                // changed.
                return;
            }
        }
    }
    /// <summary>
    /// 玩家信息体
    /// </summary>
    public class PlayerInfo
    {
        public string id = "";
        public string name = "";
        /// <summary>
        /// 车手队名
        /// </summary>
        public string team = "";
        public string head_img = "";
    }

}
