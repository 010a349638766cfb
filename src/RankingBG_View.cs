/*
 * Shows the result rows. OnInItPlayerList parks every row in playerList off to the side, hides it
 * and clears its texts and icon. OnShowPlayerRankingInfo then fills the row at the rank index and
 * slides it in. Rows are addressed by child index: 0 name, 1 team, 2 best lap, 3 total time, 4
 * laps, the first child of 5 the head icon, and the first child of 6 the handle ID.
 */
using System;
using DG.Tweening;
using strange.extensions.context.api;
using strange.extensions.dispatcher.eventdispatcher.api;
using strange.extensions.mediation.impl;
using UnityEngine;
using UnityEngine.UI;

public class RankingBG_View : View
{
    [Inject(ContextKeys.CONTEXT_DISPATCHER)]
    public IEventDispatcher dispatcher { get; set; }
    
     [Inject]
     public AudioManager audioManager { get; set; }

    public GameObject[] playerList;
    public Text currentGameName;
    //骑手默认头像
    public Sprite temp;

    public void BackToWaitHomeBG()
    {
        audioManager.Play("ButtonClick");
        // Returns to the create-game screen through the same event the home screen uses.
        dispatcher.Dispatch(IocMediator_Event.OnInitCreateGameBg);
    }

    /// <summary>
    /// 初始化排行榜
    /// </summary>
    /// <param name="count">选手人数</param>
    /// <param name="gameName">游戏名</param>
    public void OnInItPlayerList(int count, string gameName)
    {
        currentGameName.text = gameName;
        for (int i = 0; i < playerList.Length; i++)
        {
            // x 1855 is the start point of the slide-in in OnShowPlayerRankingInfo; y and z are
            // kept.
            playerList[i].transform.localPosition = new Vector3(1855f, playerList[i].transform.localPosition.y,
                playerList[i].transform.localPosition.z);
            playerList[i].SetActive(false);
            playerList[i].transform.GetChild(0).GetComponent<Text>().text = "";
            playerList[i].transform.GetChild(1).GetComponent<Text>().text = "";
            playerList[i].transform.GetChild(2).GetComponent<Text>().text = "";
            playerList[i].transform.GetChild(3).GetComponent<Text>().text = "";
            playerList[i].transform.GetChild(4).GetComponent<Text>().text = "";
            // The default head icon is restored so an unfilled row never shows a previous player.
            playerList[i].transform.GetChild(5).GetChild(0).GetComponent<Image>().sprite =
                temp;
            playerList[i].transform.GetChild(6).GetChild(0).GetComponent<Text>().text = "";
        }
    }

    /// <summary>
    /// 展示player
    /// -----------
    /// name 
    /// team 
    /// time 
    /// ring 
    /// --------
    /// </summary>
    /// <param name="index"></param>
    /// <param name="playerName"></param>
    /// <param name="playerTeam"></param>
    /// <param name="playerTime"></param>
    /// <param name="playerRingNum"></param>
    public void OnShowPlayerRankingInfo(int index, string playerName, string playerTeam, int playerBestRingNum,
        string playerTotalTime, int playerRingNum, Sprite headIcon,int playerHandleID)
    {
        // index is the player's rank, so playerList needs at least as many rows as there are
        // players.
        playerList[index].transform.GetChild(0).GetComponent<Text>().text = playerName;
        playerList[index].transform.GetChild(1).GetComponent<Text>().text = playerTeam;
        // Milliseconds to seconds: a best lap of 1700 is formatted from 1.7.
        playerList[index].transform.GetChild(2).GetComponent<Text>().text =
            SC_TimeUtil._instance.GetSecondString(Convert.ToSingle(playerBestRingNum) / 1000);
        // The total time string is converted to a number of milliseconds and then to seconds.
        playerList[index].transform.GetChild(3).GetComponent<Text>().text =
            SC_TimeUtil._instance.GetSecondStringForHour(Convert.ToSingle(playerTotalTime) / 1000);
        // The mediator already subtracted one, and 0 or less is shown plus one: a raw count of 1
        // arrives as 0 and shows "1", while a raw count of 4 arrives as 3 and shows "3".
        if (playerRingNum > 0)
        {
            playerList[index].transform.GetChild(4).GetComponent<Text>().text = playerRingNum.ToString();
        }
        else
        {
            playerList[index].transform.GetChild(4).GetComponent<Text>().text =
                (playerRingNum + 1).ToString();
        }

        playerList[index].transform.GetChild(5).GetChild(0).GetComponent<Image>().sprite =
            headIcon;
        playerList[index].transform.GetChild(6).GetChild(0).GetComponent<Text>().text = playerHandleID.ToString();
        playerList[index].SetActive(true);
        // Slides from the parked x of 1855 to 0 over 0.6 s, overshooting slightly with OutBack.
        playerList[index].transform.DOLocalMoveX(0, 0.6f).SetEase(Ease.OutBack);
    }
}
