/*
 * Static state shared across the app: session values that Aries_Tools reads and writes around each
 * HTTP request, per-round result data, chat message text and indexes, the room name and seat
 * names, and the server base address plus named API paths.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Net;

public class Aries_Global
{
    ///cookie相关
    public static string Cookie;
    /// <summary>
    /// When nonzero, every request built by Aries_Tools gets _u and _q appended to its data.
    /// </summary>
    public static int _u;
    public static String _q;
    public static CookieCollection MyCookie;
    public static CookieContainer MyCookieContainer;

    //存储每一局胡牌数据
    public static HuData huData = new HuData();
    public static string otherPlayersMahJongList;
    public static Int32 MessageImageIndex
    {
        set;
        get;
    }

    public static Int32 MessageTextIndex
    {
        set;
        get;
    }

    public static Int32 currentNeedMahJong;

    public static string RoomName;

    public static string[] MessageTextContent = new string[]
    {
        "不要走，决战到天亮啊！",
        "和你合作真是太愉快了！",
        "怎么又断线了，网络怎么这么差啊！",
        "快点啊，都等得我花都谢了！",
        "求抱抱啦 ~ ！",
        "咱交个朋友吧，能告诉我你咋联系的么？",
        "下次咱们再玩吧，我要走了。"
    };

    /// <summary>
    /// Always four slots; unfilled entries stay null.
    /// </summary>
    public static string[] otherPlayer = new string[4];

    public class HuData
    {
        public bool end;
        public int round;
        public string[] players;
        public int winsort;
        public Dictionary<string, int[]> playersMahJongList = new Dictionary<string, int[]>();
    }

    public static string HttpIP = "http://192.168.1.104:8002";

    /// <summary>
    /// Keys are lookup names; paths ending in ? are ready for GET data appended directly.
    /// </summary>
    public static Dictionary<string, string> HttpUrlMethod = new Dictionary<string, string>{
            {"Signin","/api/signin"},
            {"InitUserInfo","/api/account"},
            {"CreateRoom","/api/room/create?game=jzmahjong"},
            {"BingAgency","/api/user/bindto"},
            {"BindIDCard","/api/user/bindidcard"},
            {"MainSceneShare","/api/share/game"},
            {"PhoneLoginGetCode","/api/sms/send?"},
            {"PhoneLogin","/api/sms/signin?"},
            {"AutoLogin","/api/auth"},
            {"JoinRoom","/api/room/find?game=jzmahjong"},
        };
}
