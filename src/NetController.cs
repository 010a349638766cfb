/*
 * Unity component that adds a GameConnection to its GameObject and passes HTTP and WebSocket calls
 * through to it unchanged. Start keeps the object across scene loads and sets up the HTTP side. A
 * socket coroutine must then be yielded on to completion before any socket request.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// 网络控制器
/// </summary>
public class NetController : BaseController
{
    void Start()
    {
        DontDestroyOnLoad(gameObject);
        SetWebConnection();
    }

    /// <summary>
    /// 发送信息
    /// </summary>
    /// <param name="a_params"></param>
    public override void SendMsg(BaseRequestPacket a_params)
    {
    }

    public override void SetWebConnection(string url = "")
    {
        if (iConnection == null)
        {
            iConnection = gameObject.AddComponent<GameConnection>();
        }
        // An empty url falls back to NetworkSetting.mServerUrl. Calling this again keeps the same
        // component and only replaces its factory and base URL.
        iConnection.InitWebConnection(GamePacketsFactory.CreateF(), string.IsNullOrEmpty(url) ? NetworkSetting.mServerUrl : url);
    }

    public override void GetHttpConnection(int requestId, BaseRequestPacket a_params, BaseConnection.CompleteFunction rCompletFunc, BaseConnection.ErrorFunction rErrorFunc = null)
    {
        iConnection.GetHttpRequest(requestId, a_params, rCompletFunc, rErrorFunc);
    }

    public override IEnumerator SetWebSocketConnecction(string ip, int port)
    {
        // The factory built here is not kept; parsing still uses the one from SetWebConnection.
        yield return StartCoroutine(iConnection.InitSocketConnection(GamePacketsFactory.CreateF(), ip, port));
    }
    
    public override IEnumerator SetWebSocketConnecction(string url)
    {
        yield return StartCoroutine(iConnection.InitSocketConnection(GamePacketsFactory.CreateF(), url));
    }

    public override void GetSocketConnection(int requestId, BaseRequestPacket a_params, bool iswait, BaseConnection.CompleteFunction rCompletFunc, BaseConnection.ErrorFunction rErrorFunc = null)
    {

        iConnection.GetSocketRequest(requestId, a_params, iswait, rCompletFunc, rErrorFunc);
    }

    public override void GetSocketConnection(int requestId, string a_paramstr, BaseConnection.CompleteFunction rCompletFunc, BaseConnection.ErrorFunction rErrorFunc = null)
    {

        iConnection.GetSocketRequest(requestId, a_paramstr, rCompletFunc, rErrorFunc);
    }
}
