/*
 * These xUnit tests check game library code by running it on the SceneTest host. Each test either
 * builds objects directly or opens the "fort" scene, then advances frames with Host.Step or
 * RunUntil. Assertions read return values, component state or the log. The HTTP test starts a
 * local HttpListener on a background thread and resets the Aries_Global state it changes, so later
 * tests start clean.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using strange.extensions.dispatcher.eventdispatcher.api;
using UnityEngine;
using UnityStandIn;
using Xunit;

public class LibraryTests : SceneTest
{
    // Object pool: an inactive instance is reused; when full, the oldest is destroyed for a new one.
    [Fact]
    public void GameObjectPoolReusesAndEvicts()
    {
        var pool = new GameObjectPool { name = "coins" };
        // prefab and maxAmount are non-public, so reflection sets them; a limit of 2 means the
        // third GetInst while two instances are active must evict one.
        typeof(GameObjectPool).GetField("prefab", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(pool, new GameObject("Coin"));
        typeof(GameObjectPool).GetField("maxAmount", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(pool, 2);
        var pools = new GameObjectPoolList { poolList = new List<GameObjectPool> { pool } };

        GameObject a = pools.poolList[0].GetInst();
        GameObject b = pools.poolList[0].GetInst();
        Assert.NotSame(a, b);
        Assert.Equal("Coin(Clone)", a.name);
        a.SetActive(false);
        // A deactivated instance is handed back again and reactivated, so no third clone is made.
        Assert.Same(a, pool.GetInst());
        Assert.True(a.activeSelf);

        // a and b are both active and the limit is 2, so c can only be made by destroying the
        // oldest instance, a.
        GameObject c = pool.GetInst();
        Host.Step();
        // The destroy takes effect on the next Host.Step; after that, Unity's overloaded ==
        // reports the destroyed object as null.
        Assert.True(a == null);
        Assert.False(b == null || c == null);
        c.SetActive(false);
        Assert.Same(c, pool.GetInst());
    }

    // SC_TimeUtil (the scene's instance): clock, lap and speech formats.
    [Fact]
    public void TimeUtilFormats()
    {
        Open("fort");
        Host.Step();
        SC_TimeUtil t = SC_TimeUtil._instance;
        Assert.Same(Obj("SC_TimeUtil").GetComponent<SC_TimeUtil>(), t);
        // The int overload gives hh:mm:ss, so 3725 s is 1 h, 2 min and 5 s.
        Assert.Equal("01:02:05", t.GetSecondString(3725));
        Assert.Equal("00:00:59", t.GetSecondString(59));
        // The float overload gives mm:ss.fff, so 65.25 s is 1 min and 5.250 s.
        Assert.Equal("01:05.250", t.GetSecondString(65.25f));
        Assert.Equal("01:01.000", t.GetSecondString(61f));
        Assert.Equal("00:00.500", t.GetSecondString(0.5f));
        Assert.Equal("01:02:05.500", t.GetSecondStringForHour(3725.5f));
        // A whole number of seconds drops the fractional part, unlike 3725.5 on the line above.
        Assert.Equal("01:02:05", t.GetSecondStringForHour(3725f));
        Assert.Equal("45秒", t.GetSpeechSecondString(45));
        Assert.Equal("2分5秒", t.GetSpeechSecondString(125));
        // 3605 s keeps the zero minutes between 1 hour and 5 seconds; 45 s on the line above shows
        // leading zero units are dropped.
        Assert.Equal("1小时0分5秒", t.GetSpeechSecondString(3605));
    }

    // Aries_Tools HTTP: POST and GET with _u/_q appended, the first Set-Cookie kept and sent back, the body
    // dispatched under the caller's event name; Base64 both ways; a GET carries its data in the URL.
    [Fact]
    public void AriesToolsHttpRequestWithCookieAndBase64()
    {
        Open("fort");
        Host.Step();
        // Binding to port 0 makes the OS pick a free port; the probe is stopped so that
        // HttpListener can take that port.
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        var http = new HttpListener();
        http.Prefixes.Add("http://127.0.0.1:" + port + "/");
        http.Start();
        int served = 0;
        Task.Run(() =>
        {
            while (http.IsListening)
            {
                HttpListenerContext ctx;
                // http.Stop in the finally block makes GetContext throw, and this catch then ends
                // the server loop.
                try { ctx = http.GetContext(); } catch (Exception) { return; }
                string body = new StreamReader(ctx.Request.InputStream).ReadToEnd();
                // Each response sets a different sid (s1, s2, …), so the test can tell which
                // cookie the client sends back.
                ctx.Response.Headers.Add("Set-Cookie", "sid=s" + (++served) + "; path=/");
                // The echo joins method, path and query, body, Cookie header (or "none") and a
                // Base64 text, separated by '|'.
                string echo = ctx.Request.HttpMethod + " " + ctx.Request.Url.PathAndQuery + "|" + body + "|" + (ctx.Request.Headers["Cookie"] ?? "none")
                    + "|" + Convert.ToBase64String(Encoding.UTF8.GetBytes("欢迎"));
                byte[] bytes = Encoding.UTF8.GetBytes(echo);
                ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
                ctx.Response.Close();
            }
        });
        try
        {
            // Clear any cookie from earlier runs and set the _u/_q values that get appended to
            // each request.
            Aries_Global.Cookie = null;
            Aries_Global.MyCookie = null;
            Aries_Global._u = 7;
            Aries_Global._q = "q9";
            var got = new List<string>();
            IEventDispatcher dispatcher = Aries_Tools._instance.dispatcher;
            dispatcher.AddListener("OnSignin", (IEvent e) => got.Add("signin " + e.data));
            string url = "http://127.0.0.1:" + port;

            Aries_Tools._instance.GetHttpRequest(url + Aries_Global.HttpUrlMethod["Signin"], true, "name=" + Aries_Tools.Base64Encode("小明"), "OnSignin");
            Assert.True(RunUntil(() => got.Count == 1, 10), "no answer dispatched");
            string[] first = got[0].Split('|');
            Assert.Equal(new[] { "signin POST /api/signin", "name=5bCP5piO&_u=7&_q=q9", "none" }, first[..3]);
            Assert.Equal("欢迎", Aries_Tools.Base64Decode(first[3]));

            Aries_Global._u = 0;
            Aries_Tools._instance.GetHttpRequest(url + "/api/auth", true, "", "OnSignin");
            Assert.True(RunUntil(() => got.Count == 2, 10), "no answer to the second request");
            // With _u at 0 nothing is appended. The cookie sent back is s1 from the first
            // response, not s2, so only the first Set-Cookie is kept.
            Assert.Equal(new[] { "signin POST /api/auth", "", "sid=s1; path=/" }, got[1].Split('|')[..3]);

            Aries_Global._u = 7;
            Aries_Tools._instance.GetHttpRequest(url + Aries_Global.HttpUrlMethod["PhoneLoginGetCode"], false, "phone=123", "OnSignin");
            Assert.True(RunUntil(() => got.Count == 3, 10), "no answer to the GET");
            // A GET sends its data and the _u/_q values in the query string and leaves the body
            // empty.
            Assert.Equal(new[] { "signin GET /api/sms/send?phone=123&_u=7&_q=q9", "" }, got[2].Split('|')[..2]);
        }
        finally
        {
            http.Stop();
            Aries_Global.Cookie = null;
            Aries_Global.MyCookie = null;
            Aries_Global._u = 0;
        }
    }

    // PacketFactory's ArrayList path: neither error nor data gives -2 and no list, an error body -1 with its
    // packet, a data array without an error key 0 with a packet for each element.
    [Fact]
    public void PacketFactoryArrayListPath()
    {
        PacketFactory factory = GamePacketsFactory.CreateF();
        // With both fields null the result is -2 and the out list stays null.
        Assert.Equal(-2, factory.GetPacket("{\"error\":null,\"data\":null}", out ArrayList none));
        Assert.Null(none);
        Assert.Equal(-1, factory.GetPacket("{\"error\":{\"opCode\":99,\"msg\":\"bad\"}}", out ArrayList errors));
        Assert.Equal("bad", Assert.IsType<ErrorPesponsePacket>(Assert.Single(errors)).msg);
        // opCodes 101 and 102 map to two different packet types; data packets use the key "Msg",
        // while the error packet above uses "msg".
        Assert.Equal(0, factory.GetPacket("{\"data\":[{\"opCode\":101,\"Msg\":\"a\"},{\"opCode\":102,\"Msg\":\"b\"}]}", out ArrayList data));
        Assert.Equal(2, data.Count);
        Assert.Equal("a", Assert.IsType<BindUserResponsePacket>(data[0]).Msg);
        Assert.Equal("b", Assert.IsType<BindUserReturnSuccessInfoResponsePacket>(data[1]).Msg);
    }

    // UGUI box collider: follows the rect every frame while AdjustBoxCollider is set; stays when not;
    // an element without a collider only logs.
    [Fact]
    public void UguiBoxColliderFollowsTheRect()
    {
        Open("fort");
        Host.Step();
        GameObject line = Obj("DestoryEnemyLine");
        BoxCollider2D box = line.GetComponent<BoxCollider2D>();
        // The scene's collider starts at the rect's size of 1080 × 20; a single Host.Step is
        // enough for it to follow a resize.
        Assert.Equal(new Vector2(1080, 20), box.size);
        Assert.Equal(Vector2.zero, box.offset);
        ((RectTransform)line.transform).sizeDelta = new Vector2(600, 50);
        Host.Step();
        Assert.Equal(new Vector2(600, 50), box.size);

        // With AdjustBoxCollider off, the later resize leaves the collider at 600 × 50.
        line.GetComponent<SC_ETVB_UGUIBoxCollider>().AdjustBoxCollider = false;
        ((RectTransform)line.transform).sizeDelta = new Vector2(300, 10);
        Host.Step();
        Assert.Equal(new Vector2(600, 50), box.size);

        // This object has no BoxCollider2D, so the component only logs instead of throwing.
        var bare = new GameObject("BareLine");
        bare.AddComponent<RectTransform>();
        bare.AddComponent<SC_ETVB_UGUIBoxCollider>();
        Host.Step();
        Assert.True(Logged("can't find collider"));
    }
}
