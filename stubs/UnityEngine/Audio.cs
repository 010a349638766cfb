// Stand-in for Unity's AudioSource: no sound; a clip "plays" until its length of time has passed.
namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        /// <summary>
        /// Only stored here, so volume changes nothing.
        /// </summary>
        public float volume = 1f;
        public bool loop;
        public bool playOnAwake = true;

        bool playing;
        float startTime;

        public bool isPlaying => playing && (loop || Time.unscaledTime - startTime < clip.length);

        public void Play()
        {
            if (clip == null) return;
            playing = true;
            startTime = Time.unscaledTime;
        }

        public void Stop()
        {
            playing = false;
        }

        void Awake()
        {
            if (playOnAwake) Play();
        }

        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume)
        {
            GameObject go = new GameObject("One shot audio");
            go.transform.position = position;
            AudioSource source = go.AddComponent<AudioSource>();
            source.clip = clip;
            source.volume = volume;
            source.Play();
            Object.Destroy(go, clip.length);
        }

        public static void PlayClipAtPoint(AudioClip clip, Vector3 position) => PlayClipAtPoint(clip, position, 1f);
    }
}
