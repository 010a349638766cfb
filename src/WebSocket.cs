/*
 * Keeps one ClientWebSocket for Unity code: a coroutine iterates Connect until the handshake ends,
 * then a thread-pool task joins received frames into whole UTF-8 text messages and queues them.
 * The main thread polls RecvString, which gives null when the queue is empty. SendString chains
 * every send onto the previous one, and a send still runs when the one before it failed. getAlive
 * is true only while the socket is open, and both Connect and SendString check it.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.IO;
using System.Net.WebSockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;

/// <summary>
/// WebSocket客户端 (.NET ClientWebSocket)：后台线程接收文本消息放入队列，主线程逐帧读取
/// </summary>
public class WebSocket
{
    private Uri mUrl;

    private ClientWebSocket mSocket;

    private ConcurrentQueue<string> mMessages = new ConcurrentQueue<string>();

    // 发送按顺序排队，同一时刻只有一个SendAsync
    private Task mSendTask = Task.CompletedTask;

    public WebSocket(Uri url)
    {
        mUrl = url;
    }

    /// <summary>
    /// 连接服务器，等待直到连接成功或失败
    /// </summary>
    public IEnumerator Connect()
    {
        if (getAlive())
        {
            yield break;
        }
        // A new ClientWebSocket is made on each attempt because one that has connected, failed or
        // closed cannot connect again.
        mSocket = new ClientWebSocket();
        Task connect = mSocket.ConnectAsync(mUrl, CancellationToken.None);
        while (!connect.IsCompleted)
        {
            yield return 0;
        }
        if (!getAlive())
        {
            Debug.LogError("WebSocket 连接失败 ===> " + mUrl + " " + (connect.Exception == null ? "" : connect.Exception.GetBaseException().Message));
            yield break;
        }
        // The receive loop keeps this local reference, so a later Connect that replaces mSocket
        // leaves the running loop on its own socket.
        ClientWebSocket socket = mSocket;
        Task.Run(() => ReceiveLoop(socket));
    }

    private async Task ReceiveLoop(ClientWebSocket socket)
    {
        byte[] buffer = new byte[8192];
        MemoryStream message = new MemoryStream();
        try
        {
            while (socket.State == WebSocketState.Open)
            {
                WebSocketReceiveResult result = await socket.ReceiveAsync(new ArraySegment<byte>(buffer), CancellationToken.None);
                if (result.MessageType == WebSocketMessageType.Close)
                {
                    await socket.CloseOutputAsync(WebSocketCloseStatus.NormalClosure, "", CancellationToken.None);
                    break;
                }
                // A message larger than the 8192-byte buffer arrives over several reads, and its
                // bytes pile up until EndOfMessage; for example, 20000 bytes may come as 8192,
                // 8192 and 3616.
                message.Write(buffer, 0, result.Count);
                if (result.EndOfMessage)
                {
                    mMessages.Enqueue(Encoding.UTF8.GetString(message.ToArray()));
                    message.SetLength(0);
                }
            }
        }
        catch (Exception)
        {
            // 连接断开：getAlive() 随 socket 状态变为 false
        }
    }

    public void SendString(string str)
    {
        ClientWebSocket socket = mSocket;
        if (!getAlive())
        {
            Debug.LogWarning("WebSocket 未连接，未发送 ===> " + str);
            return;
        }
        ArraySegment<byte> data = new ArraySegment<byte>(Encoding.UTF8.GetBytes(str));
        mSendTask = mSendTask.ContinueWith(t => socket.SendAsync(data, WebSocketMessageType.Text, true, CancellationToken.None)).Unwrap();
    }

    /// <summary>
    /// 下一条收到的消息，没有时立即返回null
    /// </summary>
    public string RecvString()
    {
        string message;
        if (mMessages.TryDequeue(out message))
        {
            return message;
        }
        return null;
    }

    public bool getAlive()
    {
        return mSocket != null && mSocket.State == WebSocketState.Open;
    }
}
