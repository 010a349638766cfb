/*
 * Drives the main race-track screen: a header with shop name, season and a live clock, a Bluetooth
 * device picker, a track-update progress panel, six player rows, and the shop and national
 * leaderboards. Other code calls its public methods to fill rows and boards. It sends user choices
 * back through the injected context dispatcher: scan, connect, accept update, and head icon
 * loaded. Per-player state lives in SC_Global.users, keyed by handle ID 1 to 6, and Update adds
 * frame time to each active player's total on every frame. UI elements are found by fixed child
 * indices, so the prefab hierarchy and these indices must stay in step.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;
using UnityEngine.Events;
using strange.extensions.context.api;
using strange.extensions.mediation.impl;
using strange.extensions.dispatcher.eventdispatcher.api;

public class MainPanel_View : View
{
    /// <summary>
    ///界面顶部城市，姓名，和当前赛季名称
    /// </summary>
    public Text NameTitle, CurrentSeasonTitle,timeTitle;

    /// <summary>
    /// 蓝牙连接状态
    /// </summary>
    public Button blueToothState;

    /// <summary>
    /// 赛道列表
    /// </summary>
    public GameObject trackList;

    /// <summary>
    /// BLE设备列表
    /// </summary>
    public Button backMainBtn;
    /// <summary>
    /// Parent for the device cells created by ShowBluetoothList; OnDestroyCell removes every child
    /// under it.
    /// </summary>
    public Transform gridCellParent;

    /// <summary>
    /// 热更新界面
    /// </summary>
    public GameObject updateTrackPanel;
    /// <summary>
    /// Visible only while an update runs; Updating sets its value in the range 0 to 1 from a
    /// percentage string.
    /// </summary>
    public Slider updateTrackSlider;
    public Text updateTrackProgressText;

    /// <summary>
    /// The context-wide dispatcher carries every request this view sends out: scan, connect, update
    /// and head-icon refresh.
    /// </summary>
    [Inject(ContextKeys.CONTEXT_DISPATCHER)]
    public IEventDispatcher dispatcher { get; set; }

    [Inject]
    public AudioManager audioManager { get; set; }

    #region 双屏幕界面逻辑处理控制
    /// <summary>
    /// 玩家排行
    /// </summary>
    public List<GameObject> playerList;

    /// <summary>
    /// Placeholder sprite written back into a row's head image whenever that row is cleared.
    /// </summary>
    public Sprite temp;

    /// <summary>
    /// 店铺排行榜
    /// </summary>
    public List<GameObject> shopRankList;

    /// <summary>
    /// 国内排行
    /// </summary>
    public List<GameObject> nationalRankList;

    /// <summary>
    /// 退出界面处理
    /// </summary>
    public GameObject exitGameBg;
    #endregion
    /// <summary>
    /// 初始化用户名等信息
    /// </summary>
    public void InitTitle()
    {
        NameTitle.text = SC_Global.userShopName;
        CurrentSeasonTitle.text = SC_Global.currentBiSai;
        // Marks the connection as up as soon as the titles are filled; nothing in this class sets
        // it back to false.
        SC_Global.isBlueToothConnect = true;
    }


    void Update()
    {
        // GetKey is true on every frame the key is held, so this only keeps the exit panel active
        // and never hides it.
        if (Input.GetKey(KeyCode.Escape))
        {
            exitGameBg.SetActive(true);
        }

        // Hour is not zero-padded while minute and second are, so 9 hours, 5 minutes and 7 seconds
        // show as "9:05:07".
        timeTitle.text = DateTime.Now.Year + "年" + DateTime.Now.Month + "月" + DateTime.Now.Day + "日   " + DateTime.Now.Hour + ":" + DateTime.Now.Minute.ToString("00") + ":" + DateTime.Now.Second.ToString("00");

        // Handle IDs run from 1 to 6; missing keys and players not on the track are skipped.
        for (int i = 1; i <= 6; i++)
        {
            if (SC_Global.users.ContainsKey(i) && SC_Global.users[i].isUseTrack)
            {
                //累计车手上机时间并显示
                SC_Global.users[i].playerUseTrackTotalTime += Time.deltaTime;
                // The row is picked by playerRank, which is 1-based, so rank 1 writes to
                // playerList[0]; child 4 holds the on-track time, formatted from the truncated
                // whole seconds.
                playerList[SC_Global.users[i].playerRank-1].transform.GetChild(4).GetChild(0).GetComponent<Text>().text = SC_TimeUtil._instance.GetSecondString((int)SC_Global.users[i].playerUseTrackTotalTime);
            }
        }
    }
    #region 扫描蓝牙列表设备相关处理
    /// <summary>
    /// 打开蓝牙列表
    /// </summary>
    public void ShowTrackList()
    {
        // Opens the list and asks for a device scan through the dispatcher.
        audioManager.Play("ButtonClick");
        trackList.SetActive(true);
        dispatcher.Dispatch(IocMediator_Event.OnScanningTrack);
    }

    /// <summary>
    /// 隐藏蓝牙列表
    /// </summary>
    public void HideTrankList()
    {
        audioManager.Play("ButtonClick");
        trackList.SetActive(false);
    }
    /// <summary>
    /// 搜索到蓝牙显示
    /// </summary>
    /// <param name="bluetoothname"></param>
    public void ShowBluetoothList(string bluetoothname)
    {
        // The cell prefab is loaded from Resources on each call, so every reported name adds a new
        // button, including repeats of the same name.
        GameObject go = Instantiate(Resources.Load("Perfabs/cell")) as GameObject;
        go.transform.SetParent(gridCellParent);
        // SetParent keeps world scale by default, so the local scale is reset to one to make the
        // cell match the grid.
        go.transform.localScale = Vector3.one;
        go.GetComponentInChildren<Text>().text = bluetoothname;
        // The lambda captures this call's name, so each button connects to the device it shows.
        go.GetComponentInChildren<Button>().onClick.AddListener(delegate ()
        {//添加按钮事件
             OnShowHome(bluetoothname);
        });
    }
    /// <summary>
    /// 点击选择的蓝牙名称
    /// </summary>
    public void OnShowHome(string bluetoothName)
    {
        audioManager.Play("ButtonClick");
        // The connect request goes out first; then the cells are destroyed and the list is hidden.
        dispatcher.Dispatch(IocMediator_Event.OnConnectDevice,bluetoothName);
        OnDestroyCell();
        trackList.SetActive(false);
    }
    /// <summary>
    /// 删除所有的Cell选项
    /// </summary>
    public void OnDestroyCell()
    {
        // Destroy removes objects only at the end of the frame, so childCount stays fixed during
        // the loop and every index stays valid.
        for (int i = 0; i < gridCellParent.childCount; i++)
        {
            Destroy(gridCellParent.GetChild(i).gameObject);
        }
    }
    /// <summary>
    /// Btn_Refresh 刷新连接设备
    /// </summary>
    public void RefreshLink()
    {
        audioManager.Play("ButtonClick");
        // Only iPhone builds rescan; on other platforms the button just plays the click sound.
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {//只支持苹果 
            ConnectBluetoothTool._instance.FindDevice();
        }
    }
    #endregion

    #region 更新赛道事件处理
    /// <summary>
    /// 更新赛道 Tips：公告处理
    /// </summary>
    public void UpdateNewTrack()
    {
        updateTrackPanel.SetActive(true);
    }
    /// <summary>
    /// 用户不更新赛道
    /// </summary>
    public void NoUpdateTrackButton()
    {
        Debug.Log("用户不更新赛道");
        updateTrackPanel.SetActive(false);
        // Declining the update quits the app instead of returning to the main screen.
        Application.Quit();
    }
    /// <summary>
    /// 用户更新赛道
    /// </summary>
    public void YesUpdateTrackButton()
    {
        audioManager.Play("ButtonClick");
        Debug.Log("用户更新赛道");
        // Children 1 to 3 are the prompt and children 4 to 6 the progress view; UpdateSuccess
        // reverses this swap so the panel opens in its prompt state the next time it is shown.
        updateTrackPanel.transform.GetChild(1).gameObject.SetActive(false);
        updateTrackPanel.transform.GetChild(2).gameObject.SetActive(false);
        updateTrackPanel.transform.GetChild(3).gameObject.SetActive(false);

        updateTrackPanel.transform.GetChild(4).gameObject.SetActive(true);
        updateTrackPanel.transform.GetChild(5).gameObject.SetActive(true);
        updateTrackPanel.transform.GetChild(6).gameObject.SetActive(true);
        updateTrackSlider.gameObject.SetActive(true);

        // Progress comes back through Updating and completion through UpdateSuccess.
        dispatcher.Dispatch(IocMediator_Event.OnYesUpdateTrack );
    }
    /// <summary>
    /// 正在更新赛道
    /// </summary>
    /// <param name="progress"></param>
    public void Updating(string progress,string currentProgress,string totalProgress)
    {
        Debug.LogWarning(progress + ":::更新进度百分比--(HomeBGView)--当前进度：：：" + currentProgress + "总进度:::" + totalProgress);
        updateTrackProgressText.text = progress+"%";
        // progress must parse as a number in percent: "45" shows as "45%" and sets the slider to
        // 0.45.
        updateTrackSlider.value = float.Parse(progress) / 100;
    }
    /// <summary>
    /// 更新赛道完成
    /// </summary>
    public void UpdateSuccess()
    {
        // Hides the panel and restores the prompt children and the hidden progress view, the
        // layout that YesUpdateTrackButton expects.
        updateTrackPanel.SetActive(false);
        updateTrackPanel.transform.GetChild(1).gameObject.SetActive(true);
        updateTrackPanel.transform.GetChild(2).gameObject.SetActive(true);
        updateTrackPanel.transform.GetChild(3).gameObject.SetActive(true);

        updateTrackPanel.transform.GetChild(4).gameObject.SetActive(false);
        updateTrackPanel.transform.GetChild(5).gameObject.SetActive(false);
        updateTrackPanel.transform.GetChild(6).gameObject.SetActive(false);
        updateTrackSlider.gameObject.SetActive(false);
    }
    #endregion
    #region 车手上机、下机及车手信息显示
    /// <summary>
    /// 车手上机
    /// </summary>
    /// <param name="playername"></param>
    /// <param name="index"></param>
    /// <param name="handleID"></param>
    public void OnShowUserUseTrack(string playername,string headicon,int index,int handleID)
    {
        audioManager.Play("PlayerInit");

        string shopname = SC_Global.userShopName;
        string speechstr = handleID + "号手柄，" + playername + "，上机成功！欢迎光临" + shopname + "。祝您创造最好的成绩!";
        SC_SpeechTools._instance.OnSynthesisPlay(speechstr);
        // index is the 1-based row whose head image sits under child 2/0/0. The download runs as a
        // coroutine, so the row keeps its old sprite until the download completes.
        StartCoroutine(GetHeadIcon(handleID, headicon, playerList[index - 1].transform.GetChild(2).GetChild(0).GetChild(0).GetComponentInChildren<Image>()));

    }
    /// <summary>
    /// 获取用户头像
    /// </summary>
    /// <param name="headimg"></param>
    /// <returns></returns>
    IEnumerator GetHeadIcon(int handleID, string headicon, Image headimg)
    {
        WWW www = new WWW("http://" + headicon);
        yield return www;
        // On error nothing on screen changes, and the row keeps whatever sprite it had.
        if (www.isDone && www.error == null)
        {
            Texture2D tempTexture = www.texture;
            // The sprite covers the whole texture, with its pivot at the centre.
            Sprite tempSprite = Sprite.Create(tempTexture, new Rect(0, 0, tempTexture.width, tempTexture.height), new Vector2(0.5f, 0.5f));
            headimg.sprite = tempSprite;
            // The player may have left while the download ran, so the sprite is stored and a rank
            // refresh dispatched only if the handle ID is still present.
            if (SC_Global.users.ContainsKey(handleID))
            {
                SC_Global.users[handleID].playerHeadIconSprite = tempSprite;
                dispatcher.Dispatch(IocMediator_Event.OnGetHeadRefreshRank);
            }
        }
        // Dispose runs on both success and failure.
        www.Dispose();
    }

    /// <summary>
    /// 车手下机
    /// </summary>
    /// <param name="playername"></param>
    /// <param name="playerUseTrackTotalTime"></param>
    /// <param name="index"></param>
    /// <param name="handleID"></param>
    public void OnHideUserUseTrack(int handleID, string playername, float playerUseTrackTotalTime, int index)
    {
        string speechstr = handleID + "号手柄，" + playername + "，下机成功！本次上机共体验了"+ SC_TimeUtil._instance.GetSpeechSecondString((int)playerUseTrackTotalTime) +"，别忘了可以通过公众号随时查看您的排行!";
        SC_SpeechTools._instance.OnSynthesisPlay(speechstr);
        // Clears name, head, best lap, on-track time and last lap, but leaves the handle-ID text
        // under child 2/1 in place.
        playerList[index - 1].transform.GetChild(0).GetChild(0).GetComponent<Text>().text = "";
        playerList[index - 1].transform.GetChild(2).GetChild(0).GetChild(0).GetComponentInChildren<Image>().sprite = temp;
        playerList[index - 1].transform.GetChild(3).GetChild(0).GetComponent<Text>().text = "";
        playerList[index - 1].transform.GetChild(4).GetChild(0).GetComponent<Text>().text = "";
        playerList[index - 1].transform.GetChild(5).GetChild(0).GetComponent<Text>().text = "";
    }
    /// <summary>
    /// 调用车手实时的状态ui
    /// </summary>
    /// <param name="index"></param>
    /// <param name="bestTime"></param>
    /// <param name="lastTime"></param>
    public void ShowCurrentPlayerStatusUI(int index, int bestTime, int lastTime)
    {
        Debug.LogWarning("Unity:::实时显示用户最佳单圈：：：" + index + ":::" + bestTime);
        // Lap times arrive in milliseconds and are divided by 1000, so 65432 becomes 65.432
        // seconds before formatting.
        playerList[index - 1].transform.GetChild(3).GetChild(0).GetComponent<Text>().text = SC_TimeUtil._instance.GetSecondString(Convert.ToSingle(bestTime)/1000);
        playerList[index - 1].transform.GetChild(5).GetChild(0).GetComponent<Text>().text = SC_TimeUtil._instance.GetSecondString(Convert.ToSingle(lastTime) / 1000);
    }

    /// <summary>
    /// Fills 1-based row index with name, head sprite, handle ID and lap times; useTrackTime is not
    /// written here, because Update keeps the on-track column current.
    /// </summary>
    public void ShowCurrentPlayerRank(int index, string name, int handID, Sprite headIcon, int bestTime, int lastTime, float useTrackTime)
    {
        Debug.LogWarning("排名:" + index + "车手姓名:" + name + "车手手柄号::" + handID + "车手最快单圈成绩::" + bestTime + "车手上一圈成绩:：" + lastTime);

        playerList[index - 1].transform.GetChild(0).GetChild(0).GetComponent<Text>().text = name;
        playerList[index - 1].transform.GetChild(2).GetChild(0).GetChild(0).GetComponentInChildren<Image>().sprite = headIcon;
        playerList[index - 1].transform.GetChild(2).GetChild(1).GetComponent<Text>().text = handID.ToString();
        playerList[index - 1].transform.GetChild(3).GetChild(0).GetComponent<Text>().text = SC_TimeUtil._instance.GetSecondString(Convert.ToSingle(bestTime) / 1000);
        playerList[index - 1].transform.GetChild(5).GetChild(0).GetComponent<Text>().text = SC_TimeUtil._instance.GetSecondString(Convert.ToSingle(lastTime) / 1000);
    }
    /// <summary>
    /// 判断当前某个车手界面是显示狀態
    /// </summary>
    /// <param name="index"></param>
    /// <returns></returns>
    public bool IsNullPlayerRankInfo(int index)
    {
        // A row counts as empty when its name text is blank, which is the state that
        // OnHideUserUseTrack and HideNullPlayerRankInfo leave it in.
        if (playerList[index - 1].transform.GetChild(0).GetChild(0).GetComponent<Text>().text == "")
        {//没有此车手，表示不是下机
            Debug.LogWarning("当前排行第："+ index + "的位置没有人存在");
            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// 判断某个车手界面是显示狀態的手柄ID
    /// </summary>
    /// <param name="index"></param>
    /// <returns></returns>
    public string GetPlayerHandIDInfo(int index)
    {
        // Returns the handle-ID text even for an emptied row, because clearing a row either leaves
        // that text or rewrites it.
        return playerList[index - 1].transform.GetChild(2).GetChild(1).GetComponent<Text>().text;
    }
    /// <summary>
    /// 车手界面信息是空的
    /// </summary>
    public void HideNullPlayerRankInfo(int index, string handID)
    {
        // Same clearing as OnHideUserUseTrack, without speech, and it also sets the handle-ID text
        // to the given value.
        playerList[index - 1].transform.GetChild(0).GetChild(0).GetComponent<Text>().text = "";
        playerList[index - 1].transform.GetChild(2).GetChild(0).GetChild(0).GetComponentInChildren<Image>().sprite = temp;
        playerList[index - 1].transform.GetChild(2).GetChild(1).GetComponent<Text>().text = handID;
        playerList[index - 1].transform.GetChild(3).GetChild(0).GetComponent<Text>().text = "";
        playerList[index - 1].transform.GetChild(4).GetChild(0).GetComponent<Text>().text = "";
        playerList[index - 1].transform.GetChild(5).GetChild(0).GetComponent<Text>().text = "";
    }
    #endregion


    #region 排行信息响铃处理
    /// <summary>
    /// 店铺排行
    /// </summary>
    /// <param name="index"></param>
    /// <param name="rank"></param>
    /// <param name="name"></param>
    /// <param name="bestTimeAddData"></param>
    /// <param name="bestTime"></param>
    public void ShowShopRank(int index, int rank, string name, string bestTimeAddData, int bestTime)
    {
        // Only the part before the first space is shown, so a value holding a date and a time
        // keeps just the date; with no space, the whole string is used.
        string[] date = bestTimeAddData.Split(' ');
        // index picks which shop board; rank is 1-based and picks child rank-1 of that board,
        // whose children hold rank, name and best time, with the date as a child of the time text.
        shopRankList[index].transform.GetChild(rank - 1).GetChild(0).GetComponent<Text>().text = rank.ToString();
        shopRankList[index].transform.GetChild(rank - 1).GetChild(1).GetComponent<Text>().text = name;
        shopRankList[index].transform.GetChild(rank - 1).GetChild(2).GetComponent<Text>().text = SC_TimeUtil._instance.GetSecondString(Convert.ToSingle(bestTime) / 1000);
        shopRankList[index].transform.GetChild(rank - 1).GetChild(2).GetChild(0).GetComponent<Text>().text = date[0];
    }

    /// <summary>
    /// 国内排行
    /// </summary>
    /// <param name="index"></param>
    /// <param name="rank"></param>
    /// <param name="name"></param>
    /// <param name="bestTime"></param>
    /// <param name="bestTimeAddData"></param>
    /// <returns></returns>
    public void ShowNationalRank(int index, int rank, string name, int bestTime, string bestTimeAddData, string team)
    {
        string[] date = bestTimeAddData.Split(' ');
        nationalRankList[index].transform.GetChild(rank - 1).GetChild(0).GetComponent<Text>().text = rank.ToString();
        nationalRankList[index].transform.GetChild(rank - 1).GetChild(1).GetComponent<Text>().text = name;
        nationalRankList[index].transform.GetChild(rank - 1).GetChild(2).GetComponent<Text>().text = SC_TimeUtil._instance.GetSecondString(Convert.ToSingle(bestTime) / 1000);
        nationalRankList[index].transform.GetChild(rank - 1).GetChild(2).GetChild(0).GetComponent<Text>().text = date[0];
        // National rows match the shop layout and add the team name at child 3.
        nationalRankList[index].transform.GetChild(rank - 1).GetChild(3).GetComponent<Text>().text = team;

    }
    /// <summary>
    /// 点击返回 获取第一名车手名称
    /// </summary>
    /// <returns></returns>
    public string ShowFirstPlayerName()
    {
        // Returns the name in the top row, which is empty when that row has been cleared.
        return playerList[0].transform.GetChild(0).GetChild(0).GetComponent<Text>().text;
    }

    /// <summary>
    /// 同一排行第一名虚线显示
    /// </summary>
    /// <param name="index"></param>
    /// <param name="rank"></param>
    /// <param name="name"></param>
    /// <param name="bestTime"></param>
    public void ShowFirstPlayerOnShopRank(int index, int rank, string name, int bestTime, string bestTimeAddData)
    {
        // With a null or empty date string, the array keeps its null entries, so date[0] is null
        // and the date text is set to null.
        string[] date = new string[2];
        if (bestTimeAddData != "" && bestTimeAddData != null)
        {
            date = bestTimeAddData.Split(' ');
        }

        Debug.LogWarning("索引位置为：" + index + "的排名第：" + rank + "姓名为：" + name + "最快时间为::" + bestTime + "日期为：：" + date[0]);
        // Child 10 is a separate row after the ranked rows, holding the pinned first-place entry;
        // each of its fields is written only after its null check.
        if (shopRankList[index].transform.GetChild(10).GetChild(0) != null)
        {
            shopRankList[index].transform.GetChild(10).GetChild(0).GetComponent<Text>().text = rank.ToString();
        }
        else
        {
            Debug.LogWarning("shopRankList[index].transform.GetChild(10).GetChild(0) 为 null");
        }

        if (shopRankList[index].transform.GetChild(10).GetChild(1) != null)
        {
            shopRankList[index].transform.GetChild(10).GetChild(1).GetComponent<Text>().text = name;
        }
        else
        {
            Debug.LogWarning("shopRankList[index].transform.GetChild(10).GetChild(1) 为 null");
        }
        
        if (shopRankList[index].transform.GetChild(10).GetChild(2) != null)
        {
            shopRankList[index].transform.GetChild(10).GetChild(2).GetComponent<Text>().text = SC_TimeUtil._instance.GetSecondString(Convert.ToSingle(bestTime) / 1000);
        }
        else
        {
            Debug.LogWarning(" shopRankList[index].transform.GetChild(10).GetChild(2) 为 null");
        }

        if (shopRankList[index].transform.GetChild(10).GetChild(2).GetChild(0) != null)
        {
            shopRankList[index].transform.GetChild(10).GetChild(2).GetChild(0).GetComponent<Text>().text = date[0];
        }
        else
        {
            Debug.LogWarning("shopRankList[index].transform.GetChild(10).GetChild(2).GetChild(0) 为 null");
        }

       
    }

    /// <summary>
    /// 隐藏排行中第一名虚线显示
    /// </summary>
    /// <param name="index"></param>
    public void ClearFirstPlayerOnShopRank(int index)
    {
        // Blanks all four fields of the pinned row so the board shows no first-place entry.
        shopRankList[index].transform.GetChild(10).GetChild(0).GetComponent<Text>().text = "";
        shopRankList[index].transform.GetChild(10).GetChild(1).GetComponent<Text>().text = "";
        shopRankList[index].transform.GetChild(10).GetChild(2).GetComponent<Text>().text = "";
        shopRankList[index].transform.GetChild(10).GetChild(2).GetChild(0).GetComponent<Text>().text = "";
    }

    /// <summary>
    /// 隐藏国内第一名虚线显示
    /// </summary>
    /// <param name="index"></param>
    public void ClearFirstPlayerOnNationalRank(int index)
    {
        // Same as the shop version, plus the team text at child 3.
        nationalRankList[index].transform.GetChild(10).GetChild(0).GetComponent<Text>().text = "";
        nationalRankList[index].transform.GetChild(10).GetChild(1).GetComponent<Text>().text = "";
        nationalRankList[index].transform.GetChild(10).GetChild(2).GetComponent<Text>().text = "";
        nationalRankList[index].transform.GetChild(10).GetChild(2).GetChild(0).GetComponent<Text>().text = "";
        nationalRankList[index].transform.GetChild(10).GetChild(3).GetComponent<Text>().text = "";
    }

    /// <summary>
    /// 国内排行第一名在虚线显示
    /// </summary>
    /// <returns></returns>
    public void ShowFirstPlayerOnNationalRank(int index, int rank, string name, int bestTime, string team, string bestTimeAddData)
    {
        // Unlike the shop version, bestTimeAddData is split here without a null or empty check.
        string[] date = bestTimeAddData.Split(' ');
        nationalRankList[index].transform.GetChild(10).GetChild(0).GetComponent<Text>().text = rank.ToString(); ;
        nationalRankList[index].transform.GetChild(10).GetChild(1).GetComponent<Text>().text = name;
        nationalRankList[index].transform.GetChild(10).GetChild(2).GetComponent<Text>().text = SC_TimeUtil._instance.GetSecondString(Convert.ToSingle(bestTime) / 1000);
        nationalRankList[index].transform.GetChild(10).GetChild(2).GetChild(0).GetComponent<Text>().text = date[0];
        nationalRankList[index].transform.GetChild(10).GetChild(3).GetComponent<Text>().text = team;
    }
    /// <summary>
    /// The four phrase endings that both record announcements pick from at random.
    /// </summary>
    string[] speechPlayerNewGradeSoundRandom = new string[] { "突破新纪录", "刷新纪录", "创造新纪录", "刷新最快单圈" };
    /// <summary>
    /// 市内排位刷新播报语音
    /// </summary>
    /// <param name="playername"></param>
    public void SpeechPlayerNewGradeSound(string playername)
    {
        // The int overload of Random.Range excludes its upper bound, so index runs from 0 to 3 and
        // every phrase can be picked.
        int index = UnityEngine.Random.Range(0, 4);

        string speechstr = "恭喜车手" + playername + speechPlayerNewGradeSoundRandom[index];

        SC_SpeechTools._instance.OnSynthesisPlay(speechstr);
    }
    /// <summary>
    /// 刷新第一名播报语音
    /// </summary>
    /// <param name="handleID"></param>
    /// <param name="playername"></param>
    public void SpeechPlayerNewGradeAndFisetSound(int handleID,string playername)
    {
        int index = UnityEngine.Random.Range(0, 4);

        // Same phrase choice, with the handle number added and a closing line saying the player
        // now leads.
        string speechstr = "恭喜"+ handleID + "号手柄车手，" + playername + speechPlayerNewGradeSoundRandom[index] +"，并领先成为第一名！"; 

        SC_SpeechTools._instance.OnSynthesisPlay(speechstr);
    }

    /// <summary>
    /// 全国排行刷新语音播报提示
    /// </summary>
    public void SpeechNotionalRefreshSound(int shuaxin)
    {
        string speechstr = "";
        // Values 1 to 4 announce the daily, weekly, monthly and yearly national board refreshes; 0
        // and any other value stay silent.
        switch (shuaxin)
        {
            case 0:
                break;
            case 1:
                speechstr = "请注意！全国排行榜日榜刷新了";
                Debug.LogWarning("请注意！全国排行榜日榜刷新了");
                SC_SpeechTools._instance.OnSynthesisPlay(speechstr);
                break;
            case 2:
                speechstr = "请注意！全国排行榜周榜刷新了";
                Debug.LogWarning("请注意！全国排行榜周榜刷新了");
                SC_SpeechTools._instance.OnSynthesisPlay(speechstr);
                break;
            case 3:
                speechstr = "请注意！全国排行榜月榜刷新了";
                Debug.LogWarning("请注意！全国排行榜月榜刷新了");
                SC_SpeechTools._instance.OnSynthesisPlay(speechstr);
                break;
            case 4:
                speechstr = "请注意！全国排行榜年榜刷新了";
                Debug.LogWarning("请注意！全国排行榜年榜刷新了");
                SC_SpeechTools._instance.OnSynthesisPlay(speechstr);
                break;
        }

    }
    #endregion
}
