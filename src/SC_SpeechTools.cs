/*
 * Text-to-speech player that queues strings, sends them one at a time to the Baidu speech service
 * through Tts, and plays each returned clip on its own AudioSource.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Wit.BaiduAip.Speech;

public class SC_SpeechTools : MonoBehaviour
{

    public static SC_SpeechTools _instance;
    public string APIKey = "";
    public string SecretKey = "";

    //播放音频的队列
    public Queue SpeechQueue = new Queue();

    Tts _tts;
    AudioSource _audioSource;

    private bool _startPlaying;

    //合成中，结果返回前不再取下一条
    private bool _synthesizing;


    void Awake()
    {
        if (_instance == null)
        {
            _instance = this;
        }
        else
        {
            if (_instance != this)
            {
                Destroy(gameObject);
            }
        }
    }


    void Start()
    {
        _tts = new Tts(APIKey, SecretKey);

        // The access token is fetched in a coroutine, so Start returns before the token arrives.
        StartCoroutine(_tts.GetAccessToken());

        _audioSource = gameObject.AddComponent<AudioSource>();
    }

    public void OnSynthesisPlay(string speechText)
    {
        SpeechQueue.Enqueue(speechText);
    }


    void playSpeech()
    {
        // A new item is taken only when no synthesis is pending and nothing is playing, which
        // keeps playback in strict queue order.
        if (!_synthesizing && !_startPlaying && !_audioSource.isPlaying && SpeechQueue.Count > 0)
        {
            string resSpeech = SpeechQueue.Dequeue().ToString();
            _synthesizing = true;
            StartCoroutine(_tts.Synthesis(resSpeech, (s) =>
            {
                _synthesizing = false;
                if (s.Success)
                {
                    _audioSource.clip = s.clip;
                    _audioSource.Play();
                    _startPlaying = true;
                }
                else
                {
                    // A failed item is dropped, and the next Update moves on to the following one.
                    Debug.LogWarning("s.err_msg:" + s.err_msg);
                }
            }, 5, 5, 5, Tts.Pronouncer.Female));
        }

    }

    void Update()
    {
        // Nothing new is fetched while a clip plays; in the frame it ends, the flag is cleared and
        // the next item is tried.
        if (_startPlaying)
        {
            if (!_audioSource.isPlaying)
            {
                _startPlaying = false;
                playSpeech();
            }
        }
        else
        {
            playSpeech();
        }
    }
}
