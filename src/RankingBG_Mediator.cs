/*
 * Builds the race result screen. On OnInitRankingBgScene it clears the view's rows for the current
 * game, then reveals one row per player from SC_Global.players, last rank first, 0.8 s apart. For
 * each player it derives a best lap from the cumulative lap times. It then passes the view the
 * rank, name, team, best lap, total time, lap count minus one, head icon and handle ID.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using strange.extensions.context.api;
using strange.extensions.dispatcher.eventdispatcher.api;
using strange.extensions.mediation.impl;
using UnityEngine;

public class RankingBG_Mediator : Mediator
{
    [Inject(ContextKeys.CONTEXT_DISPATCHER)]
    public IEventDispatcher dispatcher { get; set; }

    [Inject] public RankingBG_View rankingBg_View { get; set; }
    [Inject] public PlayerInfoDataModel player { get; set; }
    [Inject] public GameRuleModel gamerule { get; set; }

    public override void OnRegister()
    {
        dispatcher.AddListener(IocMediator_Event.OnInitRankingBgScene, OnInitRankingBgScene);
    }

    public override void OnRemove()
    {
        dispatcher.RemoveListener(IocMediator_Event.OnInitRankingBgScene, OnInitRankingBgScene);
    }

    //初始化排行榜
    public void OnInitRankingBgScene()
    {
        //清空页面上得所有item
        rankingBg_View.OnInItPlayerList(SC_Global.players.Count, gamerule.currentGameName);
        // Runs after the rows are reset, so every row slides in from the parked position set by
        // OnInItPlayerList.
        StartCoroutine(showTween());
    }

    private IEnumerator showTween()
    {
        // Counts down from Count-1, so the lowest rank appears first and rank 0 last; each rank
        // from 0 to Count-1 must belong to a player, since [0] takes the first match.
        for (int i = SC_Global.players.Count - 1; i >= 0; i--)
        {
            //最佳圈速 = 每圈时间减上一圈时间相差最小值
            int bestRingTime = 0;
            var currentCirclePlayer =
                SC_Global.players.Where(a => a.playerRank == i).ToList();
            for (int j = 0; j < currentCirclePlayer[0].playerEachCirclelTime.Count; j++)
            {
                // Every pass computes the same value from the same list, so the result equals a
                // single call.
                bestRingTime = GetBestRingTime(currentCirclePlayer[0].playerEachCirclelTime);
            }

            rankingBg_View.OnShowPlayerRankingInfo(currentCirclePlayer[0].playerRank,
                currentCirclePlayer[0].playerName, currentCirclePlayer[0].playerTeam, bestRingTime,
                currentCirclePlayer[0].playerTotalTime, currentCirclePlayer[0].playerRingNum - 1,
                currentCirclePlayer[0].playerHeadIconSprite,currentCirclePlayer[0].playerHandleID);
            // One wait per player; four players take 3.2 s to reveal.
            yield return new WaitForSeconds(0.8f);
        }
    }

    /// <summary>
    /// 得到最佳圈速的方法
    /// </summary>
    /// <param name="currentEachCircleTime"></param>
    /// <returns></returns>
    public int GetBestRingTime(List<string> currentEachCircleTime)
    {
        // Entries are cumulative times as integer strings, and each neighbouring difference is one
        // lap: ["1000","3500","5200"] gives [2500,1700] and a best of 1700. With fewer than two
        // entries the list stays empty and the result is 0.
        List<int> ringTimes = new List<int>();
        for (int i = 0; i < currentEachCircleTime.Count; i++)
        {
            if (i + 1 < currentEachCircleTime.Count)
            {
                ringTimes.Add(int.Parse(currentEachCircleTime[i + 1]) - int.Parse(currentEachCircleTime[i]));
            }
        }

        return GetBestRingNum(ringTimes);
    }

    /// <summary>
    /// 得到最后一个数
    /// </summary>
    /// <param name="eachCircleTime"></param>
    /// <returns></returns>
    public int GetBestRingNum(List<int> eachCircleTime)
    {
        // Sorts the passed list in place into descending order, moving larger values forward by
        // add-and-subtract swaps, then takes the last element, the smallest: [2500,1700,2100]
        // becomes [2500,2100,1700] and returns 1700. An empty list returns 0.
        int bestTime = 0;
        for (int i = 0; i < eachCircleTime.Count - 1; i++)
        {
            for (int j = eachCircleTime.Count - 1; j > i; j--)
            {
                if (eachCircleTime[j] > eachCircleTime[j - 1])
                {
                    eachCircleTime[j] = eachCircleTime[j] + eachCircleTime[j - 1];
                    eachCircleTime[j - 1] = eachCircleTime[j] - eachCircleTime[j - 1];
                    eachCircleTime[j] = eachCircleTime[j] - eachCircleTime[j - 1];
                }
            }
        }

        for (int i = 0; i < eachCircleTime.Count; i++)
        {
            // Every pass assigns the same last element, so the loop only matters when the list is
            // empty, where it leaves 0.
            bestTime = eachCircleTime[eachCircleTime.Count - 1];
        }

        return bestTime;
    }
}
