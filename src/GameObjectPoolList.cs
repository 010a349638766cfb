using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 物体池管理器
/// </summary>
public class GameObjectPoolList : ScriptableObject
{
    /// <summary>
    /// 池活队列
    /// </summary>
    public List<GameObjectPool> poolList;
}
