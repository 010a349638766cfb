/*
 * Abstract base for a controller that sends packets over HTTP or WebSocket; subclasses supply the
 * transports, and callers reach the active one through GetInstance.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// 数据处理控制器
/// </summary>
public abstract class BaseController : MonoBehaviour
{
    protected static BaseController Single;

    protected GameConnection iConnection;
    protected GameConnection iGameConnection;

    public abstract void SendMsg(BaseRequestPacket a_params);

    public abstract void SetWebConnection(string url = "");

    /// <summary>
    /// rErrorFunc may be left out and defaults to null.
    /// </summary>
    public abstract void GetHttpConnection(int requestId, BaseRequestPacket a_params, BaseConnection.CompleteFunction rCompletFunc, BaseConnection.ErrorFunction rErrorFunc=null);

    public abstract IEnumerator SetWebSocketConnecction(string ip, int port);

    public abstract IEnumerator SetWebSocketConnecction(string url);
  
    public abstract void GetSocketConnection(int requestId, BaseRequestPacket a_params, bool iswait = true, BaseConnection.CompleteFunction rCompletFunc = null, BaseConnection.ErrorFunction rErrorFunc = null);

    public abstract void GetSocketConnection(int requestId, string a_paramstr, BaseConnection.CompleteFunction rCompletFunc, BaseConnection.ErrorFunction rErrorFunc = null);

    void Awake()
    {
        // Each instance overwrites Single on wake, so the last one awakened wins; GetInstance
        // returns null before any has woken.
        Single = this;
    }

    public static BaseController GetInstance()
    {
        return Single;
    }
}
