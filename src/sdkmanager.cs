using System;
using UnityEngine;
using System.Runtime.InteropServices;

/// <summary>
/// 游戏SDKManager管理 1.0
/// 功能：
/// 1.预留后续渠道添加扩展跳转到对应渠道适配文件中 加载广告后续调度，方便移植修改
/// 2.添加原生广告 子窗口方式交互
/// </summary>
public class SDKManager: strange.extensions.mediation.impl.View
{
    [Inject(strange.extensions.context.api.ContextKeys.CONTEXT_DISPATCHER)]
    public strange.extensions.dispatcher.eventdispatcher.api.IEventDispatcher dispatcher { get; set; }

    AndroidJavaClass ac;//UnityPlayer
    AndroidJavaObject ao;//Activity
    public string channel = "HUAWEI";//不同渠道适配
    //不同的渠道ID
    string[] ads = new string[4];//OPPO广告ID激活数组
    [HideInInspector]
    public string videoState = "0";
    [HideInInspector]
    public string VideoState = "VideoState";

    private void Awake()
    {
    }
    //初始化Activity
    protected override void Start()
    {
        base.Start();
        Debug.Log(SystemInfo.deviceModel);//设备型号（机型）：XIAOMI Redmi Note 3
        Debug.Log(SystemInfo.deviceName);
        Debug.Log(SystemInfo.deviceUniqueIdentifier);
        PlayerPrefs.SetString(VideoState, "0");

        if (Application.platform == RuntimePlatform.Android)
        {
            ac = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            try
            {
                ao = ac.GetStatic<AndroidJavaObject>("currentActivity");
                if (channel == "OPPO")
                {
                    Debug.Log("OPPO初始化广告ID");
                    ads[0] = "YOUR_OPPO_NATIVE_AD_ID";//视频贴片
                    InitializeAds("UInitBanner", ao, "YOUR_OPPO_BANNER_AD_ID", "3805", 1, 2);
                    InitializeAds2("UInitMultipleNativeInterstitialAd", ao, ads, "3807", 10000, 2);//多对一的原生视频贴片和图文
                    InitializeAds("UInitReward", ao, "YOUR_OPPO_REWARD_AD_ID", "3806", 22222, 2);
                    ao.Call("UInitPay");//支付
                }
                else if (channel == "VIVO")
                {
                    Debug.Log("VIVO初始化广告ID");
                    //广告模块
                    InitializeAds("UInitBanner", ao, "YOUR_VIVO_BANNER_AD_ID", "3478", 1, 2);
                    InitializeAds("UInitNativeInterstitialAd", ao, "YOUR_VIVO_NATIVE_INTERSTITIAL_AD_ID", "3479", 10000, 2);
                    InitializeAds("UInitReward", ao, "YOUR_VIVO_REWARD_AD_ID", "2392", 22222, 2);
                }
                else if (channel == "MI")
                {
                    Debug.Log("MI初始化广告ID");
                    InitializeAds("UInitReward", ao, "YOUR_MI_REWARD_AD_ID", "3739", 22222, 2);
                    ao.Call("UInitPay");//支付
                }
                else if (channel == "TOUTIAO")
                {
                    Debug.Log("TOUTIAO初始化广告ID");
                    InitializeAds("UInitBanner", ao, "3494", "3494", 1, 2);
                    InitializeAds("UInitInterstitialAd", ao, "3492", "3492", 10000, 2);
                    InitializeAds("UInitReward", ao, "3493", "3493", 22222, 2);
                }
                else if (channel == "HUAWEI")
                {
                    Debug.Log("HUAWEI PAY");
                    ao.Call("UInitPay");//支付
                }
                else
                {
                    Debug.Log("OTHER");
                }
            }
            finally
            {
                if (ac != null)
                    ac.Dispose();
            }
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            Debug.Log("IOS AD PAY");
        }

    }
    //当点击返回的时候需要弹窗提示退出游戏
    public float backButtonCooldown;
    private float backButtonTimer;
    private bool backButtonPressed;
    //在UPDATE事件中判断点击返回

    private void Update()
    {
        // 监听返回按钮事件
        //渠道退出
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            //如果是oppo
            if (channel == "OPPO")
            {
                Debug.Log("OPPO退出");
                dispatcher.Dispatch(IOCMediator_ETVB_EVENT.SaveFort);
                SC_EVTB_Global.currentSaveMoney = 0;
                Quit_Unity();
            }
            else if (channel == "VIVO")
            {
                Debug.Log("VIVO退出");
                dispatcher.Dispatch(IOCMediator_ETVB_EVENT.SaveFort);
                SC_EVTB_Global.currentSaveMoney = 0;
                Quit_Unity();
            }
            else
            {
                // 检查是否是第二次点击
                if (backButtonPressed)
                {
                    // 第二次点击，退出游戏
                    Debug.Log("OTHER第二次点击退出");
                    dispatcher.Dispatch(IOCMediator_ETVB_EVENT.SaveFort);
                    SC_EVTB_Global.currentSaveMoney = 0;
                    Application.Quit();
                }
                else
                {
                    // 第一次点击，显示提示消息
                    Debug.Log("OTHER第一次点击退出");
                    backButtonPressed = true;
                    backButtonTimer = 0.0f;
                    // 显示提示消息的逻辑（例如使用Toast或其他UI元素）
                    if (Application.platform == RuntimePlatform.Android)
                    {
                        AndroidJavaClass makeToast = new AndroidJavaClass("android.widget.Toast");
                        ao.Call("runOnUiThread", new AndroidJavaRunnable(() =>
                        {
                            makeToast.CallStatic<AndroidJavaObject>("makeText", ao, "再按一次退出", makeToast.GetStatic<int>("LENGTH_SHORT")).Call("show");// 创建一个Toast提示框，显示文本
                        }));
                    }
                }

            }
        }

        // 更新冷却时间
        if (backButtonTimer < backButtonCooldown)
        {
            backButtonTimer += Time.deltaTime;
            if (backButtonTimer >= backButtonCooldown)
            {
                backButtonTimer = backButtonCooldown;
                backButtonPressed = false;
            }
        }
    }

    #region 激活广告 广告回调及参数请在FixPlugin.java里面查看

    void InitializeAds(string Method, AndroidJavaObject ao, string adId, string openId, int gravity, int limit)
    {
        ao.Call(Method, ao, adId, openId, gravity, limit);
    }

    void InitializeAds2(string Method, AndroidJavaObject ao, string[] adId, string openId, int gravity, int limit)
    {
        ao.Call(Method, ao, adId, openId, gravity, limit);
    }
    #endregion

    #region 支付激活
    /// <summary>
    /// productName 商品名
    /// productDesc 商品描述
    /// amount 价格
    /// parpm 此参数为传唯一id
    /// </summary>
    /// <param name="productName"></param>
    /// <param name="productDesc"></param>
    /// <param name="amount"></param>
    /// <param name="parpm"></param>
    public void ShowPay(string productName, string productDesc, int amount, int parpm)
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            AndroidJavaClass ac = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject ao = ac.GetStatic<AndroidJavaObject>("currentActivity");
            ao.Call("UPay", ao, productName, productDesc, amount, parpm);
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            Debug.Log("ShowPay： parpm is" + parpm);
            if (parpm == 1)
            {
                PYDSDKTopUpWithProductId("com.example.game.ios_1");
            }
            else if (parpm == 2)
            {
                PYDSDKTopUpWithProductId("com.example.game.ios_2");
            }
            else if (parpm == 3)
            {
                PYDSDKTopUpWithProductId("com.example.game.ios_3");
            }


        }
    }
    #endregion
    #region 广告激活
    /// <summary>
    /// 广告激活
    /// </summary>
    /// <param name="Type">1 Banner  3 插屏 5 激励   7 全面屏视频</param>
    /// <param name="ID">默认11</param>
    public void AdShowRequest_Unity(ushort Type, int ID)
    {
        Debug.Log("ShowType======>>>>>>" + Type);
        if (Application.platform == RuntimePlatform.Android)
        {
            using (AndroidJavaClass ac = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                AndroidJavaObject ao = ac.GetStatic<AndroidJavaObject>("currentActivity");
                if (ao != null)
                {
                    if (Type == 1)//Banner
                    {
                        ao.Call("UShowBanner");
                    }
                    else if (Type == 2)
                    {
                        ao.Call("UCloseBanner");
                    }
                    else if (Type == 3)//插屏
                    {
                        if (channel == "VIVO")//VIVO原生插屏
                        {
                            Debug.Log("VIVO执行原生插屏openid：" + ID);
                            ao.Call("UShowNativeInterstitialAd", ID);
                        }
                        else if (channel == "OPPO")
                        {
                            Debug.Log("oppo执行原生插屏四对一openid：" + ID);
                            ao.Call("UShowMultipleNativeInterstitialAd", ID);
                        }
                        else
                        {
                            Debug.Log("成功这里请求看广告 非vivo");
                            ao.Call("UShowInterstitialAd", ID);
                        }

                    }
                    else if (Type == 4)
                    {
                        ao.Call("UShowInterstitialAd2", ID);
                    }
                    else if (Type == 5)//激励
                    {
                        Debug.Log("执行激励视频：" + ID);
                        ao.Call("UShowReward", ID);
                    }
                    else if (Type == 6)//原生插屏 非OPPO调用
                    {
                        Debug.Log("执行原生插屏 4个对一个openid：" + ID);
                        ao.Call("UShowMultipleNativeInterstitialAd", ID);
                    }
                    else if (Type == 7)
                    {
                        Debug.Log("执行全面视频 id::" + ID);
                        ao.Call("UShowFullScreenVideo", ID);
                    }
                }
            }
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            //首次激活
            if (Type == 1)//IOS
            {
                PYDSDKLoadBannerAD("3549");

            }
            else if (Type == 3)
            {
                Debug.Log("ios AD");
                PYDSDKLoadInterstitial("3547");
            }
            else if (Type == 5)
            {
                Debug.Log("IOS_VIDEO ：" + ID);
                PYDSDKloadRewardVideo("3548", ID.ToString());
            }

        }

    }
    #endregion

    #region 退出激活

    //退出方法
    public void Quit_Unity()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            using (AndroidJavaClass ac = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                AndroidJavaObject ao = ac.GetStatic<AndroidJavaObject>("currentActivity");
                if (ao != null)
                {
                    if (channel == "VIVO")
                    {
                        bool isExit = ao.Call<bool>("UBackPressed", ao);
                        Debug.Log("这里是测试代码Quit_Unity中isExit的值为：" + isExit.ToString());
                        if (isExit)
                        {
                            return;
                        }
                    }
                    ao.Call("UQuitGame", ao);
                }
            }
        }
    }
    #endregion

    #region 添加xCore回调 OPPO VIVO



    public void onAdReady(System.Object obj)
    {
        Debug.Log("这里是测试代码onAdReady" + (string)obj);
    }
    #region 广告关闭时才会触发
    public void onAdClose(System.Object obj)
    {
        Debug.Log("这里是测试代码onAdClose");
        PlayerPrefs.SetString(VideoState, "0");
    }
    #endregion


    public void onAdShow(System.Object obj)
    {
        Debug.Log("这里是测试代码onAdShow" + (string)obj);
    }

    public void onAdFailed(System.Object obj)
    {
        Debug.Log("这里是测试代码onAdFailed" + (string)obj);
    }
    public void onAdClick(System.Object obj)
    {
        if (channel == "OPPO" || channel == "VIVO" || channel == "TOUTIAO" || channel == "MI")
        {
            videoState = PlayerPrefs.GetString(VideoState, "0");
            Debug.Log("这里是测试代码onAdClick" + (string)obj + ":::videoState为：" + videoState);
            if ((string)obj == "22222" && videoState == "1")
            {
                Debug.Log("这里是测试代码onAdClick显示吐司前：：：" + (string)obj + ":::展示了吐司");
                PlayerPrefs.SetString(VideoState, "0");
                ShowToast("获得奖励");
                dispatcher.Dispatch(IOCMediator_ETVB_EVENT.OnAddStarReward);
            }
            else if ((string)obj == "22222" && videoState == "2")
            {
                Debug.Log("这里是测试代码onAdClick显示吐司前：：：" + (string)obj + ":::展示了吐司");
                PlayerPrefs.SetString(VideoState, "0");
                ShowToast("加速成功");
                dispatcher.Dispatch(IOCMediator_ETVB_EVENT.OnSpeedDoubleReward);
            }
            else if ((string)obj == "22222" && videoState == "3")
            {
                Debug.Log("这里是测试代码onAdClick显示吐司前：：：" + (string)obj + ":::展示了吐司");
                PlayerPrefs.SetString(VideoState, "0");
                ShowToast("获得奖励");
                dispatcher.Dispatch(IOCMediator_ETVB_EVENT.OnOfflineDoubleReward);
            }
            else if ((string)obj == "22222" && videoState == "4")
            {
                Debug.Log("这里是测试代码onAdClick显示吐司前：：：" + (string)obj + ":::展示了吐司");
                PlayerPrefs.SetString(VideoState, "0");
                ShowToast("获得奖励");
                dispatcher.Dispatch(IOCMediator_ETVB_EVENT.OnDayDoubleReward);
            }
            else if ((string)obj == "22222" && videoState == "5")
            {
                Debug.Log("这里是测试代码onAdClick显示吐司前：：：" + (string)obj + ":::展示了吐司");
                PlayerPrefs.SetString(VideoState, "0");
                ShowToast("获得奖励");
                dispatcher.Dispatch(IOCMediator_ETVB_EVENT.OnSaveMoneyReward);
            }
            else if ((string)obj == "22222" && videoState == "6")
            {
                Debug.Log("这里是测试代码onAdClick显示吐司前：：：" + (string)obj + ":::展示了吐司");
                PlayerPrefs.SetString(VideoState, "0");
                ShowToast("获得奖励");
                dispatcher.Dispatch(IOCMediator_ETVB_EVENT.OnGiftReward);
            }
            else if ((string)obj == "22222" && videoState == "7")
            {
                Debug.Log("这里是测试代码onAdClick显示吐司前：：：" + (string)obj + ":::展示了吐司");
                PlayerPrefs.SetString(VideoState, "0");
                ShowToast("获得奖励");
                dispatcher.Dispatch(IOCMediator_ETVB_EVENT.OnUFOReward);
            }
            else if ((string)obj == "22222" && videoState == "8")
            {
                Debug.Log("这里是测试代码onAdClick显示吐司前：：：" + (string)obj + ":::展示了吐司");
                PlayerPrefs.SetString(VideoState, "0");
                ShowToast("获得奖励");
                dispatcher.Dispatch(IOCMediator_ETVB_EVENT.OnFreeFortReward);
            }
            else if ((string)obj == "22222" && videoState == "9")
            {
                Debug.Log("这里是测试代码onAdClick显示吐司前：：：" + (string)obj + ":::展示了吐司");
                PlayerPrefs.SetString(VideoState, "0");
                ShowToast("获得奖励");
                dispatcher.Dispatch(IOCMediator_ETVB_EVENT.OnNewFortUIStarReward);
            }
            else if ((string)obj == "22222" && videoState == "10")
            {
                Debug.Log("这里是测试代码onAdClick显示吐司前：：：" + (string)obj + ":::展示了吐司");
                PlayerPrefs.SetString(VideoState, "0");
                ShowToast("获得奖励");
                dispatcher.Dispatch(IOCMediator_ETVB_EVENT.OnUpgradeTopFortReward);
            }
            else if ((string)obj == "22222" && videoState == "11")
            {
                Debug.Log("这里是测试代码onAdClick显示吐司前：：：" + (string)obj + ":::展示了吐司");
                PlayerPrefs.SetString(VideoState, "0");
                ShowToast("降低段位成功");
                dispatcher.Dispatch(IOCMediator_ETVB_EVENT.OnLowSegmengReward);
            }
            else if ((string)obj == "22222" && videoState == "12")
            {
                Debug.Log("这里是测试代码onAdClick显示吐司前：：：" + (string)obj + ":::展示了吐司");
                PlayerPrefs.SetString(VideoState, "0");
                ShowToast("获得奖励");
                dispatcher.Dispatch(IOCMediator_ETVB_EVENT.OnAutoCompositeReward);
            }
        }
    }

    public void onShowMsg(System.Object obj)
    {
        string[] msgArray = ((string)obj).Split('_');
        Debug.Log("这里是测试代码onShowMsg中的标志位为：" + msgArray[0] + "：然后msgArray的值为" + msgArray[1]);
        if (channel == "OPPO" || channel == "VIVO" || channel == "TOUTIAO" || channel == "MI")
        {
            if (msgArray[0] == "22222" && msgArray[1] == "1")
            {
                Debug.Log("这里是测试代码onShowMsg显示吐司前：：：" + (string)obj + ":::展示了吐司");
                ShowToast("看完视频才可以获得奖励哦");
            }
            else if (msgArray[0] == "22222" && msgArray[1] == "2")
            {
                Debug.Log("这里是测试代码onShowMsg显示吐司前：：：" + (string)obj + ":::展示了吐司");
                ShowToast("广告加载失败，请稍后再试");
            }
        }
        else
        {
            Debug.Log("OTHERFAILED"+obj);
        }
    }

    #endregion
    #region  添加appflyerCore回调 OPPO VIVO



    public void paySuccess(System.Object obj)
    {
        Debug.Log("WD_LOG_paySuccess_" + (string)obj);//打印回调字符串
        string[] pama = ((string)obj).Split(':');//支付成功后的回调字符串
        string type = pama[1];

        switch (type)//传参
        {
            case "1":
                dispatcher.Dispatch(IOCMediator_ETVB_EVENT.OnGift1AwardHandle);
                break;
            case "2":
                dispatcher.Dispatch(IOCMediator_ETVB_EVENT.OnGift2AwardHandle);
                break;
            case "3":
                dispatcher.Dispatch(IOCMediator_ETVB_EVENT.OnGift3AwardHandle);
                break;
        }
    }
    public void payFailed(System.Object obj)
    {
        Debug.Log("WD_LOG_payFailed_" + (string)obj);//打印回调字符串                                                    
    }

    public void payCancel(System.Object obj)
    {
        Debug.Log("WD_LOG_payCancel_" + (string)obj);//打印回调字符串
    }
    #endregion

    #region  添加XCore回调 OPPO VIVO传来ios回调
    public void rewardVideoAdDid(System.Object obj)
    {
        videoState = PlayerPrefs.GetString(VideoState, "0");
        Debug.Log("收到ios返回的参数：" + obj + ":::videoState为：" + videoState);
        if (videoState == "1")//看视频得星星
        {
            PlayerPrefs.SetString(VideoState, "0");
            ShowToast("获得奖励");
            dispatcher.Dispatch(IOCMediator_ETVB_EVENT.OnAddStarReward);
        }
        else if (videoState == "2")
        {
            PlayerPrefs.SetString(VideoState, "0");
            ShowToast("加速成功");
            dispatcher.Dispatch(IOCMediator_ETVB_EVENT.OnSpeedDoubleReward);
        }
        else if (videoState == "3")
        {
            PlayerPrefs.SetString(VideoState, "0");
            ShowToast("获得奖励");
            dispatcher.Dispatch(IOCMediator_ETVB_EVENT.OnOfflineDoubleReward);
        }
        else if (videoState == "4")
        {
            PlayerPrefs.SetString(VideoState, "0");
            ShowToast("获得奖励");
            dispatcher.Dispatch(IOCMediator_ETVB_EVENT.OnDayDoubleReward);
        }
        else if (videoState == "5")
        {
            PlayerPrefs.SetString(VideoState, "0");
            ShowToast("获得奖励");
            dispatcher.Dispatch(IOCMediator_ETVB_EVENT.OnSaveMoneyReward);
        }
        else if (videoState == "6")
        {
            PlayerPrefs.SetString(VideoState, "0");
            ShowToast("获得奖励");
            dispatcher.Dispatch(IOCMediator_ETVB_EVENT.OnGiftReward);
        }
        else if (videoState == "7")
        {
            PlayerPrefs.SetString(VideoState, "0");
            ShowToast("获得奖励");
            dispatcher.Dispatch(IOCMediator_ETVB_EVENT.OnUFOReward);
        }
        else if (videoState == "8")
        {
            PlayerPrefs.SetString(VideoState, "0");
            ShowToast("获得奖励");
            dispatcher.Dispatch(IOCMediator_ETVB_EVENT.OnFreeFortReward);
        }
        else if (videoState == "9")
        {
            PlayerPrefs.SetString(VideoState, "0");
            ShowToast("获得奖励");
            dispatcher.Dispatch(IOCMediator_ETVB_EVENT.OnNewFortUIStarReward);
        }
        else if (videoState == "10")
        {
            PlayerPrefs.SetString(VideoState, "0");
            ShowToast("获得奖励");
            dispatcher.Dispatch(IOCMediator_ETVB_EVENT.OnUpgradeTopFortReward);
        }
        else if (videoState == "11")
        {
            PlayerPrefs.SetString(VideoState, "0");
            ShowToast("降低段位成功");
            dispatcher.Dispatch(IOCMediator_ETVB_EVENT.OnLowSegmengReward);
        }
        else if (videoState == "12")
        {
            PlayerPrefs.SetString(VideoState, "0");
            ShowToast("获得奖励");
            dispatcher.Dispatch(IOCMediator_ETVB_EVENT.OnAutoCompositeReward);
        }
    }
    #endregion
    #region  添加XCore回调 OPPO VIVO广告加载失败
    public void allRewardVideoAdLoadFailed(System.Object obj)
    {
        videoState = PlayerPrefs.GetString(VideoState, "0");
        Debug.Log("收到ios返回的参数：" + obj + ":::videoState为：" + videoState);
        PlayerPrefs.SetString(VideoState, "0");
        ShowToast("广告加载失败");
    }
    #endregion
    #region  添加XCore回调 OPPO VIVO传来ios支付回调
    public void topUpSuccess(System.Object obj)
    {
        Debug.Log("IOS_PaySuccess_" + (string)obj);
        switch ((string)obj)//传参
        {
            case "com.example.game.ios_1":
                ShowToast("支付成功");
                dispatcher.Dispatch(IOCMediator_ETVB_EVENT.OnGift1AwardHandle);
                break;
            case "com.example.game.ios_2":
                ShowToast("支付成功");
                dispatcher.Dispatch(IOCMediator_ETVB_EVENT.OnGift2AwardHandle);
                break;
            case "com.example.game.ios_3":
                ShowToast("支付成功");
                dispatcher.Dispatch(IOCMediator_ETVB_EVENT.OnGift3AwardHandle);
                break;
        }
    }

    #endregion


    #region 非强依赖
    public void ShowBanner()
    {
        AdShowRequest_Unity(1, 11);
    }
    #endregion

    public void ShowToast(string msg)
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            ac = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            ao = ac.GetStatic<AndroidJavaObject>("currentActivity");
            AndroidJavaClass makeToast = new AndroidJavaClass("android.widget.Toast");
            ao.Call("runOnUiThread", new AndroidJavaRunnable(() =>
            {
                makeToast.CallStatic<AndroidJavaObject>("makeText", ao, msg, makeToast.GetStatic<int>("LENGTH_SHORT")).Call("show");// 创建一个Toast提示框，显示文本
            }));
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            initAppVestAndStartIt(msg);
        }
    }

    #region 调用IOS准备就绪后的回调
    /**
    调用IOS准备就绪后的回调
    */
#if UNITY_IPHONE
   [DllImport("__Internal")]
    public static extern void initAppVestAndStartIt(string msg);
    [DllImport("__Internal")]
    public static extern void PYDSDKInitWithGameId(string msg);
    [DllImport("__Internal")]
    public static extern void PYDSDKLoadBannerAD(string openID);

    [DllImport("__Internal")]
    public static extern void PYDSDKLoadInterstitial(string openID);
    [DllImport("__Internal")]
    public static extern void PYDSDKloadRewardVideo(string openID, string msg);

    [DllImport("__Internal")]
    public static extern void PYDSDKTopUpWithProductId(string msg);

#else
    public static void initAppVestAndStartIt(string msg)
    {
    }
    public static void PYDSDKInitWithGameId(string msg)
    {
    }
    public static void PYDSDKLoadBannerAD(string openID)
    {
    }

    public static void PYDSDKLoadInterstitial(string openID)
    {
    }
    public static void PYDSDKloadRewardVideo(string openID, string msg)
    {
    }
    public static void PYDSDKTopUpWithProductId(string msg)
    {
    }

#endif

    #endregion
}
