// Stand-in for Unity's asset types (Sprite, Texture2D, AudioClip, ScriptableObject) and inspector attributes: data only, nothing drawn or played.
using System;

namespace UnityEngine
{
    public class Texture2D : Object
    {
        public int width { get; private set; }
        public int height { get; private set; }

        /// <summary>
        /// Only the size is kept here, while Unity's Texture2D also holds pixel data.
        /// </summary>
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        // A PNG's size from its IHDR header (bytes 16..23, big-endian); Unity's 8x8 "?" texture otherwise.
        internal static Texture2D FromPng(byte[] bytes)
        {
            bool png = bytes != null && bytes.Length >= 24 && bytes[0] == 0x89 && bytes[1] == (byte)'P'
                && bytes[2] == (byte)'N' && bytes[3] == (byte)'G';
            if (!png) return new Texture2D(8, 8);
            return new Texture2D(BigEndian(bytes, 16), BigEndian(bytes, 20));
        }

        static int BigEndian(byte[] b, int i) => (b[i] << 24) | (b[i + 1] << 16) | (b[i + 2] << 8) | b[i + 3];
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            // The pivot argument is dropped here, while Unity's Sprite keeps it.
            return new Sprite { texture = texture, rect = rect };
        }
    }

    public class AudioClip : Object
    {
        public float length { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, length = (float)lengthSamples / frequency };
        }
    }

    public class ScriptableObject : Object
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class HeaderAttribute : Attribute
    {
        public readonly string header;

        public HeaderAttribute(string header) { this.header = header; }
    }
}
