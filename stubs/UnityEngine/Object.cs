// Stand-in for Unity's UnityEngine.Object: names, Instantiate (deep copy of a GameObject tree), Destroy at the end of the frame, and Unity's null (a destroyed object == null).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Object
    {
        string m_Name = "";
        internal bool m_Destroyed;

        public virtual string name
        {
            get => m_Name;
            set => m_Name = value;
        }

        internal static bool IsNull(Object o) => o is null || o.m_Destroyed;

        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        public static implicit operator bool(Object o) => !IsNull(o);

        public override bool Equals(object other) => other is Object o ? this == o : other is null && IsNull(this);

        public override int GetHashCode() => RuntimeHelpers.GetHashCode(this);

        /// <summary>
        /// This is an identity hash code, which the runtime does not promise to be unique; Unity
        /// gives each live object its own ID.
        /// </summary>
        public int GetInstanceID() => RuntimeHelpers.GetHashCode(this);

        public override string ToString() => name + " (" + GetType().FullName + ")";

        public static Object Instantiate(Object original) => Cloner.Clone(original, null, true);

        public static T Instantiate<T>(T original) where T : Object => (T)Cloner.Clone(original, null, true);

        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Cloner.Clone(original, parent, false);

        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object =>
            (T)Cloner.Clone(original, parent, worldPositionStays);

        public static void Destroy(Object obj) => Destroy(obj, 0f);

        // Takes effect at the end of the frame in which `t` (scaled) seconds have passed.
        public static void Destroy(Object obj, float t)
        {
            if (IsNull(obj)) return;
            Scheduler.DestroyLater(obj, Time.time + Math.Max(0f, t));
        }

        public static void DestroyImmediate(Object obj) => Lifecycle.DestroyNow(obj);

        // There is one scene that is never unloaded, so nothing to do.
        public static void DontDestroyOnLoad(Object target)
        {
        }

        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));

        public static Object FindObjectOfType(Type type)
        {
            foreach (Object o in Lifecycle.FindAll(type)) return o;
            return null;
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            var list = new List<T>();
            foreach (Object o in Lifecycle.FindAll(typeof(T))) list.Add((T)o);
            return list.ToArray();
        }
    }

    // Deep copy for Instantiate: GameObjects, their Transforms and components; references inside the copied tree are remapped.
    static class Cloner
    {
        internal static Object Clone(Object original, Transform parent, bool worldPositionStays)
        {
            if (IsNullArg(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject srcGo = original as GameObject ?? (original as Component)?.gameObject;
            if (srcGo is null)
            {
                // A shallow memberwise copy, so lists, arrays and nested objects are shared with
                // the original; Unity's Instantiate of such an asset copies its serialized data
                // instead.
                Object copy = (Object)CloneMemberwise(original);
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var pairs = new List<(Component, Component)>();
            GameObject root = CopyTree(srcGo, map, pairs);
            root.name = srcGo.name + "(Clone)";
            foreach ((Component from, Component to) in pairs) CopyFields(from, to, map);
            Lifecycle.AddToScene(root);
            if (!(parent is null)) root.transform.SetParent(parent, worldPositionStays);
            Lifecycle.ActivateTree(root);
            return (Object)map[original];
        }

        static bool IsNullArg(Object o) => Object.IsNull(o);

        static object CloneMemberwise(object o) =>
            typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(o, null);

        static GameObject CopyTree(GameObject src, Dictionary<object, object> map, List<(Component, Component)> pairs)
        {
            Transform st = src.transform;
            var t = (Transform)Activator.CreateInstance(st.GetType(), true);
            t.CopyLayout(st);
            GameObject g = new GameObject(src.name, t);
            g.CopySettings(src);
            map[src] = g;
            map[st] = t;
            foreach (Component c in src.m_Components)
            {
                if (c is Transform) continue;
                var nc = (Component)Activator.CreateInstance(c.GetType(), true);
                g.Attach(nc);
                map[c] = nc;
                pairs.Add((c, nc));
            }
            foreach (Transform child in st.m_Children)
            {
                GameObject cg = CopyTree(child.gameObject, map, pairs);
                cg.transform.m_Parent = t;
                t.m_Children.Add(cg.transform);
            }
            return g;
        }

        // Every instance field of the component's own classes (public or private, inherited too, not [NonSerialized]).
        static void CopyFields(object from, object to, Dictionary<object, object> map)
        {
            for (Type type = from.GetType(); type != null && type != typeof(object); type = type.BaseType)
            {
                if (type == typeof(MonoBehaviour) || type == typeof(Component) || type == typeof(Object)) continue;
                foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // Private fields are copied here even without SerializeField, and so are
                    // property backing fields; Unity copies only public or SerializeField fields
                    // and leaves the rest at the new instance's constructor values.
                    if (f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
                    if (type == typeof(Behaviour) && f.Name != nameof(Behaviour.m_Enabled)) continue;
                    object v = Map(f.GetValue(from), map);
                    if (!ReferenceEquals(v, Keep)) f.SetValue(to, v);
                }
            }
        }

        // Map's answer for data Unity does not serialize (a Dictionary, a socket, an injected service): the copy keeps its own constructor's value.
        static readonly object Keep = new object();

        static object Element(object v, Dictionary<object, object> map)
        {
            object m = Map(v, map);
            return ReferenceEquals(m, Keep) ? null : m;
        }

        static object Map(object v, Dictionary<object, object> map)
        {
            if (v is null || v is string || v.GetType().IsValueType) return v;
            if (map.TryGetValue(v, out object done)) return done;
            if (v is Object) return v;
            // Plain delegates are copied and rebound here; Unity does not serialize delegate
            // fields, so in Unity the clone keeps its own initial value.
            if (v is Delegate d) return MapDelegate(d, map);
            Type type = v.GetType();
            if (v is Array a)
            {
                Array copy = Array.CreateInstance(type.GetElementType(), a.Length);
                map[v] = copy;
                for (int i = 0; i < a.Length; i++) copy.SetValue(Element(a.GetValue(i), map), i);
                return copy;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(type);
                map[v] = list;
                foreach (object item in (IList)v) list.Add(Element(item, map));
                return list;
            }
            bool ownData = typeof(Events.UnityEvent).IsAssignableFrom(type)
                || (type.IsDefined(typeof(SerializableAttribute), false) && !(type.Namespace ?? "").StartsWith("System"));
            if (!ownData) return Keep;
            object obj = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(type, true)
                : RuntimeHelpers.GetUninitializedObject(type);
            map[v] = obj;
            CopyFields(v, obj, map);
            return obj;
        }

        // A listener bound to a component of the copied tree is bound to its copy.
        static Delegate MapDelegate(Delegate d, Dictionary<object, object> map)
        {
            Delegate result = null;
            foreach (Delegate single in d.GetInvocationList())
            {
                Delegate one = single;
                if (single.Target != null && map.TryGetValue(single.Target, out object target))
                    one = Delegate.CreateDelegate(single.GetType(), target, single.Method);
                result = Delegate.Combine(result, one);
            }
            return result;
        }
    }
}
