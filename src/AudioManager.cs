/*
 * Sounds of the game: Init loads each clip the views play from Resources "Audio/<name>",
 * Play plays the named clip once.
 */
using System.Collections.Generic;
using UnityEngine;

public class AudioManager
{
    private string[] clipNames = new string[] { "ButtonClick", "PanelOpen", "PanelClose", "OpenPigMoney", "MergeFort", "Shoot", "Boom",
        "PlayerInit", "Show", "Ding", "CountDown", "GameFinish", "CarInPit1", "CarInPit2", "CarInPit3", "CarInPit4", "CarInPit5", "CarInPit6" };

    private Dictionary<string, AudioClip> clips = new Dictionary<string, AudioClip>();

    /// <summary>
    /// 加载音效
    /// </summary>
    public void Init()
    {
        for (int i = 0; i < clipNames.Length; i++)
        {
            clips[clipNames[i]] = Resources.Load<AudioClip>("Audio/" + clipNames[i]);
        }
    }

    /// <summary>
    /// 播放一次音效
    /// </summary>
    public void Play(string name)
    {
        AudioClip clip;
        if (clips.TryGetValue(name, out clip))
        {
            AudioSource.PlayClipAtPoint(clip, Vector3.zero);
        }
    }
}
