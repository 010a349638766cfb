/*
 * Pool of instances of one prefab: GetInst reuses the first inactive instance, otherwise creates a
 * new one, destroying the oldest first once maxAmount is reached.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 物体池晒制化保存的类
/// </summary>
[System.Serializable]
public class GameObjectPool
{
    [SerializeField] public string name;

    //该池的预制物体
    [SerializeField] private GameObject prefab;

    //该池需要保存的最大数量
    [SerializeField] private int maxAmount;

    //池列表 不需要序列化
    [NonSerialized] private List<GameObject> goList = new List<GameObject>();

    //获取物体
    public GameObject GetInst()
    {
        //启用位置上可用的物体
        foreach (GameObject obj in goList)
        {
            // Callers return an instance to the pool by deactivating it; nothing here deactivates
            // it.
            if (obj.activeInHierarchy == false)
            {
                obj.SetActive(true);
                return obj;
            }
        }

        //池中不存在可用物体
        if (goList.Count >= maxAmount)
        {
            //链表中取出第一个节点的GameObject物体
            UnityEngine.Object.Destroy(goList[0]);
            // The oldest entry is destroyed whether or not it is still active.
            goList.RemoveAt(0);
        }

        //创建新物体|添加到池链表尾部
        GameObject newObj = UnityEngine.Object.Instantiate(prefab);
        goList.Add(newObj);
        return newObj;
    }
}
