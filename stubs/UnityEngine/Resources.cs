// Stand-in for Unity's Resources: what the host registered for a path, else a blank placeholder named after the path.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Resources
    {
        internal static Dictionary<string, Object> registered = new Dictionary<string, Object>();
        static readonly Dictionary<(string, Type), Object> placeholders = new Dictionary<(string, Type), Object>();

        // Host.RegisterResource calls this.
        internal static void Register(string path, Object o)
        {
            registered[path] = o;
        }

        // Host.Reset calls this.
        internal static void Clear()
        {
            registered.Clear();
            placeholders.Clear();
        }

        public static Object Load(string path) => registered.TryGetValue(path, out Object o) ? o : Load(path, typeof(GameObject));

        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));

        public static Object Load(string path, Type systemTypeInstance)
        {
            if (registered.TryGetValue(path, out Object o) && systemTypeInstance.IsInstanceOfType(o)) return o;
            if (placeholders.TryGetValue((path, systemTypeInstance), out o)) return o;
            // Unlike Unity, which returns null for a path with no asset, this stub makes a blank
            // placeholder for GameObject, AudioClip, Sprite or Texture2D, kept per path and type
            // so repeated loads give the same object.
            string name = path.Substring(path.LastIndexOf('/') + 1);
            if (systemTypeInstance == typeof(GameObject)) o = NewPrefab();
            else if (systemTypeInstance == typeof(AudioClip)) o = AudioClip.Create(name, 44100, 1, 44100, false);
            else if (systemTypeInstance == typeof(Sprite)) o = Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), Vector2.zero);
            else if (systemTypeInstance == typeof(Texture2D)) o = new Texture2D(1, 1);
            else return null;
            o.name = name;
            placeholders[(path, systemTypeInstance)] = o;
            return o;
        }

        // Like a loaded prefab: an asset, not an object of the scene.
        static GameObject NewPrefab()
        {
            GameObject go = new GameObject();
            Lifecycle.MakeAsset(go);
            return go;
        }
    }
}
