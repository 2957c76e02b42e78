// Stands in for UnityEngine.Object: the name, the engine's null for destroyed objects, Instantiate
// (clones a hierarchy the way the engine's serializer copies it), Destroy, DontDestroyOnLoad and
// FindObjectOfType. Also the serializer's rules (which fields are copied, the defaults it fills in).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

#pragma warning disable SYSLIB0050 // the engine's serializer reads [Serializable] and [NonSerialized]

namespace UnityEngine
{
    public class Object
    {
        static int s_NextId;
        internal readonly int m_Id = ++s_NextId;
        internal bool m_Destroyed;
        string m_Name = "";

        public virtual string name { get { return m_Name; } set { m_Name = value; } }

        static bool IsNull(Object o) => ReferenceEquals(o, null) || o.m_Destroyed;

        public static bool operator ==(Object x, Object y) => IsNull(x) || IsNull(y) ? IsNull(x) && IsNull(y) : ReferenceEquals(x, y);

        public static bool operator !=(Object x, Object y) => !(x == y);

        public static implicit operator bool(Object o) => !IsNull(o);

        public override bool Equals(object other) => other is Object o ? ReferenceEquals(this, o) : other == null && IsNull(this);

        public override int GetHashCode() => RuntimeHelpers.GetHashCode(this);

        public override string ToString() => IsNull(this) ? "null" : name + " (" + GetType().FullName + ")";

        /// <summary>At the original's world pose, without a parent.</summary>
        public static T Instantiate<T>(T original) where T : Object
        {
            Transform t = (original as GameObject)?.transform ?? (original as Component)?.transform;
            return (T)Clone(original, t != null ? t.position : Vector3.zero, t != null ? t.rotation : Quaternion.identity);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Clone(original, position, rotation);

        /// <summary>At the end of this frame, or once t scaled seconds have passed.</summary>
        public static void Destroy(Object obj, float t = 0f)
        {
            if (obj is Transform)
            {
                Debug.LogError("Can't destroy Transform component of '" + obj.name + "'. If you want to destroy the game object, please call 'Destroy' on the game object instead. Destroying the transform component is not allowed.");
                return;
            }
            if (obj)
                EngineHost.QueueDestroy(obj, t);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (!go)
                return;
            if (go.transform.parent != null)
            {
                Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects.");
                return;
            }
            go.m_DontDestroy = true;
        }

        public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();

        /// <summary>Components on active objects, in creation order.</summary>
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            // Only components are searched, so when T is GameObject this stub returns an empty
            // array, unlike Unity, which returns the active GameObjects.
            var found = new List<T>();
            foreach (Component c in EngineHost.Components())
                if (c is T t && c.gameObject.activeInHierarchy)
                    found.Add(t);
            return found.ToArray();
        }

        static Object Clone(Object original, Vector3 position, Quaternion rotation)
        {
            if (IsNull(original))
                throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null)
            {
                // An asset (material, clip...): a plain copy.
                var copy = (Object)original.MemberwiseClone();
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<Object, Object>();
            var pairs = new List<Component>();
            GameObject root = CloneObject(source, map, pairs);
            root.name = source.name + "(Clone)";
            foreach (Component c in pairs)
            {
                var dst = (Component)map[c];
                Serializer.CopyFields(c, dst, map);
                Serializer.ApplyDefaults(dst);
                if (c is Behaviour b)
                    ((Behaviour)dst).m_Enabled = b.m_Enabled;
            }
            root.transform.localPosition = position;
            root.transform.localRotation = rotation;
            EngineHost.Activated(root);
            return map[original];
        }

        static GameObject CloneObject(GameObject src, Dictionary<Object, Object> map, List<Component> pairs)
        {
            var go = new GameObject(src.name);
            go.m_Active = src.m_Active;
            go.tag = src.tag;
            go.layer = src.layer;
            Transform st = src.transform, t = go.transform;
            t.localPosition = st.localPosition;
            t.localRotation = st.localRotation;
            t.localScale = st.localScale;
            map[src] = go;
            map[st] = t;
            foreach (Component c in src.m_Components)
            {
                if (c is Transform)
                    continue;
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                go.Attach(copy);
                map[c] = copy;
                pairs.Add(c);
            }
            foreach (Transform child in st.m_Children)
                CloneObject(child.gameObject, map, pairs).transform.SetParent(t, false);
            return go;
        }
    }

    /// <summary>
    /// The engine serializer's rules: a script's public and [SerializeField] fields of serializable
    /// types are kept (not readonly, not [NonSerialized]); the engine's own components keep all
    /// their fields of serializable types.
    /// </summary>
    internal static class Serializer
    {
        static readonly Dictionary<Type, FieldInfo[]> s_Fields = new Dictionary<Type, FieldInfo[]>();
        const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        static bool IsEngine(Type t) => t.Assembly == typeof(Object).Assembly && t.Namespace != null && t.Namespace.StartsWith("UnityEngine");

        static bool IsList(Type t) => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);

        static bool IsSerializableClass(Type t) => t.IsClass && !t.IsAbstract && (t.Attributes & TypeAttributes.Serializable) != 0
            && !typeof(Delegate).IsAssignableFrom(t) && !typeof(Object).IsAssignableFrom(t) && !typeof(IEnumerable).IsAssignableFrom(t);

        static bool CanSerialize(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t))
                return true;
            // An array whose element is itself an array passes this check, so jagged arrays such
            // as int[][] are copied in this stub; Unity's serializer drops fields of nested arrays
            // or lists.
            if (t.IsArray)
                return t.GetArrayRank() == 1 && CanSerialize(t.GetElementType());
            // In the same way, a List of lists or of arrays is kept here, while Unity's serializer
            // skips such nested collections.
            if (IsList(t))
                return CanSerialize(t.GetGenericArguments()[0]);
            if (t.IsValueType)
                return IsEngine(t) || (t.Attributes & TypeAttributes.Serializable) != 0;
            return IsSerializableClass(t);
        }

        internal static FieldInfo[] Fields(Type type)
        {
            if (s_Fields.TryGetValue(type, out FieldInfo[] fields))
                return fields;
            var list = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(object) && t != typeof(Object) && t != typeof(Component)
                && t != typeof(Behaviour) && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                bool engine = IsEngine(t);
                foreach (FieldInfo f in t.GetFields(Declared))
                {
                    if (!CanSerialize(f.FieldType) || f.IsNotSerialized)
                        continue;
                    if (engine || (!f.IsInitOnly && (f.IsPublic || f.IsDefined(typeof(SerializeField), true))))
                        list.Add(f);
                }
            }
            return s_Fields[type] = list.ToArray();
        }

        internal static void CopyFields(object src, object dst, Dictionary<Object, Object> map)
        {
            foreach (FieldInfo f in Fields(src.GetType()))
                f.SetValue(dst, CopyValue(f.GetValue(src), map));
        }

        static object CopyValue(object v, Dictionary<Object, Object> map)
        {
            if (v == null || v is string)
                return v;
            if (v is Object o)
                return map.TryGetValue(o, out Object mapped) ? mapped : o;
            Type t = v.GetType();
            if (t.IsValueType)
                return v;
            if (v is Array a)
            {
                Array r = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++)
                    r.SetValue(CopyValue(a.GetValue(i), map), i);
                return r;
            }
            if (v is IList list)
            {
                var r = (IList)Activator.CreateInstance(t);
                foreach (object e in list)
                    r.Add(CopyValue(e, map));
                return r;
            }
            object n = New(t);
            CopyFields(v, n, map);
            return n;
        }

        static object New(Type t) => t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
            ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);

        /// <summary>Null arrays and lists become empty, null strings "", null serializable classes new.</summary>
        internal static void ApplyDefaults(object obj, int depth = 0)
        {
            if (depth > 7)
                return;
            foreach (FieldInfo f in Fields(obj.GetType()))
            {
                Type t = f.FieldType;
                object v = f.GetValue(obj);
                if (v == null)
                {
                    if (t == typeof(string))
                        v = "";
                    else if (t.IsArray)
                        v = Array.CreateInstance(t.GetElementType(), 0);
                    else if (IsList(t))
                        v = Activator.CreateInstance(t);
                    else if (IsSerializableClass(t))
                        v = New(t);
                    else
                        continue;
                    f.SetValue(obj, v);
                }
                if (IsSerializableClass(t))
                    ApplyDefaults(v, depth + 1);
            }
        }
    }
}
