// Stand-in for the native BLE race-track bridge: logs each call to the track and plays the track's side through its callbacks.
/*
 * The native plug-in calls the callbacks by UnitySendMessage (public methods taking one string);
 * here the launcher's "<GameObject> <method> <arg>" command and the tests call them. Each one
 * dispatches the racing event the mediators listen to. FindDevice reports the tracks named in the
 * TRACK_NAMES environment variable (comma separated, default "Track-01"); UpdateTrack runs a short
 * simulated firmware update through progress to success.
 */
using System;
using System.Collections;
using UnityEngine;

public class ConnectBluetoothTool : MonoBehaviour
{
    public static ConnectBluetoothTool _instance;

    [HideInInspector]
    public bool isResetGame = false;
    // 连接赛道后才可开始比赛
    [HideInInspector]
    public bool isOnClickStartGame = false;

    private void Awake()
    {
        _instance = this;
    }

    #region 发往赛道
    public void FindDevice()
    {
        Debug.Log("ConnectBluetoothTool.FindDevice()");
        string names = Environment.GetEnvironmentVariable("TRACK_NAMES");
        if (string.IsNullOrEmpty(names))
        {
            names = "Track-01";
        }
        foreach (string name in names.Split(','))
        {
            OnSearchDevice(name.Trim());
        }
    }

    public void ConnectDevice(string name)
    {
        Debug.Log("ConnectBluetoothTool.ConnectDevice(" + name + ")");
        isOnClickStartGame = true;
    }

    public void UpdateTrack()
    {
        Debug.Log("ConnectBluetoothTool.UpdateTrack()");
        StartCoroutine(SimulateUpdate());
    }

    public void StartReadTime(string ms)
    {
        Debug.Log("ConnectBluetoothTool.StartReadTime(" + ms + ")");
    }

    public void SettingGameRule(string type, string value)
    {
        Debug.Log("ConnectBluetoothTool.SettingGameRule(" + type + ", " + value + ")");
    }

    public void CounterClearance2(string data)
    {
        Debug.Log("ConnectBluetoothTool.CounterClearance2(" + data + ")");
    }

    // attribute: speed, oil or brake; cars: the car numbers ("123"), "" for all cars
    public void SettingCarAttribute(string attribute, string cars, string value)
    {
        Debug.Log("ConnectBluetoothTool.SettingCarAttribute(" + attribute + ", " + cars + ", " + value + ")");
    }
    #endregion

    private IEnumerator SimulateUpdate()
    {
        int total = 50;
        for (int current = 10; current <= total; current += 10)
        {
            yield return new WaitForSeconds(0.2f);
            OnUpdating(current * 100 / total + "," + current + "," + total);
        }
        OnUpdateSuccess("");
    }

    #region 赛道回调
    public void OnSearchDevice(string name)
    {
        Aries_Tools._instance.dispatcher.Dispatch(IocMediator_Event.OnSearchDevice, name);
    }

    // {"car":"n","time":"ms"}
    public void OnReadTimeCallBack(string json)
    {
        Aries_Tools._instance.dispatcher.Dispatch(IocMediator_Event.OnReadTimeCallBack, json);
    }

    public void OnUpdateTrack(string message)
    {
        Aries_Tools._instance.dispatcher.Dispatch(IocMediator_Event.OnUpdateTrack);
    }

    // "percent,current,total"
    public void OnUpdating(string progress)
    {
        Aries_Tools._instance.dispatcher.Dispatch(IocMediator_Event.OnUpdating, progress);
    }

    public void OnUpdateSuccess(string message)
    {
        Aries_Tools._instance.dispatcher.Dispatch(IocMediator_Event.OnUpdateSuccess);
    }
    #endregion
}
