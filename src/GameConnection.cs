/*
 * Sends JSON requests over HTTP through WWW or over a WebSocket, parses each reply with a
 * PacketFactory, and calls the caller's completion or error callback. Socket replies are keyed by
 * their Cmd field in three dictionaries. These are shared by the request coroutines and the
 * endless GetMessage loop, which Update starts once the socket reports alive; both poll the same
 * socket, so whichever reads first takes a message. InitWebConnection must run before any request
 * to set the factory, and an InitSocketConnection coroutine must finish before any socket send.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using System.Text;

/// <summary>
/// 游戏网络连接
/// </summary>
public class GameConnection : BaseConnection
{
    private string iBaseHttpUrl = "http://192.168.1.104:8081"; // 获取服务器地址

    /// <summary>
    /// Null until InitWebConnection runs, and every reply path calls into it.
    /// </summary>
    PacketFactory iFactory;                         // 包工厂

    /// <summary>
    /// Each coroutine overwrites this on every receive, so after a yield it may hold another
    /// request's reply.
    /// </summary>
    private string iResponseStr = null;             // 服务器返回数据

    public void InitWebConnection(PacketFactory factory, string baseUrl)
    {
        iFactory = factory;

        // A null or empty baseUrl clears the base, so the request paths are used as full
        // addresses; a value equal to the current base leaves it unchanged.
        if (baseUrl != iBaseHttpUrl)
        {
            if (string.IsNullOrEmpty(baseUrl))
            {
                iBaseHttpUrl = "";
            }
            else
            {
                iBaseHttpUrl = baseUrl;
            }
        }
    }

    /// <summary>
    /// Created by the first InitSocketConnection; later calls reuse this instance and call Connect
    /// again.
    /// </summary>
    public WebSocket iWebSocket;

    /// <summary>
    /// 当通过http请求网络服务器
    /// </summary>
    /// <param name="requestId">网络url</param>
    /// <param name="a_params">参数</param>
    /// <param name="completFunc">完成的时候调用的函数</param>
    /// <param name="errorFunc">错误的时候调用的函数</param>
    public override void GetHttpRequest(int requestId, BaseRequestPacket a_params, CompleteFunction completFunc, ErrorFunction errorFunc)
    {
        // Returns at once; the callbacks run from the coroutine when the reply arrives.
        StartCoroutine(GetRequestToHttpServer(requestId, a_params, completFunc, errorFunc));
    }

    private string GetResievedString(byte[] rBype)
    {
        return Encoding.UTF8.GetString(rBype);
    }

    /// <summary>
    /// 当通过http请求网络服务器
    /// </summary>
    /// <param name="requestId">网络url</param>
    /// <param name="a_params">参数</param>
    /// <param name="completFunc">完成的时候调用的函数</param>
    /// <param name="errorFunc">错误的时候调用的函数</param>
    private IEnumerator GetRequestToHttpServer(int requestId, BaseRequestPacket a_params, CompleteFunction completFunc, ErrorFunction errorFunc)
    {

        // requestId is a position in URL_METHODS, so an id outside that array throws before
        // anything is sent.
        NetworkSetting.UrlMethod urlMethod = NetworkSetting.URL_METHODS[requestId];

        string paramJson = BaseServerPacket.ToJson(a_params);

        Debug.Log("Url:" + iBaseHttpUrl + urlMethod.url);
        Debug.Log("Send Data :" + paramJson);
        byte[] postData = System.Text.Encoding.UTF8.GetBytes(paramJson);
        // Passing postData makes WWW send a POST with the UTF-8 JSON as the body.
        WWW www = new WWW(iBaseHttpUrl + urlMethod.url, postData);
        yield return www;

        // Cleared so that a transport error leaves null, not a stale reply, for the factory and
        // GetErrorID.
        iResponseStr = null;

        if (www.error != null)
        {
            Debug.Log(www.error);
        }
        else
        {
            iResponseStr = GetResievedString(www.bytes);
        }
        www.Dispose();

        Debug.Log("Receive Data :" + iResponseStr);

        BaseServerPacket packet;
        // The packet type comes from the table entry's opCode, not from the reply's Cmd.
        if (iFactory.GetPacket(iResponseStr, out packet, urlMethod.opCode) >= 0)
        {
            completFunc(packet);
        }
        else
        {
            // Passes the reply's error field text, "None Error" when the reply has none, or null
            // after a transport failure.
            errorFunc(GetErrorID());
        }
    }



    /// <summary>
    /// 当通过Socket连接网络服务器
    /// </summary>
    public IEnumerator InitSocketConnection(PacketFactory factory, string ip, int port)
    {
        if (iWebSocket == null)
        {
            iWebSocket = new WebSocket(new Uri("ws://" + ip + ":" + port));
            Debug.Log("ws://" + ip + ":" + port + "/ws");
            // Yielding on Connect lets a caller that yields on this coroutine send only after the
            // connect attempt ends.
            yield return StartCoroutine(iWebSocket.Connect());
        }
        else
        {
            yield return StartCoroutine(iWebSocket.Connect());
        }
    }

    public IEnumerator InitSocketConnection(PacketFactory factory, string url)
    {
        if (iWebSocket == null)
        {
            iWebSocket = new WebSocket(new Uri(url));
            Debug.Log("连接WebSocke Server 地址 ：======> " + url);
            yield return StartCoroutine(iWebSocket.Connect());
        }
        else
        {
            yield return StartCoroutine(iWebSocket.Connect());
        }
    }

    public override void GetSocketRequest(int requestId, BaseRequestPacket a_params, bool iswait, CompleteFunction completFunc, ErrorFunction errorFunc)
    {
        StartCoroutine(GetRequestToSocketServer(requestId, a_params, iswait, completFunc, errorFunc));
    }

    public override void GetSocketRequest(int requestId, string a_paramstr, CompleteFunction completFunc, ErrorFunction errorFunc)
    {
        StartCoroutine (GetRequestToSocketServer (requestId, a_paramstr, completFunc, errorFunc));
    }

    #region  等待添加

    /// <summary>
    /// Keyed by Cmd, these hold the callback, the last unprocessed raw reply and the error
    /// callback. Both dispatch loops read all three for each message key, so a Cmd stored in
    /// iPacketMessageHandlers needs entries in the other two, or the lookup throws
    /// KeyNotFoundException.
    /// </summary>
    private Dictionary<int, CompleteFunction> iPacketFunctionHandlers = new Dictionary<int, CompleteFunction>();
    private Dictionary<int, string> iPacketMessageHandlers = new Dictionary<int, string>();
    private Dictionary<int, ErrorFunction> iErrorFunctionHandlers = new Dictionary<int, ErrorFunction>();


    #endregion



    /// <summary>
    /// 当通过Socket请求网络服务器
    /// </summary>
    /// <param name="requestId">网络url</param>
    /// <param name="a_params">参数</param>
    /// <param name="iswait">是否加入等待</param>
    /// <param name="completFunc">完成的时候调用的函数</param>
    /// <param name="errorFunc">错误的时候调用的函数</param>
    private IEnumerator GetRequestToSocketServer(int requestId, BaseRequestPacket a_params, bool iswait, CompleteFunction completFunc, ErrorFunction errorFunc)
    {
        try
        {
            // Dictionary.Add throws when requestId is already registered; the empty catch then
            // keeps the handlers already stored and drops this call's callbacks.
            iPacketFunctionHandlers.Add(requestId, completFunc);
            iErrorFunctionHandlers.Add(requestId, errorFunc);
        }
        catch
        {

        }
        TickController.isWait = true;
        iResponseStr = null;

        string paramJson = BaseServerPacket.ToJson(a_params);
        Debug.Log("Send Data :" + paramJson);
        iWebSocket.SendString(paramJson);

        // Polls once a frame. The first string read is taken as the reply whatever its Cmd, and is
        // stored under that Cmd.
        while (true)
        {
            iResponseStr = iWebSocket.RecvString();

            if (iResponseStr != null)
            {
                Debug.Log(requestId + " Receive Data :" + iResponseStr);
                JsonData json = JsonMapper.ToObject(iResponseStr);
                Debug.Log("int.Parse (joe[id] ===> :" + int.Parse(json["Cmd"].ToString()));
                // A reply without an integer Cmd throws here and ends the coroutine with neither
                // callback run.
                iPacketMessageHandlers[int.Parse(json["Cmd"].ToString())] = iResponseStr;
                break;
            }
            yield return 0;
        }

        Debug.Log("iPacketMessageHandlers.Keys ===> :" + iPacketMessageHandlers.Keys);
        // Iterates over a copy because entries are removed inside the loop. Example: a reply with
        // Cmd 17 finds callbacks only if request 17 or GetMessage registered them.
        foreach (int key in new List<int>(iPacketMessageHandlers.Keys))
        {
            Debug.Log("item ===> :" + key);
            CompleteFunction completeFunction = iPacketFunctionHandlers[key];
            string message = iPacketMessageHandlers[key];
            ErrorFunction errorFunction = iErrorFunctionHandlers[key];
            // Removed before the callback runs, so a callback can register the same id again.
            iPacketMessageHandlers.Remove(key);
            iPacketFunctionHandlers.Remove(key);
            iErrorFunctionHandlers.Remove(key);

            BaseServerPacket packet;
            // The Cmd is passed as packetId, so the factory builds the type registered for it.
            int result = iFactory.GetPacket(message, out packet, key);
            Debug.Log("GetPacket ===> " + result);
            if (result >= 0)
            {
                completeFunction(packet);
            }
            else
            {
                errorFunction(GetErrorID());
            }
        }
    }

    /// <summary>
    /// Uses no handler maps: the first string received is parsed with requestId, and the given
    /// callbacks run directly.
    /// </summary>
    private IEnumerator GetRequestToSocketServer(int requestId, string a_paramstr, CompleteFunction completFunc, ErrorFunction errorFunc)
    {
        iResponseStr = null;

        Debug.Log("Send Data :" + a_paramstr);
        iWebSocket.SendString(a_paramstr);

        while (true)
        {
            iResponseStr = iWebSocket.RecvString();

            if (iResponseStr != null)
            {
                Debug.Log("Receive Data :" + iResponseStr);
                BaseServerPacket packet;

                if (iFactory.GetPacket(iResponseStr, out packet, requestId) >= 0)
                {
                    completFunc(packet);
                }
                else
                {
                    errorFunc(GetErrorID());
                }
                break;
            }
            yield return 0;
        }
    }

        
    /// <summary>
    /// Sends without waiting; any reply reaches the GetMessage loop.
    /// </summary>
    public void SendbufferStr(BaseRequestPacket a_params)
    {
      string paramJson = BaseServerPacket.ToJson(a_params);
      iWebSocket.SendString(paramJson);
    }


        /// <summary>
        /// Stays true once set, so this component starts the receive loop at most once.
        /// </summary>
        private bool isStart = false;
    private void Update()
    {
        if (iWebSocket != null)
        {
            if (iWebSocket.getAlive())
            {
                if (!isStart)
                {
                    isStart = true;
                    // The callbacks are empty, so a reply that no request waits for only does what
                    // its DispatchEvent does.
                    GotoGetMsg((BaseServerPacket packet) => { }, (string Error) => { });
                }
            }
        }
    }

    public void GotoGetMsg(CompleteFunction completFunc, ErrorFunction errorFunc)
    {
        StartCoroutine(GetMessage(completFunc, errorFunc));
    }

    /// <summary>
    /// 不间断获取消息
    /// </summary>
    public IEnumerator GetMessage(CompleteFunction completFunc, ErrorFunction errorFunc)
    {

        // Ends once getAlive is false, which is checked before each read.
        while (iWebSocket.getAlive())
        {
            iResponseStr = iWebSocket.RecvString();
            if (iResponseStr == null)
            {
                yield return 0;
                continue;
            }

            Debug.Log(" Receive Data :" + iResponseStr);
            if (iResponseStr != null)
            {
                BaseServerPacket packet;
                if (iResponseStr != null)
                {
                    // Skips empty or "null" text and reads again in the same frame.
                    if (iResponseStr == "" || iResponseStr == "null")
                    {
                        continue;
                    }

                    JsonData json = JsonMapper.ToObject(iResponseStr);


                    // A request waiting for this Cmd keeps its own handlers.
                    if (!iPacketFunctionHandlers.ContainsKey(int.Parse(json["Cmd"].ToString())))
                    {
                        // Otherwise the loop's own callbacks become the handlers for this Cmd.
                        iPacketFunctionHandlers.Add(int.Parse(json["Cmd"].ToString()), completFunc);
                        iErrorFunctionHandlers.Add(int.Parse(json["Cmd"].ToString()), errorFunc);
                    }

                    // Replaces any earlier unprocessed message with the same Cmd.
                    iPacketMessageHandlers[int.Parse(json["Cmd"].ToString())] = iResponseStr;
                }
                // Both branches break, so one stored entry is handled per message: the first in
                // dictionary order, which need not be the Cmd just received.
                foreach (int key in new List<int>(iPacketMessageHandlers.Keys))
                {
                    CompleteFunction completeFunction = iPacketFunctionHandlers[key];
                    string message = iPacketMessageHandlers[key];
                    ErrorFunction errorFunction = iErrorFunctionHandlers[key];
                    iPacketMessageHandlers.Remove(key);
                    iPacketFunctionHandlers.Remove(key);
                    iErrorFunctionHandlers.Remove(key);

                    int result = iFactory.GetPacket(message, out packet, key);
                    // DispatchEvent runs whenever the factory built a packet, and before the
                    // callback.
                    if (packet != null)
                    {
                        packet.DispatchEvent();
                    }
                    if (result >= 0)
                    {
                        completeFunction(packet);
                        break;
                    }
                    else
                    {
                        errorFunction(GetErrorID());
                        break;
                    }
                }
                yield return 0;
                packet = null;
            }
        }
    }


    /// <summary>
    /// Reads the shared iResponseStr, so the result describes the most recent received text, which
    /// may not belong to the failing request.
    /// </summary>
    private string GetErrorID()
    {
        if (iResponseStr != null)
        {
            return (iFactory.GetErrorPacketID(iResponseStr));
        }
        return null;
    }
}
