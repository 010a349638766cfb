/*
 * Switches panels: the current panel slides out, the new one slides in with a short tween and
 * becomes currentScene (set in the scene to the first panel).
 */
using DG.Tweening;
using UnityEngine;

public class Aries_ChangeScene : MonoBehaviour
{
    public static Aries_ChangeScene _instance;

    //当前显示的界面
    public GameObject currentScene;

    //滑动距离和时间
    public float moveWidth = 1080;
    public float moveTime = 0.3f;

    private void Awake()
    {
        _instance = this;
    }

    /// <summary>
    /// 新界面从右侧滑入，当前界面向左滑出
    /// </summary>
    public void ChangeScene(GameObject panel)
    {
        Slide(panel, moveWidth);
    }

    /// <summary>
    /// 返回：界面从左侧滑入，当前界面向右滑出
    /// </summary>
    public void ChangeSceneToHome(GameObject panel)
    {
        Slide(panel, -moveWidth);
    }

    void Slide(GameObject panel, float from)
    {
        if (panel == currentScene)
        {
            return;
        }
        GameObject oldScene = currentScene;
        currentScene = panel;
        panel.SetActive(true);
        panel.transform.localPosition = new Vector3(from, panel.transform.localPosition.y, 0);
        panel.transform.DOLocalMove(new Vector3(0, panel.transform.localPosition.y, 0), moveTime).SetEase(Ease.Linear).SetUpdate(UpdateType.Normal, true);
        if (oldScene != null)
        {
            oldScene.transform.DOLocalMove(new Vector3(-from, oldScene.transform.localPosition.y, 0), moveTime).SetEase(Ease.Linear).SetUpdate(UpdateType.Normal, true);
        }
    }
}
