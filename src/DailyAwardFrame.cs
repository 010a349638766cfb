/*
 * Runs a seven-day sign-in reward panel. ShowDayAward reads the saved day index and last claim
 * date from PlayerPrefs, lights the markers for claimed days and shows or hides the claim buttons.
 * The two click handlers add stars to SC_EVTB_Global.playerStar, advance the index and save today
 * as the claim date. A finished cycle is reset to day 0 only when ShowDayAward runs on a later
 * date, so ShowDayAward must run before a claim button is pressed.
 */
using System;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine.Networking;
using UnityEngine.Events;
using LitJson;

public class DailyAwardFrame : MonoBehaviour
{
    static DailyAwardFrame instance;

    public Action<string> rewardDoneCallBack;
    /// <summary>
    /// One marker per day, indexed by the saved "currentDay" value; an active marker shows that day
    /// as claimed.
    /// </summary>
    public GameObject[] dayGetAwardButtons;
    public GameObject awardButton;
    public GameObject doubleAwardButton;
    public GameObject dayGetAwardTips;

    [HideInInspector]
    public int currentDoubleIndex;

    [HideInInspector]
    public DateTime today;
    [HideInInspector]
    public DateTime dayGetAwardTimesDay;
    
    private DailyAwardFrame()
    {
    }

    public static DailyAwardFrame GetInstance()
    {
        if (instance == null)
        {
            instance = new DailyAwardFrame();
        }
        return instance;
    }
    void Awake()
    {
        if(instance)
        {
            GameObject.DestroyImmediate(this.gameObject);
        }
        else
        {
            DontDestroyOnLoad(this.gameObject);
            instance = this;
        }
        today = System.DateTime.Now;
        // The claim date is written with today.ToString() and read back with DateTime.Parse, both
        // in the current culture; with no saved value it becomes DateTime.MinValue, which never
        // matches today.
        dayGetAwardTimesDay = DateTime.Parse(PlayerPrefs.GetString("dayGetAwardTimesDay", DateTime.MinValue.ToString()));
    }
    public void ShowDayAward()
    {
        
        int currentDay = PlayerPrefs.GetInt("currentDay", 0);
        dayGetAwardTimesDay = DateTime.Parse(PlayerPrefs.GetString("dayGetAwardTimesDay",DateTime.MinValue.ToString()));

        // Not yet claimed on today's date: offer the normal claim, and the double claim only when
        // SC_EVTB_Global.isAds is set.
        if (!IsOneDay(dayGetAwardTimesDay, today))
        {
            awardButton.SetActive(true);
            if(!SC_EVTB_Global.isAds)
            {
                doubleAwardButton.SetActive(false);
            }else
            {
                doubleAwardButton.SetActive(true);
            }
            dayGetAwardTips.SetActive(false);
        } else
        {
            awardButton.SetActive(false);
            doubleAwardButton.SetActive(false);
            dayGetAwardTips.SetActive(true);
        }

        // An index of 7 or more means all seven days were claimed. On a new date the cycle
        // restarts at 0 with every marker cleared; on the same date the last day was just claimed,
        // so every marker stays lit.
        if (currentDay == 7||currentDay>=8)
        {
            if (!IsOneDay(dayGetAwardTimesDay, today))
            {
                Debug.Log("当天没有签到过索引还是7,证明这是新的签到开始了");
                currentDoubleIndex = 0;
                PlayerPrefs.SetInt("currentDay", 0);
                for (int i = 0; i < dayGetAwardButtons.Length; i++)
                {
                    dayGetAwardButtons[i].SetActive(false);
                }
            }else
            {
                Debug.Log("索引7的时候 并且签到过,证明当天是第七天,所以全部设置为 已签到状态");
                for (int i = 0; i < dayGetAwardButtons.Length; i++)
                {
                    dayGetAwardButtons[i].SetActive(true);
                }
            }
            
        }
        else
        {
            for (int i = 0; i < dayGetAwardButtons.Length; i++)
            {
                // Example: with index 3 and the last claim yesterday, days 0 to 2 are lit, day 3
                // stays dark and currentDoubleIndex becomes 3. After a claim today, the index has
                // already moved past the claimed day, so day i-1 is lit.
                if (i == currentDay)
                {
                    dayGetAwardTimesDay = DateTime.Parse(PlayerPrefs.GetString("dayGetAwardTimesDay", DateTime.MinValue.ToString()));
                    if (!IsOneDay(dayGetAwardTimesDay, today))
                    {
                        dayGetAwardButtons[i].SetActive(false);
                        currentDoubleIndex = currentDay;
                    }
                    else
                    {
                        dayGetAwardButtons[i-1].SetActive(true);
                    }
                }
                else if (i < currentDay)
                {
                    dayGetAwardButtons[i].SetActive(true);
                }
                else
                {
                    dayGetAwardButtons[i].SetActive(false);
                }
            }
        }
        
    }
    public void OnGetAwardBtnClick()
    {
        // The stored index is used directly as the array index and reward key, so this relies on
        // ShowDayAward having reset a finished cycle to 0.
        int currentDay = PlayerPrefs.GetInt("currentDay", 0);
        PlayerPrefs.SetInt("currentDay", currentDay + 1);

        dayGetAwardButtons[currentDay].SetActive(true);
        awardButton.SetActive(false);
        doubleAwardButton.SetActive(false);
        dayGetAwardTips.SetActive(true);

        // Rewards for days 0 to 6 are 5, 7, 10, 15, 20, 30 and 40 stars; any other index adds
        // nothing but still advances. Example: index 2 adds 10 stars and saves 3.
        switch (currentDay)
        {
            case 0:
                SC_EVTB_Global.playerStar += 5;
                break;
            case 1:
                SC_EVTB_Global.playerStar += 7;
                break;
            case 2:
                SC_EVTB_Global.playerStar += 10;
                break;
            case 3:
                SC_EVTB_Global.playerStar += 15;
                break;
            case 4:
                SC_EVTB_Global.playerStar += 20;
                break;
            case 5:
                SC_EVTB_Global.playerStar += 30;
                break;
            case 6:
                SC_EVTB_Global.playerStar += 40;
                break;
        }

        PlayerPrefs.SetString("dayGetAwardTimesDay", today.ToString());
    }
    public void OnGetDoubleAwardBtnClick()
    {
        int currentDay = PlayerPrefs.GetInt("currentDay", 0);
        PlayerPrefs.SetInt("currentDay", currentDay + 1);

        dayGetAwardButtons[currentDay].SetActive(true);
        awardButton.SetActive(false);
        doubleAwardButton.SetActive(false);
        dayGetAwardTips.SetActive(true);

        // Same schedule as the normal claim with every amount doubled: 10, 14, 20, 30, 40, 60 and
        // 80 stars.
        switch (currentDay)
        {
            case 0:
                SC_EVTB_Global.playerStar += 10;
                break;
            case 1:
                SC_EVTB_Global.playerStar += 14;
                break;
            case 2:
                SC_EVTB_Global.playerStar += 20;
                break;
            case 3:
                SC_EVTB_Global.playerStar += 30;
                break;
            case 4:
                SC_EVTB_Global.playerStar += 40;
                break;
            case 5:
                SC_EVTB_Global.playerStar += 60;
                break;
            case 6:
                SC_EVTB_Global.playerStar += 80;
                break;
        }

        PlayerPrefs.SetString("dayGetAwardTimesDay", today.ToString());
    }

    /// <summary>
    /// Only logs and stores the callback in rewardDoneCallBack; nothing in this class invokes it.
    /// </summary>
    public void ShowReward(Action<string> doneCallBack)
    {
        Debug.Log("ShowReward");
        rewardDoneCallBack = doneCallBack;
    }

    /// <summary>
    /// Compares year, month and day only, so the time of day is ignored: 23:59 and 00:01 of the
    /// next day give false, and any two times on one date give true.
    /// </summary>
    public bool IsOneDay(DateTime time1, DateTime time2)
    {
        if (time1.Year == time2.Year && time1.Month == time2.Month && time1.Day == time2.Day)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

}
