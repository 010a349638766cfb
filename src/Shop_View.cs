/*
 * Runs the shop screen, which has three tabs (pay, fort and privilege) and reads and writes the
 * shared static state in SC_EVTB_Global. OpenShop slides the panel in, refreshes the texts,
 * rebuilds the fort and privilege rows through Init, and pauses game time once the slide has
 * played; CloseShop restores time and dispatches an event to return home. Fort cells and privilege
 * rows are set up by turning fixed child indices on or off. Privilege upgrades spend stars
 * directly, while gift buttons open a payment request and the matching Handle methods credit
 * stars. A video request stores the clicked cell so that OnFreeFort can later send it with its
 * event.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class Shop_View : strange.extensions.mediation.impl.View
{

    //索引cell引用
    public RectTransform gridTrans;
    /// <summary>
    /// Cell cell[i - 1] shows the fortBuyCost entry at key i, so this array needs at least
    /// fortBuyCost.Count elements.
    /// </summary>
    public GameObject[] cell;

    [Header("PlayerInfo")]
    public Text playerCoinText;//玩家金币数
    public Text playerStarText; //玩家星星数
    [Header("ShopSelectedPage")]
    public Image PayButtonImg;//充值按钮
    public Image FortButtonImg;//炮台按钮
    public Image PrivilegeButtonImg;//特权按钮
    public Sprite[] buttonSelected;//按钮选中图

    //购买的不同页显示列表
    public GameObject payScrollView;
    public GameObject fortScrollView;
    public GameObject privilegeScrollView;


    [Header("PrivilegeInfo")]
    //特权页面
    public GameObject[] disCount;
    public GameObject[] strengethen;

    [Inject(strange.extensions.context.api.ContextKeys.CONTEXT_DISPATCHER)]
    public strange.extensions.dispatcher.eventdispatcher.api.IEventDispatcher dispatcher { get; set; }

    [Inject]
    public SDKManager sdkManager { get; set; }

    //炮台花费的常量
    private const int costNum = 2;
    private const int lockNum = 3;
    private const int haveNum = 4;

    // 防止重复点击关闭商店
    private bool isClick;

    //免费领取的炮台cell
    private GameObject cellTemp;

    /// <summary>
    /// The body is empty and does not call base.Awake, so nothing from the base class's Awake runs
    /// here.
    /// </summary>
    protected override void Awake()
    {
   
    }


    /// <summary>
    /// 炮台商店初始化
    /// </summary>
    public void Init()
    {
        playerStarText.text = ""+SC_EVTB_Global.playerStar;
        // The fort tab is selected first, so every opening of the shop lands on the fort page.
        OnShopFortButtonClick();//进度商店页面选中炮台页面显示炮台数据显示商店界面
        IninFort();//初始化炮台
        UpdatePrivilege();
    }

    /// <summary>
    /// 初始化炮台数据，花费数据
    /// </summary>
    public void IninFort()
    {
        var costFortSet = SC_EVTB_Global.fortBuyCost;
        for (int i = 1; i <= costFortSet.Count; i++)
        {
            cell[i - 1].transform.GetChild(costNum).GetComponentInChildren<Text>().text = "$" + costFortSet[i];
            // A cell is unlocked when its 1-based index is at most fortMaxLevel - 2; for example,
            // fortMaxLevel 5 unlocks cells 1 to 3 and locks the rest.
            if (SC_EVTB_Global.fortMaxLevel - 2 >= i)
            {
                cell[i - 1].transform.GetChild(lockNum).gameObject.SetActive(false);//cell锁状态关闭
            }
            else
            {
                // The first cell is never locked, even when fortMaxLevel - 2 is below 1.
                if (i != 1)
                    cell[i - 1].transform.GetChild(lockNum).gameObject.SetActive(true);//cell锁状态开启
                else
                    cell[i - 1].transform.GetChild(lockNum).gameObject.SetActive(false);//cell锁状态关闭
            }

            //限时炮台购买
            if (SC_EVTB_Global.fortMaxLevel - 2 >= 10)
            {
                // This block runs only when fortMaxLevel - 2 is at least 10. The cell at that
                // index shows the owned label with fortMaxLevel - 9, so fortMaxLevel 12 puts "3"
                // on cell 10. Other cells from 9 up hide the label, and cells below 9 are left as
                // they are.
                if (i == SC_EVTB_Global.fortMaxLevel - 2)
                {
                    cell[i - 1].transform.GetChild(haveNum).gameObject.SetActive(true);
                    cell[i - 1].transform.GetChild(haveNum).GetComponentInChildren<Text>().text =""+ (SC_EVTB_Global.fortMaxLevel - 2 - 7);
                }
                else if (i >= 9)
                {
                    cell[i - 1].transform.GetChild(haveNum).gameObject.SetActive(false);//cell花费状态关闭
                }

                // The cell one below the top owned cell shows the free-claim child only when isAds
                // is set; with fortMaxLevel 12 this is cell 9. Other cells from 9 up hide that
                // child.
                if (i == SC_EVTB_Global.fortMaxLevel - 2 - 1)
                {
                    if (SC_EVTB_Global.isAds)
                    {
                        cell[i - 1].transform.GetChild(costNum+3).gameObject.SetActive(true);//cell免费领取
                    }
                    else
                    {
                        cell[i - 1].transform.GetChild(costNum + 3).gameObject.SetActive(false);//cell免费领取
                    }
                }
                else if (i >= 9)
                {
                    cell[i - 1].transform.GetChild(costNum + 3).gameObject.SetActive(false);//cell免费领取
                }

            }
        }
    }

    /// <summary>
    /// 特权页面更新
    /// </summary>
    public void UpdatePrivilege()
    {
        //折扣
        for (int i = 0; i < disCount.Length; i++)
        {
            // Rows below the level show the done icon, the row at the level hides both status
            // children, and rows above it show child 3 instead.
            if (i < SC_EVTB_Global.disCountLevel)
            {
                disCount[i].transform.GetChild(costNum + 2).gameObject.SetActive(true);  //开启完成图标
            }
            else if (i == SC_EVTB_Global.disCountLevel)
            {
                disCount[i].transform.GetChild(costNum + 2).gameObject.SetActive(false);
                disCount[i].transform.GetChild(costNum + 1).gameObject.SetActive(false);
            }
            else
            {
                disCount[i].transform.GetChild(costNum + 1).gameObject.SetActive(true);
                disCount[i].transform.GetChild(costNum + 2).gameObject.SetActive(false);
            }
            // The price label is 5 + i * 20, so row 0 reads 5 and row 2 reads 45; this matches the
            // cost that OnDisCountBtnClick charges at that level.
            disCount[i].transform.GetChild(costNum).GetComponentInChildren<Text>().text = "" + (5 + i * 20);
        }

        //加农炮威力
        for (int i = 0; i < strengethen.Length; i++)
        {
            if (i < SC_EVTB_Global.strengethenLevel)
            {
                strengethen[i].transform.GetChild(costNum + 2).gameObject.SetActive(true);  //开启完成图标
            }
            else if (i == SC_EVTB_Global.strengethenLevel)
            {
                strengethen[i].transform.GetChild(costNum + 2).gameObject.SetActive(false);
                strengethen[i].transform.GetChild(costNum + 1).gameObject.SetActive(false);
            }
            else
            {
                strengethen[i].transform.GetChild(costNum + 1).gameObject.SetActive(true);
                strengethen[i].transform.GetChild(costNum + 2).gameObject.SetActive(false);
            }
            // The same pricing is used as for discount rows, which matches the charge in
            // OnStrengthenBtnClick.
            strengethen[i].transform.GetChild(costNum).GetComponentInChildren<Text>().text = "" + (5 + i * 20);
        }

    }

    /// <summary>
    /// 打开 商店页面
    /// </summary>
    public void OpenShop()
    {

        Aries_ChangeScene._instance.ChangeScene(gameObject);//商店进出滑动动画

        // WaitForSeconds counts in scaled time, so the 0.1 second grid reset must finish before
        // this pause sets timeScale to 0 at 0.3 seconds.
        StartCoroutine(GamePause());
        UpdateCoins();//更新金币


        // Init runs after UpdateCoins, so the cost texts are written twice, with the same values.
        Init();//重新初始化炮台


        StartCoroutine(ResetGrid());//更新子级


    }

    /// <summary>
    /// 场景暂停
    /// </summary>
    /// <returns></returns>
    IEnumerator GamePause()
    {
        yield return new WaitForSeconds(0.3f);//滑动动画时间
        Time.timeScale = 0;
    }

    /// <summary>
    /// 重置传送带
    /// </summary>
    IEnumerator ResetGrid()
    {
        yield return new WaitForSeconds(0.1f);
        // Only y is reset to 0, which scrolls the grid back to its start and keeps x as it was.
        gridTrans.localPosition = new Vector2(gridTrans.localPosition.x, 0);
    }
    /// <summary>
    /// 关闭商店
    /// </summary>
    public void CloseShop()
    {
        if (!isClick)
        {
            // Time is restored first, so the 0.5 second ResetClick wait, which uses scaled time,
            // can complete.
            Time.timeScale = 1;
            dispatcher.Dispatch(IOCMediator_ETVB_EVENT.OpenHomePanel);
      
            isClick = true;
            StartCoroutine(ResetClick());
        }

    }

    /// <summary>
    /// 重置点击
    /// </summary>
    /// <returns></returns>
    IEnumerator ResetClick()
    {
        yield return new WaitForSeconds(0.5f);
        isClick = false;
    }

    /// <summary>
    /// 更新金币文本
    /// </summary>
    public void UpdateCoins()
    {
        playerCoinText.text = "$" + SC_EVTB_Global.playerCoin;
        playerStarText.text = "" + SC_EVTB_Global.playerStar;
        //花费                                             
        var costFortSet = SC_EVTB_Global.fortBuyCost;
        for (int i = 1; i <= costFortSet.Count; i++)
        {
            // Only the cost labels are refreshed here; lock and label states are left to IninFort.
            cell[i - 1].transform.GetChild(costNum).GetComponentInChildren<Text>().text ="$"+ costFortSet[i];
        }

    }

    /// <summary>
    /// 进入商店"充值"页面
    /// </summary>
    public void OnShopPayButtonClick()
    {
        // Index 0 of buttonSelected is the selected look and index 1 the unselected look; each tab
        // method gives index 0 to exactly one button.
        PayButtonImg.sprite = buttonSelected[0];
        FortButtonImg.sprite = buttonSelected[1];
        PrivilegeButtonImg.sprite = buttonSelected[1];

        payScrollView.SetActive(true);
        fortScrollView.SetActive(false);
        privilegeScrollView.SetActive(false);
    }

    /// <summary>
    /// 进入商店"炮台"页面
    /// </summary>
    public void OnShopFortButtonClick()
    {
        PayButtonImg.sprite = buttonSelected[1];
        FortButtonImg.sprite = buttonSelected[0];
        PrivilegeButtonImg.sprite = buttonSelected[1];

        payScrollView.SetActive(false);
        fortScrollView.SetActive(true);
        privilegeScrollView.SetActive(false);
    }


    /// <summary>
    /// 进入商店"特权"页面
    /// </summary>
    public void OnShopPrivilegeButtonClick()
    {
        PayButtonImg.sprite = buttonSelected[1];
        FortButtonImg.sprite = buttonSelected[1];
        PrivilegeButtonImg.sprite = buttonSelected[0];

        payScrollView.SetActive(false);
        fortScrollView.SetActive(false);
        privilegeScrollView.SetActive(true);
    }


    /// <summary>
    /// 花费星星购买炮台
    /// </summary>
    public void OnCostStar(GameObject cell)
    {
        // buyState is set before the dispatch, so handlers of the event can read which kind of
        // purchase this is.
        SC_EVTB_Global.buyState = SC_EVTB_Global.BUYSTATE.CostStar;
        dispatcher.Dispatch(IOCMediator_ETVB_EVENT.OnCostStarBuy, cell);
    }

    /// <summary>
    /// 免费领取限时炮台
    /// </summary>
    public void OnFreeFort()
    {
        SC_EVTB_Global.buyState = SC_EVTB_Global.BUYSTATE.Free;
        dispatcher.Dispatch(IOCMediator_ETVB_EVENT.OnFreeFort, cellTemp);
    }

       /// <summary>
    /// 特权折扣按钮
    /// </summary>
    public void OnDisCountBtnClick()
    {
        // The cost rises by 20 per level: level 0 costs 5 and level 3 costs 65. Stars are checked
        // before the cap, so at level 10 a player with enough stars is charged nothing, but the
        // rows and star text still refresh.
        int coinpay = SC_EVTB_Global.disCountLevel * 20 + 5;
        if(SC_EVTB_Global.playerStar >= coinpay)
        {
            if(SC_EVTB_Global.disCountLevel < 10)
            {
                SC_EVTB_Global.playerStar = SC_EVTB_Global.playerStar - coinpay;
                SC_EVTB_Global.disCountLevel++;
            }
            UpdatePrivilege();
            dispatcher.Dispatch(IOCMediator_ETVB_EVENT.UpgradeHomeUICoin);
            playerStarText.text = ""+SC_EVTB_Global.playerStar;
        }else{
            // The toast is shown only when stars are short; the level is left unchanged.
            sdkManager.ShowToast("星星不足");
        }
    }

    /// <summary>
    /// 加农炮威力增强按钮
    /// </summary>
    public void OnStrengthenBtnClick()
    {
         // This uses the same formula and cap as the discount button, applied to strengethenLevel.
         int coinpay = SC_EVTB_Global.strengethenLevel * 20 + 5;
        if(SC_EVTB_Global.playerStar >= coinpay)
        {
            if(SC_EVTB_Global.strengethenLevel < 10)
            {
                SC_EVTB_Global.playerStar = SC_EVTB_Global.playerStar - coinpay;
                SC_EVTB_Global.strengethenLevel++;
            }
            UpdatePrivilege();
            dispatcher.Dispatch(IOCMediator_ETVB_EVENT.UpgradeHomeUICoin);
            playerStarText.text = ""+SC_EVTB_Global.playerStar;
        }else{
            sdkManager.ShowToast("星星不足");
        }
    }

    /// <summary>
    /// 免费领取视屏
    /// </summary>
    public void OnVideoFreeFortReward(GameObject cell)
    {
        // The cell is stored before any platform or channel check, so a later OnFreeFort sends
        // this cell even if no ad is requested.
        cellTemp = cell;
        // On iPhone a toast is shown, and the code still goes on to the channel check below.
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            sdkManager.ShowToast("广告未准备好");
        }
        // Only the five listed channel values request an ad; for these, the string "8" is first
        // saved in PlayerPrefs under the key named by sdkManager.VideoState.
        if (sdkManager.channel == "OPPO" || sdkManager.channel == "VIVO" || sdkManager.channel == "TOUTIAO" || sdkManager.channel == "IOS" || sdkManager.channel == "MI")
        {
            Debug.Log("领取免费炮台五倍奖励");
            PlayerPrefs.SetString(sdkManager.VideoState, "8");
            sdkManager.AdShowRequest_Unity(5, 22222);
        }
    }

    /// <summary>
    /// 礼包一
    /// </summary>
    public void OnGift1ButtonClick()
    {
          // One channel value passes a separate product identifier as the second argument; every
          // other channel passes the title twice. The price and index arguments are the same on
          // both paths.
          if (sdkManager.channel == "MI")
          {
              sdkManager.ShowPay("立即获得10星", "Y*prilalix_xingxing_1", 100, 1);
              return;
          }
          sdkManager.ShowPay("立即获得10星","立即获得10星",100,1);
    }

     /// <summary>
    /// 礼包二
    /// </summary>
    public void OnGift2ButtonClick()
    {
          if (sdkManager.channel == "MI")
          {
              sdkManager.ShowPay("立即获得80星", "Y*prilalix_xingxing_2", 600, 2);
              return;
          }
          sdkManager.ShowPay("立即获得80星","立即获得80星",600,2);
    }

    /// <summary>
    /// 礼包三
    /// </summary>
    public void OnGift3ButtonClick()
    {
          if (sdkManager.channel == "MI")
          {
              sdkManager.ShowPay("立即获得500星", "Y*prilalix_xingxing_3", 3000, 3);
              return;
          }
          sdkManager.ShowPay("立即获得500星","立即获得500星",3000,3);
    }


    /// <summary>
    /// Each Handle method only adds stars (10, 80 or 500, matching the gift titles), tells the home
    /// UI to update and refreshes the star text; none of them checks a payment result.
    /// </summary>
    public void OnGift1ButtonClickHandle()
    {
         SC_EVTB_Global.playerStar += 10;
            dispatcher.Dispatch(IOCMediator_ETVB_EVENT.UpgradeHomeUICoin);
            playerStarText.text = "" + SC_EVTB_Global.playerStar;
    }

        public void OnGift2ButtonClickHandle()
    {
        SC_EVTB_Global.playerStar += 80;
            dispatcher.Dispatch(IOCMediator_ETVB_EVENT.UpgradeHomeUICoin);
            playerStarText.text = "" + SC_EVTB_Global.playerStar;
    }

        public void OnGift3ButtonClickHandle()
    {
         SC_EVTB_Global.playerStar += 500;
            dispatcher.Dispatch(IOCMediator_ETVB_EVENT.UpgradeHomeUICoin);
            playerStarText.text = "" + SC_EVTB_Global.playerStar;
    }
}
