/*
 * Gives each component type T one lazily found instance: the cached one, else the first found in
 * the scene, else a new GameObject named after T with T added.
 */
using UnityEngine;

public class SingletonMonoBehavior<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T _Instance;

    public static T Instance
    {
        get
        {
            if (_Instance == null)
            {
                _Instance = FindObjectOfType<T>();
                if (_Instance == null)
                {
                    _Instance = new GameObject(typeof(T).Name).AddComponent<T>();
                }
            }

            return _Instance;
        }
    }

}
