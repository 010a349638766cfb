/*
 * Drives the main panel of a slot-car track. It listens on the context dispatcher for Bluetooth
 * scan, connect and firmware-update events, players joining and leaving, car line-crossing
 * readings and server ranking replies, and passes the results to MainPanel_View. Per-session state
 * lives in playerInfos (keyed by player id), SC_Global.users (keyed by handle 1–6),
 * playerBestTimeRank (handle to best lap) and handIDToRank (handle to display slot). A crossing
 * reading flows through OnReadTimeCallBack, ShowCurrentPlayerStatus, GetBestRingTime,
 * DictionarySort and ShowNewRankUI. OnChangeSceneToMainPanel must run before any player joins,
 * because it seeds handIDToRank. OnScanningTrack must run before OnSearchDevice, because it
 * creates bluetoothList.
 */
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using strange.extensions.mediation.impl;
using UnityEngine;
using strange.extensions.dispatcher.eventdispatcher.api;
using strange.extensions.context.api;
using LitJson;
using System.Text.RegularExpressions;
using System;
using strange.extensions.dispatcher.eventdispatcher.impl;
using System.Runtime.InteropServices;

/// <summary>
/// Holds the whole race session for up to six handles, numbered 1 to 6. Handle numbers double as
/// the car ids in crossing data and as the keys of SC_Global.users.
/// </summary>
public class MainPanel_Mediator : Mediator {
    /// <summary>
    /// The shared context dispatcher. It is used both to subscribe to every event handled here and
    /// to dispatch the follow-up rank requests in OnGetPlayerTotalRankResponse.
    /// </summary>
    [Inject(ContextKeys.CONTEXT_DISPATCHER)]
    public IEventDispatcher dispatcher { get; set; }

    [Inject]
    public MainPanel_View mainPanel_View { get; set; }

    /// <summary>
    /// Each player who joins replaces this property with a fresh model, which is then stored in
    /// SC_Global.users. After a join it holds the last player added, not the injected instance.
    /// </summary>
    [Inject]
    public UserUseTrackDataModel userData { get; set; }

    /// <summary>
    /// Players currently on the track, keyed by server id. OnUserUseTrackResponse caps it at six
    /// entries, and membership here decides whether a join or exit is processed at all.
    /// </summary>
    Dictionary<string, PlayerInfo> playerInfos = new Dictionary<string, PlayerInfo>();

    /// <summary>
    /// A joining player gets the value 10000000, so they sort behind anyone with a recorded lap
    /// until their own first lap lands. An exit removes the handle's entry.
    /// </summary>
    private Dictionary<int, int> playerBestTimeRank = new Dictionary<int, int>();//记录对应车手的最小圈时间，进行排序

    /// <summary>
    /// ShowNewRankUI only ever swaps two values, so after the seeding in OnChangeSceneToMainPanel
    /// the values stay a permutation of 1 to 6. Every handle keeps exactly one slot, even if it has
    /// no player.
    /// </summary>
    private Dictionary<int, int> handIDToRank = new Dictionary<int, int>();//记录对应的车手即将要变换的位置 key：手柄 value：排名 

    /// <summary>
    /// Null until OnScanningTrack runs, and recreated on every scan. Within one scan it keeps
    /// devices unique.
    /// </summary>
    public List<string> bluetoothList;

    /// <summary>
    /// Car id of the last accepted crossing. Together with currentRingTime it forms the duplicate
    /// check in OnReadTimeCallBack, and it is shared across all cars.
    /// </summary>
    private string currentCarId;

    /// <summary>
    /// Time string of the last accepted crossing from any car, stored as its absolute value.
    /// OnReadTimeCallBack compares each new reading against it to detect a track reset.
    /// </summary>
    private string currentRingTime;

    /// <summary>
    /// Every handler subscribed here has a matching RemoveListener in OnRemove. Adding an event
    /// means adding it in both places, or the mediator keeps receiving events after removal.
    /// </summary>
    public override void OnRegister() {

        dispatcher.AddListener(IocMediator_Event.OnChangeSceneToMainPanel, OnChangeSceneToMainPanel);
        dispatcher.AddListener(IocMediator_Event.OnScanningTrack, OnScanningTrack);
        dispatcher.AddListener(IocMediator_Event.OnSearchDevice, OnSearchDevice);
        dispatcher.AddListener(IocMediator_Event.OnConnectDevice, OnConnectDevice);
        dispatcher.AddListener(IocMediator_Event.OnUpdateTrack, OnUpdateTrack);
        dispatcher.AddListener(IocMediator_Event.OnYesUpdateTrack, OnYesUpdateTrack);
        dispatcher.AddListener(IocMediator_Event.OnUpdating, OnUpdating);
        dispatcher.AddListener(IocMediator_Event.OnUpdateSuccess, OnUpdateSuccess);
        dispatcher.AddListener(IocMediator_Event.OnUserUseTrackResponse, OnUserUseTrackResponse);
        dispatcher.AddListener(IocMediator_Event.OnUserExitTrackResponse, OnUserExitTrackResponse);
        dispatcher.AddListener(IocMediator_Event.OnShopOverHandIDResponse, OnShopOverHandIDResponse);
        dispatcher.AddListener(IocMediator_Event.OnReadTimeCallBack, OnReadTimeCallBack);
        dispatcher.AddListener(IocMediator_Event.OnGetShopRankResponse, OnGetShopRankResponse);
        dispatcher.AddListener(IocMediator_Event.OnGetNationalRankResponse, OnGetNationalRankResponse);
        dispatcher.AddListener(IocMediator_Event.OnGetPlayerTotalRankResponse, OnGetPlayerTotalRankResponse);
        dispatcher.AddListener(IocMediator_Event.OnGetPlayerIsRefreshRankResponse, OnGetPlayerIsRefreshRankResponse);
        dispatcher.AddListener(IocMediator_Event.OnGetHeadRefreshRank, OnGetHeadRefreshRank);

    }

    /// <summary>
    /// Mirrors OnRegister one to one, with the same event keys and the same handler delegates.
    /// </summary>
    public override void OnRemove() {

        dispatcher.RemoveListener(IocMediator_Event.OnChangeSceneToMainPanel, OnChangeSceneToMainPanel);
        dispatcher.RemoveListener(IocMediator_Event.OnScanningTrack, OnScanningTrack);
        dispatcher.RemoveListener(IocMediator_Event.OnSearchDevice, OnSearchDevice);
        dispatcher.RemoveListener(IocMediator_Event.OnConnectDevice, OnConnectDevice);
        dispatcher.RemoveListener(IocMediator_Event.OnUpdateTrack, OnUpdateTrack);
        dispatcher.RemoveListener(IocMediator_Event.OnYesUpdateTrack, OnYesUpdateTrack);
        dispatcher.RemoveListener(IocMediator_Event.OnUpdating, OnUpdating);
        dispatcher.RemoveListener(IocMediator_Event.OnUpdateSuccess, OnUpdateSuccess);
        dispatcher.RemoveListener(IocMediator_Event.OnUserUseTrackResponse, OnUserUseTrackResponse);
        dispatcher.RemoveListener(IocMediator_Event.OnUserExitTrackResponse, OnUserExitTrackResponse);
        dispatcher.RemoveListener(IocMediator_Event.OnShopOverHandIDResponse, OnShopOverHandIDResponse);
        dispatcher.RemoveListener(IocMediator_Event.OnReadTimeCallBack, OnReadTimeCallBack);
        dispatcher.RemoveListener(IocMediator_Event.OnGetShopRankResponse, OnGetShopRankResponse);
        dispatcher.RemoveListener(IocMediator_Event.OnGetNationalRankResponse, OnGetNationalRankResponse);
        dispatcher.RemoveListener(IocMediator_Event.OnGetPlayerTotalRankResponse, OnGetPlayerTotalRankResponse);
        dispatcher.RemoveListener(IocMediator_Event.OnGetPlayerIsRefreshRankResponse, OnGetPlayerIsRefreshRankResponse);
        dispatcher.RemoveListener(IocMediator_Event.OnGetHeadRefreshRank, OnGetHeadRefreshRank);

    }

    /// <summary>
    /// Starts a new session on entering the panel. It discards all players, best times and rank
    /// slots kept by this mediator, but leaves SC_Global.users as it is.
    /// </summary>
    public void OnChangeSceneToMainPanel() {
        // The Bluetooth timing read only starts on Android builds; on other platforms no crossing
        // data arrives.
        if (Application.platform == RuntimePlatform.Android) {
            ConnectBluetoothTool._instance.StartReadTime("200");
        }
        Aries_ChangeScene._instance.ChangeScene(this.gameObject);
        mainPanel_View.InitTitle();
        playerInfos = new Dictionary<string, PlayerInfo>();
        playerBestTimeRank = new Dictionary<int, int>();
        handIDToRank = new Dictionary<int, int>();
        // Seeds each handle into the slot with the same number, so handle 1 starts in slot 1 and
        // handle 6 in slot 6. ShowNewRankUI and the join path index this map directly and need all
        // six keys present.
        handIDToRank.Add(1, 1);
        handIDToRank.Add(2, 2);
        handIDToRank.Add(3, 3);
        handIDToRank.Add(4, 4);
        handIDToRank.Add(5, 5);
        handIDToRank.Add(6, 6);
    }

    /// <summary>
    /// Resets the device list before each scan, so devices found in an earlier scan can be listed
    /// again. The device search itself only runs on Android.
    /// </summary>
    public void OnScanningTrack() {
        bluetoothList = new List<string>();
        if (Application.platform == RuntimePlatform.Android) {
            ConnectBluetoothTool._instance.FindDevice();
        }
    }

    /// <summary>
    /// Called once per discovered device. A device string already in the list is logged and not
    /// shown again, so the view receives each device once per scan.
    /// </summary>
    public void OnSearchDevice(IEvent evt) {

        string bluetoothInfo = (string)evt.data;
        if (!bluetoothList.Contains(bluetoothInfo)) {
            bluetoothList.Add(bluetoothInfo);
            if (bluetoothList.Count > 0) {
                mainPanel_View.ShowBluetoothList(bluetoothInfo);
            } else {
                Debug.LogError("未获得赛道信息");
            }
        } else {
            Debug.LogError("bluetoothInfo repeat");
        }
    }

    /// <summary>
    /// Forwards the chosen device string to the Bluetooth tool, only on Android.
    /// </summary>
    public void OnConnectDevice(IEvent evt) {
        if (Application.platform == RuntimePlatform.Android) {
            ConnectBluetoothTool._instance.ConnectDevice((string)evt.data);
        }
    }

    /// <summary>
    /// Only asks the view to present the update choice. The update itself starts from
    /// OnYesUpdateTrack.
    /// </summary>
    public void OnUpdateTrack() {
        mainPanel_View.UpdateNewTrack();
    }

    /// <summary>
    /// Unlike scan and connect, this call is not limited to Android.
    /// </summary>
    public void OnYesUpdateTrack() {
        ConnectBluetoothTool._instance.UpdateTrack();
    }

    /// <summary>
    /// Expects a comma-separated progress string with at least three fields, passed on as the first
    /// three view arguments. For example, "a,40,100" gives "a", "40" and "100". Extra fields are
    /// ignored, and shorter strings are only logged.
    /// </summary>
    public void OnUpdating(IEvent evt) {

        string result = (string)evt.data;
        string[] data = result.Split(',');
        if (data.Length >= 3) {
            Debug.LogWarning(data[0] + ":::更新进度百分比--(Mediator)--当前进度：：：" + data[1] + "总进度:::" + data[2]);
            mainPanel_View.Updating(data[0], data[1], data[2]);
        } else {
            Debug.LogWarning(result + "：：：升级时候出现 数据返回错误");
        }


    }

    public void OnUpdateSuccess() {
        mainPanel_View.UpdateSuccess();
    }

    /// <summary>
    /// The payload is an escaped JSON array of players. It is unescaped with Regex.Unescape before
    /// LitJson maps it to PlayerInfo objects.
    /// </summary>
    public void OnUserUseTrackResponse(IEvent evt) {

        PlayerInfo[] players = JsonMapper.ToObject<PlayerInfo[]>(Regex.Unescape((string)evt.data));
        for (int i = 0; i < players.Length; i++) {
            // A player id already on the track is skipped with a warning, so a repeated join
            // message does not reset that player's laps.
            if (!playerInfos.ContainsKey(players[i].id)) {
                // A seventh distinct player is refused. Because the view is only updated when the
                // id made it into playerInfos, a refused player is never shown.
                if (playerInfos.Count < 6) {
                    playerInfos.Add(players[i].id, players[i]);
                    userData = new UserUseTrackDataModel();
                    userData.playerID = players[i].id;
                    userData.playerName = players[i].name;
                    userData.playerHeadIconUrl = players[i].head_img;
                    userData.playerHeadIconSprite = null;
                    userData.playerHandleID = players[i].shoubing;
                    userData.isUseTrack = true;
                    userData.playerUseTrackTotalTime = 0;
                    userData.playerEachCirclelTime = new List<string>();
                    // Uses the placeholder best lap, so DictionarySort ranks this player after
                    // anyone with a real lap.
                    playerBestTimeRank[players[i].shoubing] = 10000000;

                    // The new player takes over whatever slot their handle currently holds, which
                    // may differ from the handle number after earlier swaps.
                    if (handIDToRank.ContainsKey(players[i].shoubing)) {
                        userData.playerRank = handIDToRank[players[i].shoubing];
                    }

                    // If the handle is already taken in SC_Global.users, the new model is not
                    // stored. The player is still added to playerInfos and shown.
                    if (!SC_Global.users.ContainsKey(players[i].shoubing)) {
                        SC_Global.users.Add(players[i].shoubing, userData);
                    }


                } else {
                    Debug.LogWarning("超过六名车手存在");
                }
                if (playerInfos.ContainsKey(players[i].id)) {
                    mainPanel_View.OnShowUserUseTrack(players[i].name, players[i].head_img, handIDToRank[players[i].shoubing], players[i].shoubing);
                }

            } else {
                Debug.LogWarning("该车手已存在");
            }
        }
    }

    /// <summary>
    /// The payload is an escaped player id. The method finds the handle that player holds, hides
    /// them and removes them from SC_Global.users and playerBestTimeRank, then re-ranks everyone
    /// left.
    /// </summary>
    public void OnUserExitTrackResponse(IEvent evt) {
        string id = Regex.Unescape((string)evt.data);
        if (playerInfos.Count == 0) {
            return;
        }
        if (playerInfos.ContainsKey(id)) {
            playerInfos.Remove(id);
            // Scans handles 1 to 6 because SC_Global.users is keyed by handle, not by player id.
            for (int i = 1; i <= 6; i++) {
                if (SC_Global.users.ContainsKey(i)) {
                    if (SC_Global.users[i].playerID == id) {
                        mainPanel_View.OnHideUserUseTrack(SC_Global.users[i].playerHandleID, SC_Global.users[i].playerName, SC_Global.users[i].playerUseTrackTotalTime, SC_Global.users[i].playerRank);
                        SC_Global.users[i].isUseTrack = false;
                        SC_Global.users.Remove(SC_Global.users[i].playerHandleID);
                        if (playerBestTimeRank.ContainsKey(i)) {
                            Debug.LogWarning("移除了:::" + i + "::号手柄在playerBestTimeRank中的数据");
                            playerBestTimeRank.Remove(i);
                        }
                        // Re-ranks the remaining handles. The empty name stops DictionarySort from
                        // playing the new-leader announcement for a change caused by someone
                        // leaving.
                        DictionarySort(playerBestTimeRank, "");
                        // With nobody left, all four period columns (day, week, month, year) of
                        // the leader's shop and national rows are cleared.
                        if (SC_Global.users.Count == 0) {
                            for (int j = 0; j < 4; j++) {
                                mainPanel_View.ClearFirstPlayerOnShopRank(j);
                                mainPanel_View.ClearFirstPlayerOnNationalRank(j);
                            }
                        } else {
                            for (int j = 1; j <= 6; j++) {
                                if (SC_Global.users.ContainsKey(j)) {
                                    // Looks for whoever now holds rank 1. If that player has a lap
                                    // time, it is sent to the server again; if not, the leader
                                    // rows are cleared.
                                    if (SC_Global.users[j].playerRank == 1) {
                                        if (SC_Global.users[j].playerBestTime != 0) {
                                            SendBestTimeToServer(SC_Global.users[j].playerID, SC_Global.users[j].playerBestTime.ToString());
                                            Debug.LogWarning("当前排名第" + SC_Global.users[j].playerRank + "的车手：" + SC_Global.users[j].playerName);
                                        } else {
                                            for (int k = 0; k < 4; k++) {
                                                mainPanel_View.ClearFirstPlayerOnShopRank(k);
                                                mainPanel_View.ClearFirstPlayerOnNationalRank(k);
                                            }
                                        }
                                    }
                                }
                            }
                        }

                    }
                }

            }
        }
    }

    /// <summary>
    /// Builds the list of free handles for the given track and sends it to the server. If
    /// SC_Global.users holds handles 2 and 5, the message is track + "_1,3,4,6".
    /// </summary>
    public void OnShopOverHandIDResponse(IEvent evt) {
        string track = (string)evt.data;
        string freeHandIDs = "";

        for (int j = 0; j < 6; j++) {

            if (!SC_Global.users.ContainsKey(j + 1)) {
                // Handle 6 is the last one checked, so it is written without a trailing separator.
                if (j == 5) {
                    freeHandIDs = freeHandIDs + (j + 1).ToString();
                } else {
                    freeHandIDs = freeHandIDs + (j + 1).ToString() + ",";
                }
            }
        }

        SendShopOverHandIDRequestPacket packet = new SendShopOverHandIDRequestPacket();
        packet.Msg = track + "_" + freeHandIDs;
        BaseController.GetInstance().SendMsg(packet);
        Debug.LogWarning(track + "_" + freeHandIDs);
    }

    /// <summary>
    /// Handles one crossing reading, a JSON object whose "car" and "time" values are strings. The
    /// handle whose number equals "car" gets the reading as its next crossing time.
    /// </summary>
    public void OnReadTimeCallBack(IEvent evt) {

        JsonData data = JsonMapper.ToObject((string)evt.data);

        // A reading with the same car and time as the last accepted one is dropped, so the same
        // crossing reported twice counts once.
        if (currentCarId == (string)data["car"] && currentRingTime == (string)data["time"]) {
            Debug.Log(currentRingTime + ":::上次存储的数据 = 两条数据重复，不存储 = 当前得到的数据:::" + (string)data["time"]);
            return;
        }
        string ringTime = (string)data["time"];

        Debug.LogWarning("UnityAAAA:::收到小车过线数据：：：" + ringTime);

        // A time lower than the last accepted one, from any car, is treated as a track reset.
        // Every player's crossings and best lap are wiped, and the connection flag is cleared so
        // that ShowCurrentPlayerStatus skips this one UI refresh. Int32.Parse throws on
        // non-numeric times.
        if (currentRingTime != null && currentRingTime != "") {
            if (Int32.Parse(ringTime) - Int32.Parse(currentRingTime) < 0) {
                Debug.LogWarning("小车过线数据出现问题");
                if (SC_Global.users.Count > 0) {
                    SC_Global.isBlueToothConnect = false;
                }
                for (int i = 1; i <= 6; i++) {
                    if (SC_Global.users.ContainsKey(i)) {
                        Debug.LogWarning("当前成绩为:" + ringTime + "上次存储的成绩为：" + currentRingTime + "显示为付出，赛道出现意外，重置数据");
                        SC_Global.users[i].playerEachCirclelTime = new List<string>();
                        SC_Global.users[i].playerBestTime = 0;
                        Debug.LogWarning("重置数据完成");
                    }
                }
            }
        } else {
            Debug.LogWarning("currentRingTime为null：：：是第一次跑的数据");
        }
        currentCarId = (string)data["car"];
        currentRingTime = (string)data["time"];
        // A negative time is kept as its absolute value. For example, "-350" is stored as "350"
        // and becomes the reference for the next reading.
        if (Int32.Parse(currentRingTime) < 0) {
            Debug.LogWarning(Int32.Parse(currentRingTime) + $" :::时间出现负数情况：：：存储为：：：{Mathf.Abs(Int32.Parse(currentRingTime))}");
            currentRingTime = Mathf.Abs(Int32.Parse(currentRingTime)).ToString();
        }

        for (int i = 1; i <= 6; i++) {
            if (SC_Global.users.ContainsKey(i)) {
                if (SC_Global.users[i].playerHandleID.ToString() == currentCarId) {
                    Debug.LogWarning("Unityvvv:::收到小车过线数据currentRingTime：：：" + currentRingTime);
                    if (SC_Global.users[i].playerEachCirclelTime.Count > 0) {
                        string lastTime = SC_Global.users[i].playerEachCirclelTime[SC_Global.users[i].playerEachCirclelTime.Count - 1];
                        // A crossing less than 100 time units after the same car's previous one is
                        // ignored and leaves the method without storing anything. For example,
                        // 5000 followed by 5060 is rejected.
                        if ((Int32.Parse(currentRingTime) - Int32.Parse(lastTime)) < 100) {
                            Debug.Log(currentRingTime + $":::当前存储的时间    =  亲!您的车太快了  =:::{Int32.Parse(currentRingTime) - Int32.Parse(lastTime)}:::两次相差100秒之内=   上一次过线的时间:::" + lastTime);
                            return;
                        }
                    }


                    Debug.LogWarning("Unity:::存储当前过线数据：：：" + currentRingTime);
                    SC_Global.users[i].playerEachCirclelTime.Add(currentRingTime);
                    ShowCurrentPlayerStatus(SC_Global.users[i]);
                }
            }
        }
    }

    /// <summary>
    /// Turns the car's list of crossing times into its best lap and refreshes the UI. The first
    /// crossing only starts timing, the second crossing sets the first best lap, and later
    /// crossings replace it only when they beat it.
    /// </summary>
    public void ShowCurrentPlayerStatus(UserUseTrackDataModel userModel) {
        int ringTime = 0;
        int currentBestRingTime = 0;
        // Each pass computes the same best lap over the full list, so the result is that of a
        // single GetBestRingTime call, or 0 for an empty list.
        for (int i = 0; i < userModel.playerEachCirclelTime.Count; i++) {
            currentBestRingTime = GetBestRingTime(userModel.playerEachCirclelTime);
        }
        Debug.LogWarning("Unity:::得到最佳单圈成绩：：：" + currentBestRingTime);
        // With two crossings there is exactly one lap, so it becomes the best time, enters the
        // ranking map and is sent to the server without checking whether it improved.
        if (userModel.playerEachCirclelTime.Count == 2) {
            Debug.LogWarning("Unity:::该名玩家已经存有两圈过线成绩：： 第一条为：" + userModel.playerEachCirclelTime[0] + "第二条为：" + userModel.playerEachCirclelTime[1]);
            userModel.playerBestTime = currentBestRingTime;
            playerBestTimeRank[userModel.playerHandleID] = userModel.playerBestTime;
            SendBestTimeToServer(userModel.playerID, userModel.playerBestTime.ToString());
        } else if (userModel.playerEachCirclelTime.Count > 2) {
            Debug.LogWarning("Unity:::该名玩家已经存有超过两圈过线成绩：： 第一条为：" + userModel.playerEachCirclelTime[0] + "第二条为：" + userModel.playerEachCirclelTime[1] + "第三条为：" + userModel.playerEachCirclelTime[2]);
            // From the third crossing on, a new best triggers the voice announcement and a server
            // update. An equal or slower lap changes nothing.
            if (currentBestRingTime < userModel.playerBestTime) {
                userModel.playerBestTime = currentBestRingTime;
                playerBestTimeRank[userModel.playerHandleID] = userModel.playerBestTime;
                mainPanel_View.SpeechPlayerNewGradeSound(userModel.playerName);
                Debug.LogWarning("该车手刷新最快单圈，进行语音播报");

                SendBestTimeToServer(userModel.playerID, userModel.playerBestTime.ToString());
            } else {
                Debug.LogWarning("没有刷新最快单圈");
            }

        } else {
            if (SC_Global.isBlueToothConnect) {
                Debug.LogWarning("这是该车第一圈的数据,并且蓝牙没有出现问题");
                userModel.playerBestTime = 0;
            } else {
                Debug.LogWarning("这是该车第一圈的数据,蓝牙出现问题!!!!");
                userModel.playerBestTime = 0;
            }
        }

        // This flag is false only right after a reset in OnReadTimeCallBack. In that case the UI
        // refresh is skipped once and the flag is set back to true for the next reading.
        if (SC_Global.isBlueToothConnect) {
            Debug.LogWarning("蓝牙没有出现问题，刷新界面");
            // The lap shown is the gap between the last two crossings, or 0 on the first crossing.
            // For example, crossings 1000 and 1600 show 600.
            if (userModel.playerEachCirclelTime.Count == 1) {
                ringTime = 0;
            } else if (userModel.playerEachCirclelTime.Count > 1) {
                ringTime = Int32.Parse(userModel.playerEachCirclelTime[userModel.playerEachCirclelTime.Count - 1])
                       - Int32.Parse(userModel.playerEachCirclelTime[userModel.playerEachCirclelTime.Count - 2]);
            }

            mainPanel_View.ShowCurrentPlayerStatusUI(userModel.playerRank, (userModel.playerBestTime), ringTime);


            // Passing the player's name allows DictionarySort to announce them if they have just
            // taken first place.
            DictionarySort(playerBestTimeRank, userModel.playerName);

        } else {
            Debug.LogWarning("蓝牙出现问题，界面不做处理");
            SC_Global.isBlueToothConnect = true;
        }

    }
    /// <summary>
    /// Re-ranks without a name, so the UI is redrawn with no announcement.
    /// </summary>
    public void OnGetHeadRefreshRank() {
        DictionarySort(playerBestTimeRank, "");
    }

    /// <summary>
    /// Sorts handles by best lap, fastest first, and hands out ranks 1, 2, 3 in that order. For
    /// example, {1:10000000, 3:4200, 2:3900} gives handle 2 rank 1, handle 3 rank 2 and handle 1
    /// rank 3. An empty map does nothing.
    /// </summary>
    private void DictionarySort(Dictionary<int, int> dic, string playername) {
        if (dic.Count > 0) {
            List<KeyValuePair<int, int>> list = new List<KeyValuePair<int, int>>(dic);
            list.Sort(delegate (KeyValuePair<int, int> s1, KeyValuePair<int, int> s2) {
                return s1.Value.CompareTo(s2.Value);
            });
            int rank = 1;
            foreach (KeyValuePair<int, int> arg in list) {
                Debug.Log(arg.Key + "：：：手柄id  =当前排名:::" + rank + "=  该车手成绩为：：：" + arg.Value + "上次的排名：" + handIDToRank[arg.Key]);
                // Announces only when the handle ranked first did not already hold slot 1 and a
                // name was given. Note that the name comes from the caller, not from the handle at
                // the top.
                if (rank == 1 && handIDToRank[arg.Key] != 1 && playername != "") {
                    mainPanel_View.SpeechPlayerNewGradeAndFisetSound(arg.Key, playername);
                }
                ShowNewRankUI(arg.Key, rank, arg.Value);
                rank++;
            }
        }
    }

    /// <summary>
    /// Moves a handle to its new rank by swapping slots with whichever handle held that rank. If
    /// handle 3 sat in slot 3 and moves to rank 1 held by handle 1, they end as 3→1 and 1→3, so no
    /// two handles share a slot.
    /// </summary>
    public void ShowNewRankUI(int handid, int rank, int bestTime) {

        // If the view slot for the target rank is empty, the view is first told to hide the
        // handle's old slot in favour of the target one.
        if (mainPanel_View.IsNullPlayerRankInfo(rank)) {
            Debug.LogWarning("当前排行第：" + handIDToRank[handid] + "的车手要替换到第:" + rank + "的位置上");
            mainPanel_View.HideNullPlayerRankInfo(handIDToRank[handid], mainPanel_View.GetPlayerHandIDInfo(rank));
        }
        // The current slot must be read before the swap overwrites it.
        int currentRank = handIDToRank[handid];
        int replaceHandid = 0;
        foreach (KeyValuePair<int, int> kv in handIDToRank) {
            if (kv.Value == rank) {
                replaceHandid = kv.Key;
            }
        }
        handIDToRank[handid] = rank;
        handIDToRank[replaceHandid] = currentRank;

        foreach (KeyValuePair<int, int> kv in handIDToRank) {
            Debug.LogWarning("手柄：" + kv.Key + "对应的最新排名为：" + kv.Value);
        }

        // Updates the stored rank of the user on this handle and redraws their row with best lap,
        // last lap gap and track time.
        for (int j = 1; j <= 6; j++) {
            if (SC_Global.users.ContainsKey(j)) {
                if (SC_Global.users[j].playerHandleID == handid) {
                    SC_Global.users[j].playerRank = rank;
                    Debug.LogWarning("设置排名第:" + SC_Global.users[j].playerRank + "人，第" + j + "号手柄 姓名为:" + SC_Global.users[j].playerName + "的上机时间为：：");
                    int lastRingTime = 0;
                    if (SC_Global.users[j].playerEachCirclelTime.Count == 1) {
                        lastRingTime = 0;
                    } else if (SC_Global.users[j].playerEachCirclelTime.Count > 1) {
                        lastRingTime = Int32.Parse(SC_Global.users[j].playerEachCirclelTime[SC_Global.users[j].playerEachCirclelTime.Count - 1]) - Int32.Parse(SC_Global.users[j].playerEachCirclelTime[SC_Global.users[j].playerEachCirclelTime.Count - 2]);
                    }
                    mainPanel_View.ShowCurrentPlayerRank(rank, SC_Global.users[j].playerName, SC_Global.users[j].playerHandleID, SC_Global.users[j].playerHeadIconSprite, SC_Global.users[j].playerBestTime, lastRingTime, SC_Global.users[j].playerUseTrackTotalTime);
                }
            }
        }
    }

    /// <summary>
    /// Turns cumulative crossing times into lap durations between neighbouring crossings, then
    /// picks the smallest. For example, ["1000","1600","2100"] gives laps [600, 500] and a result
    /// of 500. Fewer than two crossings give an empty list and a result of 0.
    /// </summary>
    public int GetBestRingTime(List<string> currentEachCircleTime) {

        List<int> CircleTimeList = new List<int>();
        for (int i = 0; i < currentEachCircleTime.Count; i++) {
            if (i + 1 < currentEachCircleTime.Count) {
                CircleTimeList.Add(Int32.Parse(currentEachCircleTime[i + 1]) - Int32.Parse(currentEachCircleTime[i]));
            }

        }
        return GetBestRingNum(CircleTimeList);
    }

    /// <summary>
    /// Bubble-sorts the list in place into descending order and returns its last element, which is
    /// the smallest lap. For example, [600, 500, 700] becomes [700, 600, 500] and returns 500. An
    /// empty list returns 0, and a single lap returns itself.
    /// </summary>
    public int GetBestRingNum(List<int> eachCircleTime) {
        int bestTime = 0;
        for (int i = 0; i < eachCircleTime.Count - 1; i++) {

            for (int j = eachCircleTime.Count - 1; j > i; j--) {

                if (eachCircleTime[j] > eachCircleTime[j - 1]) {

                    // Swaps the two neighbours using addition and subtraction instead of a
                    // temporary variable.
                    eachCircleTime[j] = eachCircleTime[j] + eachCircleTime[j - 1];
                    eachCircleTime[j - 1] = eachCircleTime[j] - eachCircleTime[j - 1];
                    eachCircleTime[j] = eachCircleTime[j] - eachCircleTime[j - 1];

                }

            }

        }

        // Each pass writes the same value, so bestTime ends as the last element, or stays 0 when
        // the list is empty.
        for (int j = 0; j < eachCircleTime.Count; j++) {

            bestTime = eachCircleTime[eachCircleTime.Count - 1];

        }

        return bestTime;

    }

    /// <summary>
    /// Sends playerID + "_" + bestTime, for example "p1_4200". An empty or zero time, meaning no
    /// lap recorded yet, is not sent.
    /// </summary>
    public void SendBestTimeToServer(string playerID, string bestTime) {
        if (bestTime == "" || bestTime == "0") {
            return;
        }
        SendBeatTimeRequestPacket packet = new SendBeatTimeRequestPacket();
        packet.Msg = playerID + "_" + bestTime;
        BaseController.GetInstance().SendMsg(packet);
        Debug.LogWarning(playerID + "_发送该车手最佳单圈给服务器_" + bestTime);
    }

    /// <summary>
    /// Fills the shop ranking table. View column 0 gets the day list, column 1 zhou, column 2 yue
    /// and column 3 nian, matching the period comments on ShopRankClassify. A missing array in the
    /// JSON would be null and fail on Length.
    /// </summary>
    public void OnGetShopRankResponse(IEvent evt) {
        ShopRankClassify data = JsonMapper.ToObject<ShopRankClassify>((string)evt.data);
        ShopRank[] dayRanks = data.day;
        for (int i = 0; i < dayRanks.Length; i++) {
            mainPanel_View.ShowShopRank(0, dayRanks[i].rank, dayRanks[i].name, dayRanks[i].add_time, dayRanks[i].best_time);
        }

        ShopRank[] weekRanks = data.zhou;
        for (int i = 0; i < weekRanks.Length; i++) {
            mainPanel_View.ShowShopRank(1, weekRanks[i].rank, weekRanks[i].name, weekRanks[i].add_time, weekRanks[i].best_time);
        }

        ShopRank[] monthRanks = data.yue;
        for (int i = 0; i < monthRanks.Length; i++) {
            mainPanel_View.ShowShopRank(2, monthRanks[i].rank, monthRanks[i].name, monthRanks[i].add_time, monthRanks[i].best_time);
        }

        ShopRank[] yearRanks = data.nian;
        for (int i = 0; i < yearRanks.Length; i++) {
            mainPanel_View.ShowShopRank(3, yearRanks[i].rank, yearRanks[i].name, yearRanks[i].add_time, yearRanks[i].best_time);
        }

    }

    /// <summary>
    /// Same column mapping as the shop table, but ShowNationalRank takes best_time before add_time
    /// and also receives the team, so the argument order differs from ShowShopRank.
    /// </summary>
    public void OnGetNationalRankResponse(IEvent evt) {
        NationalRankClassify data = JsonMapper.ToObject<NationalRankClassify>((string)evt.data);
        NationalRank[] dayRanks = data.day;
        for (int i = 0; i < dayRanks.Length; i++) {
            mainPanel_View.ShowNationalRank(0, dayRanks[i].rank, dayRanks[i].name, dayRanks[i].best_time, dayRanks[i].add_time, dayRanks[i].team);
        }

        NationalRank[] weekRanks = data.zhou;
        for (int i = 0; i < weekRanks.Length; i++) {
            mainPanel_View.ShowNationalRank(1, weekRanks[i].rank, weekRanks[i].name, weekRanks[i].best_time, weekRanks[i].add_time, weekRanks[i].team);
        }

        NationalRank[] monthRanks = data.yue;
        for (int i = 0; i < monthRanks.Length; i++) {
            mainPanel_View.ShowNationalRank(2, monthRanks[i].rank, monthRanks[i].name, monthRanks[i].best_time, monthRanks[i].add_time, monthRanks[i].team);
        }

        NationalRank[] yearRanks = data.nian;
        for (int i = 0; i < yearRanks.Length; i++) {
            mainPanel_View.ShowNationalRank(3, yearRanks[i].rank, yearRanks[i].name, yearRanks[i].best_time, yearRanks[i].add_time, yearRanks[i].team);
        }

    }

    /// <summary>
    /// Finds the entries whose name equals the leader name currently shown by the view. It draws
    /// that player's four period positions into the shop rows from the d_ fields and into the
    /// national rows from the q_ fields.
    /// </summary>
    public void OnGetPlayerTotalRankResponse(IEvent evt) {
        string tempStr = (string)evt.data;

        Debug.LogWarning("请求全国和店内排行榜信息");



        int rank = 0;
        int score = 0;
        string attime = "";
        FirstPlayerCurrentRank[] playerRanks = JsonMapper.ToObject<FirstPlayerCurrentRank[]>(tempStr);

        for (int k = 0; k < playerRanks.Length; k++) {
            if (mainPanel_View.ShowFirstPlayerName() == playerRanks[k].name) {

                for (int i = 0; i < 4; i++) {

                    // Index i selects the period column, 0 to 3, in the same order as
                    // OnGetShopRankResponse: _r, _z, _y, _n.
                    if (i == 0) {
                        rank = playerRanks[k].d_rank_r;
                        score = playerRanks[k].d_best_time1_r;
                        attime = playerRanks[k].d_r_t;
                    } else if (i == 1) {
                        rank = playerRanks[k].d_rank_z;
                        score = playerRanks[k].d_best_time1_z;
                        attime = playerRanks[k].d_z_t;
                    } else if (i == 2) {
                        rank = playerRanks[k].d_rank_y;
                        score = playerRanks[k].d_best_time1_y;
                        attime = playerRanks[k].d_y_t;
                    } else if (i == 3) {
                        rank = playerRanks[k].d_rank_n;
                        score = playerRanks[k].d_best_time1_n;
                        attime = playerRanks[k].d_n_t;
                    }
                    mainPanel_View.ShowFirstPlayerOnShopRank(i, rank, playerRanks[k].name, score, attime);


                }

                for (int j = 0; j < 4; j++) {
                    if (j == 0) {
                        rank = playerRanks[k].q_rank_r;
                        score = playerRanks[k].q_best_time1_r;
                        attime = playerRanks[k].q_r_t;
                    } else if (j == 1) {
                        rank = playerRanks[k].q_rank_z;
                        score = playerRanks[k].q_best_time1_z;
                        attime = playerRanks[k].q_z_t;
                    } else if (j == 2) {
                        rank = playerRanks[k].q_rank_y;
                        score = playerRanks[k].q_best_time1_y;
                        attime = playerRanks[k].q_y_t;
                    } else if (j == 3) {
                        rank = playerRanks[k].q_rank_n;
                        score = playerRanks[k].q_best_time1_n;
                        attime = playerRanks[k].q_n_t;
                    }
                    mainPanel_View.ShowFirstPlayerOnNationalRank(j, rank, playerRanks[k].name, score, playerRanks[k].team, attime);


                }
            }
        }

        // Both follow-up requests are dispatched whether or not any entry matched the shown
        // leader.
        dispatcher.Dispatch(IocMediator_Event.OnGetRankIsRefreshRequest);
        dispatcher.Dispatch(IocMediator_Event.OnGetRankInfoRequest);

    }

    /// <summary>
    /// Each entry's shuaxin string is parsed as an int and passed to the view's announcement. A
    /// non-numeric value makes Int32.Parse throw, and later entries are then not processed.
    /// </summary>
    public void OnGetPlayerIsRefreshRankResponse(IEvent evt) {
        FirstPlayerCurrentRefreshRank[] refreshRanks = JsonMapper.ToObject<FirstPlayerCurrentRefreshRank[]>((string)evt.data);
        for (int k = 0; k < refreshRanks.Length; k++) {
            mainPanel_View.SpeechNotionalRefreshSound(Int32.Parse(refreshRanks[k].shuaxin));
        }
    }
    #region 服务器数据
    /// <summary>
    /// 上机车手信息
    /// </summary>
    public class PlayerInfo {
        /// <summary>
        /// 手柄
        /// </summary>
        public int shoubing;

        /// <summary>
        /// The key of playerInfos and the value matched against playerID when a player exits.
        /// </summary>
        public string id = "";

        public string name = "";

        public string head_img = "";
    }

    /// <summary>
    /// 店铺排行数据
    /// </summary>
    public class ShopRank {
        /// <summary>
        /// 用户名
        /// </summary>
        public string name = "";

        /// <summary>
        /// 最佳圈时间
        /// </summary>
        public int best_time;

        /// <summary>
        /// 时间戳
        /// </summary>
        public string add_time;

        /// <summary>
        /// 排名
        /// </summary>
        public int rank;
    }

    /// <summary>
    /// The JSON keys day, zhou, yue and nian are read into view columns 0, 1, 2 and 3 respectively.
    /// </summary>
    public class ShopRankClassify {
        /// <summary>
        /// 当天
        /// </summary>
        public ShopRank[] day;

        /// <summary>
        /// 周
        /// </summary>
        public ShopRank[] zhou;

        /// <summary>
        /// 一个月
        /// </summary>
        public ShopRank[] yue;

        /// <summary>
        /// 一年
        /// </summary>
        public ShopRank[] nian;
    }

    /// <summary>
    /// 全国排行
    /// </summary>
    public class NationalRank {

        /// <summary>
        /// 名字
        /// </summary>
        public string name = "";
        /// <summary>
        /// 战队
        /// </summary>
        public string team = "";

        /// <summary>
        /// 最佳时间
        /// </summary>
        public int best_time;

        /// <summary>
        /// 时间戳
        /// </summary>
        public string add_time;
        /// <summary>
        /// 排名
        /// </summary>
        public int rank;
    }

    /// <summary>
    /// Same key-to-column mapping as ShopRankClassify, for the national table.
    /// </summary>
    public class NationalRankClassify {
        /// <summary>
        /// 当天
        /// </summary>
        public NationalRank[] day;

        /// <summary>
        /// 周
        /// </summary>
        public NationalRank[] zhou;

        /// <summary>
        /// 一个月
        /// </summary>
        public NationalRank[] yue;

        /// <summary>
        /// 一年
        /// </summary>
        public NationalRank[] nian;
    }

    /// <summary>
    /// 当前玩家位于 本周 本月  当天 今年的排行
    /// </summary>
    public class FirstPlayerCurrentRank {
        /// <summary>
        /// 名字
        /// </summary>
        public string name = "";

        /// <summary>
        /// 战队
        /// </summary>
        public string team = "";

        public int best_time;

        /// <summary>
        /// 排名
        /// </summary>
        public int d_rank_r;
        /// <summary>
        /// The two fields after each rank give the score and time string for that period's column.
        /// The d_ group feeds the shop leader row, the q_ group the national one.
        /// </summary>
        public int d_best_time1_r;
        public string d_r_t;

        /// <summary>
        /// 排名
        /// </summary>
        public int d_rank_z;
        public int d_best_time1_z;
        public string d_z_t;

        /// <summary>
        /// 排名
        /// </summary>
        public int d_rank_y;
        public int d_best_time1_y;
        public string d_y_t;

        /// <summary>
        /// 排名
        /// </summary>
        public int d_rank_n;
        public int d_best_time1_n;
        public string d_n_t;


        /// <summary>
        /// 排名
        /// </summary>
        public int q_rank_r;
        public int q_best_time1_r;
        public string q_r_t;

        /// <summary>
        /// 排名
        /// </summary>
        public int q_rank_z;
        public int q_best_time1_z;
        public string q_z_t;

        /// <summary>
        /// 排名
        /// </summary>
        public int q_rank_y;

        public int q_best_time1_y;
        public string q_y_t;

        /// <summary>
        /// 排名
        /// </summary>
        public int q_rank_n;
        public int q_best_time1_n;
        public string q_n_t;
    }

    /// <summary>
    /// Its shuaxin value must hold an integer string, because OnGetPlayerIsRefreshRankResponse
    /// parses it with Int32.Parse.
    /// </summary>
    public class FirstPlayerCurrentRefreshRank {
        public string shuaxin;
    }



    #endregion
}
