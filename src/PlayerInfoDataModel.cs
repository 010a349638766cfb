/*
 * Plain data holder for one player's session info: identity, team, avatar as both URL and loaded
 * Sprite, handle ID, rank, ring count, oil readings, total time and per-lap times as strings, plus
 * an isChange flag field.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlayerInfoDataModel
{
    public bool isChange;
    public string bs_id { get; set; }
    public string playerID { get; set; }
    public string playerName { get; set; }
    public string playerTeam { get; set; }
    public string playerHeadIconUrl { get; set; }
    public Sprite playerHeadIconSprite { get; set; }
    public int playerHandleID { get; set; }
    public int playerRank { get; set; }
    public int playerRingNum { get; set; }
    public string playerCurrentOil { get; set; }
    public string playerEnterOilNumber { get; set; }
    public string playerTotalTime { get; set; }
    public List<string> playerEachCirclelTime { get; set; }
}
