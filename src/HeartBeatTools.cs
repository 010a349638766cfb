/*
 * Drives the heartbeat from Update: both timers fall by Time.deltaTime each frame, and the reply
 * deadline is checked first, so no packet goes out in the frame it expires.
 */
using UnityEngine;

/// <summary>
/// 心跳：开启后每5秒发送一次心跳包，30秒内没有收到回应则停止心跳
/// </summary>
public class HeartBeatTools : MonoBehaviour
{
    public static HeartBeatTools _instance;

    //是否发送心跳
    public bool isStart = false;
    //距下次发送心跳的时间
    public float time = 5.0f;
    //等待服务器回应的剩余时间（收到回应时由Mediator重置）
    public float totalTime = 30;

    private void Awake()
    {
        _instance = this;
    }

    private void Update()
    {
        if (!isStart)
        {
            return;
        }
        totalTime -= Time.deltaTime;
        if (totalTime <= 0)
        {
            // Stopping only clears isStart; totalTime stays at or below zero, so setting isStart
            // again without resetting it ends the heartbeat on the next frame.
            isStart = false;
            Debug.LogError("心跳超时，与服务器断开连接");
            return;
        }
        time -= Time.deltaTime;
        if (time <= 0)
        {
            time = 5.0f;
            BaseController.GetInstance().SendMsg(new HeartBeatRequestPacket());
        }
    }
}
