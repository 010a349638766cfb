/*
 * Scene-wide helper: keeps one instance, sends HTTP requests from a coroutine and hands the
 * response body to the StrangeIoC dispatcher under an event name the caller chooses; also converts
 * to and from Base64. Requests share session state through Aries_Global: _u and _q are appended
 * when set, and the first response's Set-Cookie value is stored and sent back on every later
 * request.
 */
using UnityEngine;
using strange.extensions.mediation.impl;
using strange.extensions.dispatcher.eventdispatcher.api;
using strange.extensions.context.api;
using System.IO;
using System.Net;
using System.Text;
using System.Collections;
using System;

public class Aries_Tools : View
{

    public static Aries_Tools _instance;

    private void Awake()
    {
        // -1 is the value Unity uses to keep the screen from dimming or sleeping.
        Screen.sleepTimeout = -1;
        // The first instance to wake is kept; later copies destroy their whole GameObject.
        if (_instance == null)
        {
            _instance = this;
        }
        else if (_instance != this)
        {
            Destroy(this.gameObject);// 此时不是系统唯一的实例，销毁该实例
        }
    }

    [Inject(ContextKeys.CONTEXT_DISPATCHER)]
    public IEventDispatcher dispatcher { get; set; }

    //http请求
    public void GetHttpRequest(string _url, bool isPost, string datas, string evtName)
    {
        // Runs on this MonoBehaviour, so the request stops if this object is destroyed or its
        // GameObject deactivated.
        StartCoroutine(HttpRequest(_url, isPost, datas, evtName));
    }

    IEnumerator HttpRequest(string _url, bool isPost, string datas, string evtName)
    {

        if (Aries_Global._u != 0)
        {
            // Joins with & when data already exists, so a=1 with _u 7 becomes a=1&_u=7&_q=...;
            // with no data the pair starts the string.
            if (datas != null && !datas.Equals(""))
            {
                datas += "&_u=" + Aries_Global._u + "&_q=" + Aries_Global._q;
            }
            else
            {
                datas += "_u=" + Aries_Global._u + "&_q=" + Aries_Global._q;
            }
        }

        HttpWebRequest webRequest;
        byte[] bs = System.Text.Encoding.UTF8.GetBytes(datas);

        if (isPost)
        {
            webRequest = WebRequest.Create(new Uri(_url)) as HttpWebRequest;
            webRequest.Method = "POST";
            webRequest.ContentType = "application/x-www-form-urlencoded";
            webRequest.ContentLength = bs.Length;
            webRequest.Headers.Add("X-Device-UUID", SystemInfo.deviceUniqueIdentifier);
        }
        else
        {
            // GET appends data straight to the URL with no separator, so the URL must already end
            // in ? or &.
            webRequest = WebRequest.Create(new Uri(_url + datas)) as HttpWebRequest;
            webRequest.Method = "GET";
            // Only GET sets a 20-second timeout; POST keeps the default.
            webRequest.Timeout = 20000;
            webRequest.ContentType = "application/x-www-form-urlencoded";
            webRequest.ContentLength = 0;
            webRequest.Headers.Add("X-Device-UUID", SystemInfo.deviceUniqueIdentifier);
        }

        //设置cookie
        if (Aries_Global.MyCookie != null)
        {
            Debug.Log("Set Cookie ======> ");
            // Presence is checked on MyCookie, but the raw Set-Cookie string in Cookie is what
            // gets sent.
            webRequest.Headers.Add("Cookie", Aries_Global.Cookie);
        }

        if (isPost)
        {
            Stream newStream = webRequest.GetRequestStream();
            newStream.Write(bs, 0, bs.Length);
            newStream.Close();
        }

        Debug.Log("请求地址 参数 ： ======> " + _url + datas);
        // GetResponse blocks; everything before the first yield runs synchronously in the frame
        // that started the coroutine.
        HttpWebResponse webResponse = webRequest.GetResponse() as HttpWebResponse;
        //加载Cookie
        string _SetCookie = webResponse.Headers["Set-Cookie"];
        // Only the first response's cookie is kept; later Set-Cookie headers are ignored.
        if (Aries_Global.MyCookie == null)
        {
            Debug.Log("Get Cookie ======> ");
            Aries_Global.Cookie = _SetCookie;
            Aries_Global.MyCookie = webResponse.Cookies;
            Aries_Global.MyCookieContainer = webRequest.CookieContainer;
        }

        StreamReader srd = new StreamReader(webResponse.GetResponseStream(), System.Text.Encoding.UTF8);
        string content = srd.ReadToEnd();
        srd.Close();
        webResponse.Close();

        //如果需要延迟再分派事件可使用的方式
        yield return new WaitForEndOfFrame();
        Debug.Log("服务器HTTP 返回 : ======> " + content+"\n 派发事件 ===> "+evtName);
        // Listeners receive the raw body string as event data, one frame end after the response
        // was read.
        dispatcher.Dispatch(evtName, content);
    }

    public void SocketDispacthEvt(object evtName, IEvent evt)
    {
    }


    public void SetMahJongMaterial(GameObject obj, int MahJongIndex)
    {
        Debug.Log("物体名===> " + obj.name + " | 贴图索引 ===> " + MahJongIndex);
    }

    /**UTF8编码*/
    public static string Base64Encode(string source)
    {
        return Base64Encode(Encoding.UTF8, source);
    }


    /**字符编码方式*/
    public static string Base64Encode(Encoding encodeType, string source)
    {
        string encode = string.Empty;
        byte[] bytes = encodeType.GetBytes(source);
        try
        {
            // On failure the original text is returned unchanged.
            encode = Convert.ToBase64String(bytes);
        }
        catch
        {
            encode = source;
        }
        return encode;
    }

    public static string Base64Decode(string result)
    {
        return Base64Decode(Encoding.UTF8, result);
    }

    public static string Base64Decode(Encoding encodeType, string result)
    {

        string decode = string.Empty;
        // Invalid Base64 throws here, outside the try; only decoding bytes to text falls back to
        // returning the input.
        byte[] bytes = Convert.FromBase64String(result);
        try
        {
            decode = encodeType.GetString(bytes);


        }
        catch
        {
            decode = result;

        }
        return decode;
    }

}
