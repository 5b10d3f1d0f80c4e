// Stand-in for Unity's serializer (not Unity itself): which fields a component serializes, their
// initial values, the copy that Instantiate makes, and JsonUtility handed to System.Text.Json.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    internal static class Serialization
    {
        static readonly Assembly engine = typeof(Object).Assembly;

        static IEnumerable<FieldInfo> Fields(Type type, Type stop)
        {
            for (Type t = type; t != null && t != stop && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    yield return f;
        }

        static bool Serialized(FieldInfo f)
        {
            if (f.IsInitOnly || f.IsNotSerialized || typeof(Delegate).IsAssignableFrom(f.FieldType) || f.FieldType.IsInterface)
                return false;
            if (f.DeclaringType.Assembly == engine)
                return true;
            return f.IsPublic || f.IsDefined(typeof(SerializeField), false);
        }

        static bool PlainSerializable(Type t)
        {
            return t.IsClass && !typeof(Object).IsAssignableFrom(t) && t.IsDefined(typeof(SerializableAttribute), false)
                && t.Assembly != engine && t.Assembly != typeof(object).Assembly;
        }

        /// <summary>As Unity's serializer leaves a new component: arrays empty, lists new, serializable classes new, strings empty.</summary>
        internal static void InitFields(object o, int depth = 0)
        {
            if (depth > 7)
                return;
            foreach (FieldInfo f in Fields(o.GetType(), typeof(Component)))
            {
                if (!Serialized(f) || f.DeclaringType.Assembly == engine || f.GetValue(o) != null)
                    continue;
                Type t = f.FieldType;
                if (t == typeof(string))
                    f.SetValue(o, "");
                else if (t.IsArray)
                    f.SetValue(o, Array.CreateInstance(t.GetElementType(), 0));
                else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
                    f.SetValue(o, Activator.CreateInstance(t));
                else if (PlainSerializable(t))
                {
                    object v = Activator.CreateInstance(t, true);
                    InitFields(v, depth + 1);
                    f.SetValue(o, v);
                }
            }
        }

        internal static void CopyFields(object src, object dst, Dictionary<Object, Object> map)
        {
            foreach (FieldInfo f in Fields(src.GetType(), typeof(Component)))
                if (Serialized(f))
                    f.SetValue(dst, Clone(f.GetValue(src), map));
        }

        static object Clone(object v, Dictionary<Object, Object> map)
        {
            if (v == null)
                return null;
            if (v is Object o)
                return map.TryGetValue(o, out Object c) ? c : o;
            Type t = v.GetType();
            if (t.IsValueType || v is string)
                return v;
            if (v is Array a)
            {
                Array n = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++)
                    n.SetValue(Clone(a.GetValue(i), map), i);
                return n;
            }
            if (v is IList list && t.IsGenericType)
            {
                var n = (IList)Activator.CreateInstance(t);
                foreach (object e in list)
                    n.Add(Clone(e, map));
                return n;
            }
            // Here an event is copied as a new, empty event, so all its listeners are dropped,
            // while Unity's Instantiate carries over listeners set in the Inspector, though not
            // those added by AddListener.
            if (v is UnityEngine.Events.UnityEventBase)
                return Activator.CreateInstance(t, true);
            if (PlainSerializable(t))
            {
                object n = Activator.CreateInstance(t, true);
                CopyFields(v, n, map);
                return n;
            }
            return v;
        }
    }

    public static class JsonUtility
    {
        /// <summary>
        /// Unlike Unity's JsonUtility, which writes public and [SerializeField] fields but no
        /// properties, System.Text.Json with these options also writes public properties and skips
        /// private [SerializeField] fields.
        /// </summary>
        static readonly JsonSerializerOptions options = new JsonSerializerOptions
        {
            IncludeFields = true,
            Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping
        };

        public static T FromJson<T>(string json)
        {
            return JsonSerializer.Deserialize<T>(json, options);
        }

        public static string ToJson(object obj)
        {
            return JsonSerializer.Serialize(obj, obj.GetType(), options);
        }
    }
}
