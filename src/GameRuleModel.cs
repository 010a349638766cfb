/*
 * Plain holder of the current game's ID, name and rule type, unit and mode.
 */
using UnityEngine;

public class GameRuleModel  {

    public string currentGameID { get; set; }
    public string currentGameName { get; set; }
    public string currentRuleType { get; set; }
    public string currentRuleUnit { get; set; }
    public string currentRuleMode { get; set; }
}
