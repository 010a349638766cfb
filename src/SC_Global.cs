/*
 * Static fields shared across scenes without an instance: player lists, ranking arrays, current
 * selections, the Bluetooth flag and three default values of 10, 7 and 8.
 */
using UnityEngine;
using System.Collections.Generic;


public class SC_Global
{
    public static List<PlayerInfoDataModel> players = new List<PlayerInfoDataModel>();
    /// <summary>
    /// Null until some other code assigns them.
    /// </summary>
    public static int[] rankTime;
    public static int[] rankRing;

    public static string currentTotalTime;
    public static string gameRecordCurrentSelectGameName;
    public static string gameRecordCurrentSelectGameID;
    public static string userShopName;
    public static string userShopID;
    public static string currentBiSai;

    public static bool isBlueToothConnect;

    public static int speedtext=10;
    public static int braketext=7;
    public static int oiltext=8;

    public static Dictionary<int,UserUseTrackDataModel > users = new Dictionary<int,UserUseTrackDataModel  >();
}
