/*
 * Static network settings shared by the controllers and GameConnection. They hold the default HTTP
 * base URL, a host read from the GAME_SERVER_IP environment variable with a built-in fallback, and
 * the table that maps HTTP request ids to paths and op codes.
 */
using UnityEngine;

public class NetworkSetting
{
    public static string mServerUrl = "http://192.168.1.170:8002";
    /// <summary>
    /// Read again on every access, so a changed environment variable takes effect at the next read.
    /// </summary>
    public static string mServerHost => System.Environment.GetEnvironmentVariable("GAME_SERVER_IP") ?? "203.0.113.5";



    /// <summary>
    /// 游戏服务器ID
    /// </summary>
    public static int mServerId = -1;

    /// <summary>
    /// 玩家会话ID
    /// </summary>
    public static string mSessionId = "";


    /// <summary>
    /// GetRequestToHttpServer indexes this by request id, so an id must be a valid position here.
    /// </summary>
    public static readonly UrlMethod[] URL_METHODS = new UrlMethod[]
    {


    };

    /// <summary>
    /// URL映射方法
    /// </summary>
    public class UrlMethod
    {
        public string url;
        public string method;
        public int id;
        public int opCode;

        public UrlMethod(string murl, string mmethod, int mid, int mopCode)
        {
            url = murl;
            method = mmethod;
            id = mid;
            opCode = mopCode;
        }

        /// <summary>
        /// Leaves url null, so an HTTP request then posts to the base URL alone.
        /// </summary>
        public UrlMethod(string mmethod, int mid, int mopCode)
        {
            method = mmethod;
            id = mid;
            opCode = mopCode;
        }
    }
}
