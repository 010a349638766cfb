/*
 * Background music of the race screen: one instance, CloseBGM stops the AudioSource on its own GameObject.
 */
using UnityEngine;

public class SC_BGMController : MonoBehaviour
{
    public static SC_BGMController _instance;

    private AudioSource bgmSource;

    private void Awake()
    {
        _instance = this;
        bgmSource = GetComponent<AudioSource>();
    }

    public void CloseBGM()
    {
        bgmSource.Stop();
    }
}
