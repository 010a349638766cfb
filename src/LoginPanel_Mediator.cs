/*
 * Handles the login screen's network flow. A version check posts the app version to an update
 * endpoint and then either shows the update prompt or dispatches the event that opens the
 * WebSocket connection. Binding starts by loading a QR code image into the view. When the binding
 * reply arrives, it is parsed into shop globals, and on success the home screen opens and rank
 * requests go out. Heartbeat replies reset the heartbeat timer. Every listener added in OnRegister
 * is removed in OnRemove with the same handler, so the two lists must change together.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LitJson;
using strange.extensions.context.api;
using strange.extensions.dispatcher.eventdispatcher.api;
using strange.extensions.mediation.impl;
/// <summary>
/// 登入场景逻辑类 
/// </summary>
public class LoginPanel_Mediator : Mediator
{
    [Inject(ContextKeys.CONTEXT_DISPATCHER)]
    public IEventDispatcher dispatcher { get; set; }
    [Inject]
    public LoginPanel_View loginPanel_View { get; set; }

    //响应登入 1：成功 0：失败
    private int loginStates;

    public override void OnRegister()
    {
        dispatcher.AddListener(IocMediator_Event.OnUpdateGame, OnUpdataGame);
        dispatcher.AddListener(IocMediator_Event.OnStartWebSocket, OnStartWebSocket);
        dispatcher.AddListener(IocMediator_Event.OnHeartBeatResponse, OnHeartBeatResponse);
        dispatcher.AddListener(IocMediator_Event.OnBindUserInfo, OnBindUserInfo);
        dispatcher.AddListener(IocMediator_Event.OnBindUserReturnSuccessInfo, OnBindUserReturnSuccessInfo);
        dispatcher.AddListener(IocMediator_Event.OnGetRankInfoRequest, OnGetRankInfoRequest);
        dispatcher.AddListener(IocMediator_Event.OnGetRankIsRefreshRequest, OnGetRankIsRefreshRequest);
    }
    public override void OnRemove()
    {
        dispatcher.RemoveListener(IocMediator_Event.OnUpdateGame, OnUpdataGame);
        dispatcher.RemoveListener(IocMediator_Event.OnStartWebSocket, OnStartWebSocket);
        dispatcher.RemoveListener(IocMediator_Event.OnHeartBeatResponse, OnHeartBeatResponse);
        dispatcher.RemoveListener(IocMediator_Event.OnBindUserInfo, OnBindUserInfo);
        dispatcher.RemoveListener(IocMediator_Event.OnBindUserReturnSuccessInfo, OnBindUserReturnSuccessInfo);
        dispatcher.RemoveListener(IocMediator_Event.OnGetRankInfoRequest, OnGetRankInfoRequest);
        dispatcher.RemoveListener(IocMediator_Event.OnGetRankIsRefreshRequest,OnGetRankIsRefreshRequest);
    }

    /// <summary>
    /// 更新游戏
    /// </summary>
    public void OnUpdataGame()
    {
        // Only starts the coroutine, so the result arrives on a later frame through the view or
        // through a dispatched event.
        StartCoroutine(StartUpdateGame());
    }
    /// <summary>
    /// 检查版本更新
    /// </summary>
    /// <returns></returns>
    private IEnumerator StartUpdateGame()
    {
        WWWForm form = new WWWForm();
        form.AddField("version", Application.version);
        WWW www = new WWW(updateUrl, form);
        yield return www;
        if (www.isDone && www.error == null)
        {
            // The first three bytes of the body are dropped before decoding, so the JSON text
            // starts at the fourth byte.
            JsonData jsondata = JsonMapper.ToObject(System.Text.Encoding.UTF8.GetString(www.bytes, 3, www.bytes.Length - 3));
            // Appending "" turns the JSON value into a string for the comparisons below. A Cmd
            // other than "0", "1" or "2" leads to no action.
            string states = jsondata["Cmd"] + "";
            if (states == "0")
            {
                Debug.LogWarning("版本不一致，需要更新");
                // Msg holds a second JSON document as text, so it is parsed again to read
                // load_url. The URL is stored on the view before UpdateView so that the update
                // button can use it.
                JsonData jsonMessage = JsonMapper.ToObject(jsondata["Msg"] + "");
                loginPanel_View.newApkUrl = jsonMessage["load_url"] + "";
                //显示界面
                loginPanel_View.UpdateView();
            }
            else if (states == "1")
            {
                Debug.LogWarning("不需要更新");
                // Reports no update needed by raising the event that OnStartWebSocket handles,
                // which chains the version check into the connection step.
                dispatcher.Dispatch(IocMediator_Event.OnStartWebSocket);
            }
            else if (states == "2")
            {
                Debug.LogWarning("格式错误");
            }
        }
        // Reached on network errors as well. In that case nothing is shown or dispatched.
        www.Dispose();
    }

    /// <summary>
    /// 开启webSocket服务
    /// </summary>
    public void OnStartWebSocket()
    {
        // Uses the ip and port fields set at construction from NetworkSetting.mServerHost and the
        // fixed port 2501.
        StartCoroutine(BaseController.GetInstance().SetWebSocketConnecction(ip, port));
        HeartBeatTools._instance.isStart = true;
    }
    /// <summary>
    /// 服务器响应心跳
    /// </summary>
    public void OnHeartBeatResponse()
    {
        HeartBeatTools._instance.totalTime = 30;
    }
    /// <summary>
    /// 绑定云平台
    /// </summary>
    /// <param name="evt"></param>
    public void OnBindUserInfo(IEvent evt)
    {
        // The event data must be the QR code image URL as a string, or the cast throws.
        string url = (string)evt.data;
        StartCoroutine(GetQRCode(url));
    }

    /// <summary>
    /// 获取二维码
    /// </summary>
    /// <param name="url"></param>
    /// <returns></returns>
    private IEnumerator GetQRCode(string url)
    {
        WWW www = new WWW(url);
        yield return www;
        if (www.isDone && www.error == null)
        {
            Texture2D texture = www.texture;
            // Builds a sprite over the whole downloaded texture with a centred pivot.
            loginPanel_View.ShowQRCode(Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f)));
        }
        www.Dispose();
    }

    /// <summary>
    /// 绑定用户信息解析
    /// </summary>
    /// <param name="evt"></param>
    public void OnBindUserReturnSuccessInfo(IEvent evt)
    {
        UserMessage[] userMessages = JsonMapper.ToObject<UserMessage[]>((string)evt.data);
        for (int i = 0; i < userMessages.Length; i++)
        {
            // Every element overwrites loginStates, so the decision below depends only on the last
            // user message.
            loginStates = userMessages[i].state;
            string[] shopmessage = userMessages[i].shop_name.Split(',');
            // For example, shop_name "A,12,B" sets userShopName "A", userShopID "12" and
            // currentBiSai "B". With fewer than three parts the globals keep their previous
            // values.
            if (shopmessage.Length >= 3)
            {
                SC_Global.userShopName = shopmessage[0];
                SC_Global.userShopID = shopmessage[1];
                SC_Global.currentBiSai = shopmessage[2];
            }
        }
        if (loginStates == 1)
        {
            Debug.Log("绑定成功");
            loginPanel_View.ShowHomeBg();
            // Runs after the shop ID is stored above, because the shop rank request sends
            // SC_Global.userShopID.
            OnGetRankInfoRequest();
        }
        else if (loginStates == 0)
        {
            Debug.Log("绑定失败");
            loginPanel_View.ShowBindFailBg();
        }
    }

    public void OnGetRankIsRefreshRequest()
    {
        GetFirstPlayerRefreshStatePacket packet = new GetFirstPlayerRefreshStatePacket();
        packet.Msg = "";
        BaseController.GetInstance().SendMsg(packet);
    }

    /// <summary>
    /// 获取排行榜信息
    /// </summary>
    public void OnGetRankInfoRequest()
    {
        GetShopRankRequestPacket shopPacket = new GetShopRankRequestPacket();
        // Sends the shop rank request first with the bound shop ID, then the national rank request
        // with an empty message.
        shopPacket.Msg = SC_Global.userShopID;
        BaseController.GetInstance().SendMsg(shopPacket);
        GetNationalRankRequestPacket nationalpacket = new GetNationalRankRequestPacket();
        nationalpacket.Msg = "";
        BaseController.GetInstance().SendMsg(nationalpacket);
    }
    //——测试网络
    private string ip = NetworkSetting.mServerHost;
    private int port = 2501;
    private string updateUrl = @"http://" + NetworkSetting.mServerHost + "/app/index.php/Bisai/Jiekou/get_version1";

    /// <summary>
    /// 用户信息
    /// </summary>
    private class UserMessage
    {
        public string shop_name = "";
        public int state;
    }
}
