// Stand-in for the Baidu AIP cloud text-to-speech client: nothing is sent anywhere; a blank clip named after the text comes back.
using System;
using System.Collections;
using UnityEngine;

namespace Wit.BaiduAip.Speech
{
    public class TtsResponse
    {
        public bool Success;
        public string err_msg;
        public AudioClip clip;
    }

    public class Tts
    {
        public enum Pronouncer
        {
            Female
        }

        private const int Frequency = 16000;

        // The keys would identify the app to the cloud service; nothing is sent here.
        public Tts(string apiKey, string secretKey)
        {
        }

        // The cloud service would hand out a token here; the stand-in needs none.
        public IEnumerator GetAccessToken()
        {
            yield break;
        }

        // Answers at once: 0.2 s of silence a character, at least 0.5 s; empty text fails.
        public IEnumerator Synthesis(string text, Action<TtsResponse> callback, int speed, int pitch, int volume, Pronouncer per)
        {
            TtsResponse response = new TtsResponse();
            if (string.IsNullOrEmpty(text))
            {
                response.err_msg = "text is empty";
            }
            else
            {
                float seconds = Math.Max(0.5f, 0.2f * text.Length);
                response.clip = AudioClip.Create(text, (int)(seconds * Frequency), 1, Frequency, false);
                response.Success = true;
            }
            callback(response);
            yield break;
        }
    }
}
