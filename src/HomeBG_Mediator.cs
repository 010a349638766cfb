/*
 * Drives the home screen. On registration it subscribes to twelve dispatcher events and then
 * dispatches OnUpdateGame, which posts the app version to the server. Depending on the reply, it
 * either opens the download panel or dispatches OnStartWebSocket, which opens the socket
 * connection and arms the heartbeat. Later events bring server replies and device results as
 * string payloads, which are parsed and turned into HomeBG_View calls: QR code download, bind
 * result, discovered track names, connect requests and firmware progress. The only state held here
 * is bluetoothList, which OnScanningTrack must create before OnSearchDevice can record names.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using LitJson;
using strange.extensions.context.api;
using strange.extensions.dispatcher.eventdispatcher.api;
using strange.extensions.mediation.impl;
using UnityEngine;
using UnityEngine.Events;

public class HomeBG_Mediator : Mediator
{
    [Inject(ContextKeys.CONTEXT_DISPATCHER)]
    public IEventDispatcher dispatcher { get; set; }
    [Inject] public HomeBG_View homeBG_View { get; set; }
    /// <summary>
    /// 服务器ip-测试机
    /// </summary>
    private string ip = NetworkSetting.mServerHost;
    /// <summary>
    /// 服务器端口-测试机
    /// </summary>
    private int port = 2500;
    /// <summary>
    /// 版本更新url
    /// </summary>
    private string updateUrl = "http://" + NetworkSetting.mServerHost + "/race/index.php/Bisai/Jiekou/get_version";
    /// <summary>
    /// 赛道信息 ble连接参数
    /// </summary>
    public List<string> bluetoothList;
    public override void OnRegister()
    {
        //每次进入主页检测是否有新版本
        dispatcher.AddListener(IocMediator_Event.OnUpdateGame, OnUpdateGame);
        //开启websocket
        dispatcher.AddListener(IocMediator_Event.OnStartWebSocket, OnStartWebSocket);
        //接受心跳
        dispatcher.AddListener(IocMediator_Event.OnHeartBeatResponse, OnHeartBeatResponse);
        //绑定用户收到服务器的信息
        dispatcher.AddListener(IocMediator_Event.OnBindUserInfo, OnBindUserInfo);
        //绑定设备收到服务器的返回信息
        dispatcher.AddListener(IocMediator_Event.OnBindUserReturnSuccessInfo, OnBindUserReturnSuccessInfo);
        //扫描赛道
        dispatcher.AddListener(IocMediator_Event.OnScanningTrack, OnScanningTrack);
        //搜索到赛道
        dispatcher.AddListener(IocMediator_Event.OnSearchDevice, OnSearchDevice);
        //选中赛道进行连接
        dispatcher.AddListener(IocMediator_Event.OnConnectDevice, OnConnectDevice);
        //升级赛道固件
        dispatcher.AddListener(IocMediator_Event.OnUpdateTrack, OnUpdateTrack);
        //确认升级赛道固件
        dispatcher.AddListener(IocMediator_Event.OnYesUpdateTrack, OnYesUpdateTrack);
        //刷新赛道固件升级进度
        dispatcher.AddListener(IocMediator_Event.OnUpdating, OnUpdating);
        //赛道固件更新成功
        dispatcher.AddListener(IocMediator_Event.OnUpdateSuccess, OnUpdateSuccess);
        // Dispatched only after every listener above is added, so OnUpdateGame is already
        // subscribed and the version check starts as soon as the mediator registers.
        dispatcher.Dispatch(IocMediator_Event.OnUpdateGame);
    }

    public override void OnRemove()
    {
        // Each removal must match an AddListener in OnRegister with the same event and handler.
        dispatcher.RemoveListener(IocMediator_Event.OnUpdateGame, OnUpdateGame);
        dispatcher.RemoveListener(IocMediator_Event.OnStartWebSocket, OnStartWebSocket);
        dispatcher.RemoveListener(IocMediator_Event.OnHeartBeatResponse, OnHeartBeatResponse);
        dispatcher.RemoveListener(IocMediator_Event.OnBindUserInfo, OnBindUserInfo);
        dispatcher.RemoveListener(IocMediator_Event.OnBindUserReturnSuccessInfo, OnBindUserReturnSuccessInfo);
        dispatcher.RemoveListener(IocMediator_Event.OnScanningTrack, OnScanningTrack);
        dispatcher.RemoveListener(IocMediator_Event.OnSearchDevice, OnSearchDevice);
        dispatcher.RemoveListener(IocMediator_Event.OnConnectDevice, OnConnectDevice);
        dispatcher.RemoveListener(IocMediator_Event.OnUpdateTrack, OnUpdateTrack);
        dispatcher.RemoveListener(IocMediator_Event.OnYesUpdateTrack, OnYesUpdateTrack);
        dispatcher.RemoveListener(IocMediator_Event.OnUpdating, OnUpdating);
        dispatcher.RemoveListener(IocMediator_Event.OnUpdateSuccess, OnUpdateSuccess);
    }

    /// <summary>
    /// 检测版本
    /// </summary>
    public void OnUpdateGame()
    {
        // The coroutine runs on this mediator's MonoBehaviour, so it stops if the mediator's
        // object is destroyed mid-request.
        StartCoroutine(CheckVersionCode(updateUrl));
    }

    /// <summary>
    /// 返回检测版本状态（0=>不一致。进入更新2=>数据错误。1=>最新版本进入socket）
    /// </summary>
    /// <param name="url"></param>
    /// <returns></returns>
    IEnumerator CheckVersionCode(string url)
    {
        WWWForm form = new WWWForm();
        // The server compares this field against its own version and answers with the Cmd code
        // read below.
        form.AddField("version", Application.version);
        using WWW www = new WWW(url, form);
        yield return www;
        // On a network error the reply is only logged, so neither the update panel nor the
        // websocket is started.
        if (www.error != null)
        {
            Debug.Log("Error:" + www.error);
        }
        else
        {
            // The first three bytes, the length of utf8Bom, are dropped before decoding, so the
            // reply must begin with those bytes or its first characters are cut off.
            byte[] utf8Bom = { 0xef, 0xbb, 0xbf };
            string data =
                System.Text.Encoding.UTF8.GetString(www.bytes, 3,
                    www.bytes.Length - utf8Bom.Length);

            // The reply is JSON with Cmd and Msg; Msg is itself a JSON string and is parsed a
            // second time into versionInfo.
            JsonData response = JsonMapper.ToObject(data);
            string cmd = response["Cmd"].ToString();
            Debug.Log(cmd);
            string msg = response["Msg"].ToString();
            Debug.Log(msg);
            JsonData versionInfo = JsonMapper.ToObject(msg);
            // Read before Cmd is examined, so every reply, including Cmd 1 and 2, is expected to
            // carry load_url; YesUpdateButton later downloads from this value.
            homeBG_View.newApkUrl = versionInfo["load_url"].ToString();
            Debug.Log(homeBG_View.newApkUrl);
            // Cmd 0 only opens the update prompt; what happens next depends on which button the
            // user presses in HomeBG_View.
            if (cmd == "0")
            {
                Debug.Log("版本不一致，可能需要更新");

                homeBG_View.UpdateNewApk();
            }
            else if (cmd == "1")
            {
                Debug.Log("没有最新版本");
                // Cmd 1 is the only path from the version check to the websocket.
                dispatcher.Dispatch(IocMediator_Event.OnStartWebSocket);
            }
            else if (cmd == "2")
            {
                // Cmd 2, and any other value, only logs, leaving the home screen without a socket
                // connection.
                Debug.Log("格式错误");
            }
        }
    }

    /// <summary>
    /// 开启websocket
    /// </summary>
    public void OnStartWebSocket()
    {
        // Uses the ip and port fields; the connection coroutine is run on this mediator.
        StartCoroutine(BaseController.GetInstance().SetWebSocketConnecction(ip, port));
        HeartBeatTools._instance.isStart = true;
    }

    /// <summary>
    /// 检验心跳接受
    /// </summary>
    public void OnHeartBeatResponse(IEvent evt)
    {
        // Each heartbeat reply puts HeartBeatTools back to time 5 and totalTime 30 and keeps
        // isStart set.
        HeartBeatTools._instance.time = 5.0f;
        HeartBeatTools._instance.isStart = true;
        HeartBeatTools._instance.totalTime = 30;
    }

    /// <summary>
    /// 绑定用户收到服务器赛道二维码的信息
    /// </summary>
    public void OnBindUserInfo(IEvent evt)
    {
        // The payload must be the QR image URL as a string; any other type fails the cast.
        var qrCodeUrl = (string)evt.data;
        StartCoroutine(GetQRCode(qrCodeUrl));
    }

    /// <summary>
    /// 绑定用户成功收到服务器的返回信息
    /// </summary>
    public void OnBindUserReturnSuccessInfo(IEvent evt)
    {
        var param = (string)evt.data;
        // Only "1" and "0" are handled; any other string leaves the screen unchanged.
        if (param == "1")
        {
            Debug.Log("绑定成功");
            homeBG_View.ShowHomeBg();
        }
        else if (param == "0")
        {
            Debug.Log("绑定失败");
            homeBG_View.ShowBindFailBg();
        }
    }

    /// <summary>
    /// 请求二维码图片
    /// </summary>
    /// <param name="url"></param>
    /// <returns></returns>
    private IEnumerator GetQRCode(string url)
    {
        using var www = new WWW(url);
        yield return www;
        // Failed downloads are dropped without a log, so the QR image keeps its previous sprite.
        if (www.isDone)
        {
            if (www.error == null)
            {
                Texture2D texture2d = www.texture;
                // The sprite spans the whole texture with a centred pivot.
                var sprite = Sprite.Create(texture2d, new Rect(0, 0, texture2d.width, texture2d.height),
                    new Vector2(0.5f, 0.5f));
                homeBG_View.ShowQRCode(sprite);
            }
        }
    }

    /// <summary>
    /// 点击扫描赛道
    /// </summary>
    public void OnScanningTrack()
    {
        // A fresh list per scan, so names seen in an earlier scan can be listed again.
        bluetoothList = new List<string>();
        // On other platforms the scan does nothing, and no cells appear.
        if (Application.platform == RuntimePlatform.Android)
        {
            ConnectBluetoothTool._instance.FindDevice();
        }
    }

    /// <summary>
    /// 搜索到赛道
    /// </summary>
    public void OnSearchDevice(IEvent evt)
    {
        var bluetoothInfo = (string)evt.data;
        // A name already listed is logged and skipped, so each name gets one cell per scan.
        if (!bluetoothList.Contains(bluetoothInfo))
        {
            bluetoothList.Add(bluetoothInfo);
            if (bluetoothList.Count > 0)
            {
                homeBG_View.ShowBluetoothList(bluetoothInfo);
            }
            else
            {
                Debug.LogError("未获得赛道信息");
            }
        }
        else
        {
            Debug.LogError("bluetoothInfo repeat");
        }
    }

    /// <summary>
    /// 连接设备
    /// </summary>
    /// <param name="evt"></param>
    public void OnConnectDevice(IEvent evt)
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            // The payload is the track name bound to the cell the user tapped in HomeBG_View.
            ConnectBluetoothTool._instance.ConnectDevice((string)evt.data);
        }
    }

    /// <summary>
    /// 更新赛道固件
    /// </summary>
    public void OnUpdateTrack()
    {
        homeBG_View.UpdateNewTrack();
    }

    /// <summary>
    /// 开始升级赛道固件
    /// </summary>
    public void OnYesUpdateTrack()
    {
        // Called without the Android check used by the scan and connect handlers.
        ConnectBluetoothTool._instance.UpdateTrack();
    }

    /// <summary>
    /// 更新进度
    /// </summary>
    /// <param name="evt"></param>
    public void OnUpdating(IEvent evt)
    {
        var eventdata = (string)evt.data;
        // Expected payload is "percent,current,total"; for example "45,450,1000" passes "45",
        // "450", "1000", and the view shows "45%" with the slider at 0.45. Fields beyond the third
        // are ignored.
        string[] strData = eventdata.Split(',');
        if (strData.Length >= 3)
        {
            Debug.LogWarning(strData[0] + ":::更新进度百分比--(Mediator)--当前进度：：：" + strData[1] + "总进度:::" +
                             strData[2]);
            homeBG_View.Updating(strData[0], strData[1], strData[2]);
        }
        else
        {
            Debug.LogWarning(eventdata + "：：：升级时候出现 数据返回错误");
        }
    }

    /// <summary>
    /// 更新完成
    /// </summary>
    public void OnUpdateSuccess()
    {
        // Resets the firmware panel to its prompt layout.
        homeBG_View.UpdateSuccess();
    }
}
