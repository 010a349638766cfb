/*
 * One instance; Restart replays from the start the tweens that target its own GameObject's transform.
 */
using DG.Tweening;
using UnityEngine;

public class Aries_TweenTools : MonoBehaviour
{
    public static Aries_TweenTools _instance;

    private void Awake()
    {
        _instance = this;
    }

    public void Restart()
    {
        transform.DORestart();
    }
}
