/*
 * Plain data holder for one player's track use: identity, avatar URL and Sprite, handle ID,
 * whether the track is in use, total time, per-lap times, best time and rank.
 */
using System.Collections.Generic;
using UnityEngine;

public class UserUseTrackDataModel
{
    public string playerID { get; set; }
    public string playerName { get; set; }
    public string playerHeadIconUrl { get; set; }
    public Sprite playerHeadIconSprite { get; set; }
    public int playerHandleID { get; set; }
    public bool isUseTrack { get; set; }
    public float playerUseTrackTotalTime { get; set; }
    public List<string> playerEachCirclelTime { get; set; }
    public int playerBestTime { get; set; }
    public int playerRank { get; set; }
}
