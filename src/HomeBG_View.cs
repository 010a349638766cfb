/*
 * Home screen UI: its buttons dispatch events to HomeBG_Mediator (scan, connect, confirm firmware
 * update, create game, records), and the mediator calls back into it for update prompts, the QR
 * code, the bind result, discovered tracks and update progress. Several methods address children
 * by sibling index, so the hierarchy order of this object, updatePanel and updateTrackPanel must
 * match them. When an update starts, children 1–3 of a panel are hidden and 4–6 shown. Track cells
 * are built from a Resources prefab, each bound to its own name for the connect event.
 */
using DG.Tweening;
using strange.extensions.context.api;
using strange.extensions.dispatcher.eventdispatcher.api;
using strange.extensions.mediation.impl;
using UnityEngine;
using UnityEngine.UI;

public class HomeBG_View : View
{
    [Inject(ContextKeys.CONTEXT_DISPATCHER)]
    public IEventDispatcher dispatcher { get; set; }
    
     [Inject]
     public AudioManager audioManager { get; set; }
    /// <summary>
    /// 服务器ip-测试机
    /// </summary>
    private string ip = "203.0.113.5";
    /// <summary>
    /// 服务器端口-测试机
    /// </summary>
    private int port = 2500;
    [HideInInspector]
    public string newApkUrl = "";
    //赛道列表
    public GameObject trackList;
    //扫描出来的赛道容器
    public Transform gridCellParent;
    //退出游戏按钮
    public GameObject exitGameBg;
    //下载新版本安装包得panel
    public GameObject updatePanel;
    //更新赛道固件的panel
    public GameObject updateTrackPanel;
    //更新赛道固件滚动条
    public Slider updateTrackSlider;
    //更新赛道固件进度百分比
    public Text updateTrackProgressText;
    //二维码
    public Image qrCode;

    //检测退出游戏
    private void Update()
    {
        // GetKey is true on every frame the key is held; this only shows exitGameBg and never
        // hides it.
        if (Input.GetKey(KeyCode.Escape))
        {
            exitGameBg.SetActive(true);
        }
    }

    /// <summary>
    /// 是否更新安卓逻辑的方法
    /// </summary>
    public void UpdateNewApk()
    {
        // The user then chooses through NoUpdateButton or YesUpdateButton.
        updatePanel.SetActive(true);
    }
    /// <summary>
    /// 不更新 按钮点击
    /// </summary>
    public void NoUpdateButton()
    {
        Debug.Log("用户不更新");
        updatePanel.SetActive(false);
        // Declining the update quits the app; Application.Quit has no effect in the editor.
        Application.Quit();
    }

    /// <summary>
    /// 玩家选择点击更新
    /// </summary>
    public void YesUpdateButton()
    {
        Debug.Log("用户更新");
        // Hides children 1–3 and shows 4–6 of updatePanel, switching it from the prompt to the
        // download view.
        updatePanel.transform.GetChild(1).gameObject.SetActive(false);
        updatePanel.transform.GetChild(2).gameObject.SetActive(false);
        updatePanel.transform.GetChild(3).gameObject.SetActive(false);
        updatePanel.transform.GetChild(4).gameObject.SetActive(true);
        updatePanel.transform.GetChild(5).gameObject.SetActive(true);
        updatePanel.transform.GetChild(6).gameObject.SetActive(true);
        DownloadScript.Instance.downloadSlider.gameObject.SetActive(true);
        // newApkUrl was set by the mediator from load_url before the panel was opened.
        DownloadScript.Instance.DownLoadClick(newApkUrl);
        //我们进入下载逻辑。并且下载显示更多的ui
    }

    /// <summary>
    /// 展示二维码
    /// </summary>
    /// <param name="qrcode"></param>
    public void ShowQRCode(Sprite qrcode)
    {
        qrCode.sprite = qrcode;
    }

    /// <summary>
    /// 关闭二维码显示主页
    /// </summary>
    public void ShowHomeBg()
    {
        // Hides children 0–2 and shows 3–5; child 2 is the same object that ShowBindFailBg scales.
        transform.GetChild(0).gameObject.SetActive(false);
        transform.GetChild(1).gameObject.SetActive(false);
        transform.GetChild(2).gameObject.SetActive(false);
        transform.GetChild(3).gameObject.SetActive(true);
        transform.GetChild(4).gameObject.SetActive(true);
        transform.GetChild(5).gameObject.SetActive(true);
    }

    /// <summary>
    /// 展示绑定失败显示
    /// </summary>
    public void ShowBindFailBg()
    {
        // Scales child 2 up to full size over 0.5 s, then OnComplete chains disBindTips so the tip
        // shrinks again on its own.
        transform.GetChild(2).DOScale(Vector3.one, 0.5f).SetEase(Ease.OutBack).OnComplete(disBindTips);
    }

    public void disBindTips()
    {
        // Shrinks the tip back to zero over 0.5 s, ending the chain started by ShowBindFailBg.
        transform.GetChild(2).DOScale(Vector3.zero, 0.5f).SetEase(Ease.InBack);
    }

    /// <summary>
    /// 点击扫描赛道
    /// </summary>
    public void LinkCarreraBtnOnClick()
    {
        // Dispatched before the panel opens, so the mediator resets bluetoothList before any scan
        // results arrive; the panel then scales to full size over 0.3 s.
        dispatcher.Dispatch(IocMediator_Event.OnScanningTrack);
        audioManager.Play("ButtonClick");
        //播放扫描动画
        DOTween.To(() => trackList.transform.localScale, x => trackList.transform.localScale = x, Vector3.one, 0.3f
        );
    }

    /// <summary>
    /// 创建游戏
    /// </summary>
    public void CreateGameBtnOnClick()
    {
        audioManager.Play("ButtonClick");
        dispatcher.Dispatch(IocMediator_Event.OnInitCreateGameBg);
    }

    /// <summary>
    /// 比赛记录
    /// </summary>
    public void GameLogBtnOnClick()
    {
        dispatcher.Dispatch(IocMediator_Event.OnInitGameRecordBg);
        // Both events are sent in this order: one initialises the record screen, the other
        // requests its data.
        dispatcher.Dispatch(IocMediator_Event.OnGameRecord);
    }

    /// <summary>
    /// 根据传递进来的数据展示赛道
    /// </summary>
    /// <param name="bluetoothname"></param>
    public void ShowBluetoothList(string bluetoothname)
    {
        // The prefab path must match a Resources folder entry exactly, including its spelling.
        GameObject go = Instantiate(Resources.Load("Perfabs/cell")) as GameObject;
        go.transform.SetParent(gridCellParent);
        // SetParent keeps the world transform by default, so the scale is reset to one under the
        // grid.
        go.transform.localScale = Vector3.one;
        go.GetComponentInChildren<Text>().text = bluetoothname;
        // The lambda captures this cell's own name, so each button connects to the track it
        // displays.
        go.GetComponentInChildren<Button>().onClick.AddListener(() => { OnShowHome(bluetoothname); });
    }

    /// <summary>
    /// 回到主页。连接选中的赛道
    /// </summary>
    /// <param name="bluetoothName"></param>
    public void OnShowHome(string bluetoothName)
    {
        dispatcher.Dispatch(IocMediator_Event.OnConnectDevice, bluetoothName);
        // Cells are cleared before the panel shrinks, so the next scan starts with an empty grid.
        OnDestroyCell();
        //播放关闭动画
        DOTween.To(() => trackList.transform.localScale, x => trackList.transform.localScale = x, Vector3.zero, 0.3f
        );
        audioManager.Play("PanelClose");
    }

    /// <summary>
    /// 每次关闭移除赛道列表
    /// </summary>
    public void OnDestroyCell()
    {
        for (int i = 0; i < gridCellParent.childCount; i++)
        {
            // Destroy is deferred to the end of the frame, so childCount and the child indices
            // stay the same throughout the loop.
            Destroy(gridCellParent.GetChild(i).gameObject);
        }
    }

    /// <summary>
    /// 刷新连接
    /// </summary>
    public void RefreshLink()
    {
        if (Application.platform == RuntimePlatform.Android)
        { 
           // Unlike LinkCarreraBtnOnClick, this calls the tool directly, so the mediator's
           // bluetoothList is not reset.
           ConnectBluetoothTool._instance.FindDevice();

        }
    }

    /// <summary>
    /// 是否更新赛道固件
    /// </summary>
    public void UpdateNewTrack()
    {
        updateTrackPanel.SetActive(true);
    }

    /// <summary>
    /// 不更新赛道固件
    /// </summary>
    public void NoUpdateTrackButton()
    {
        Debug.Log("用户不更新赛道");
        updateTrackPanel.SetActive(false);
        // Declining the firmware update also quits the app.
        Application.Quit();
    }

    /// <summary>
    /// 确认更新赛道固件
    /// </summary>
    public void YesUpdateTrackButton()
    {
        Debug.Log("用户更新赛道");
        // Same swap as YesUpdateButton: children 1–3 off and 4–6 on, switching the panel to its
        // progress view.
        updateTrackPanel.transform.GetChild(1).gameObject.SetActive(false);
        updateTrackPanel.transform.GetChild(2).gameObject.SetActive(false);
        updateTrackPanel.transform.GetChild(3).gameObject.SetActive(false);
        updateTrackPanel.transform.GetChild(4).gameObject.SetActive(true);
        updateTrackPanel.transform.GetChild(5).gameObject.SetActive(true);
        updateTrackPanel.transform.GetChild(6).gameObject.SetActive(true);
        updateTrackSlider.gameObject.SetActive(true);
        //通知app升级赛道固件
        dispatcher.Dispatch(IocMediator_Event.OnYesUpdateTrack);
    }

    public void Updating(string progress, string currentProgress, string totalProgress)
    {
        Debug.LogWarning(progress + ":::更新进度百分比--(HomeBGView)--当前进度：：：" + currentProgress + "总进度:::" + totalProgress);
        updateTrackProgressText.text = progress+"%";
        // Progress is a percentage string, so "45" gives a slider value of 0.45; a non-numeric
        // string makes float.Parse throw.
        updateTrackSlider.value = float.Parse(progress) / 100;

    }

    public void UpdateSuccess()
    {
        // Restores children 1–3 and hides 4–6 and the slider, so the panel is back in its prompt
        // layout if it is shown again.
        updateTrackPanel.SetActive(false);
        updateTrackPanel.transform.GetChild(1).gameObject.SetActive(true);
        updateTrackPanel.transform.GetChild(2).gameObject.SetActive(true);
        updateTrackPanel.transform.GetChild(3).gameObject.SetActive(true);
        updateTrackPanel.transform.GetChild(4).gameObject.SetActive(false);
        updateTrackPanel.transform.GetChild(5).gameObject.SetActive(false);
        updateTrackPanel.transform.GetChild(6).gameObject.SetActive(false);
        updateTrackSlider.gameObject.SetActive(false);
    }
}
