// Stand-in for the Unity engine (UnityEngine): the engine's serialization rules, used by Instantiate
// (a clone gets the serialized field values; references inside the cloned hierarchy point at the
// clones), by scene loading (serialized plain classes, arrays, lists and strings are never null) and
// by JsonUtility (public and [SerializeField] fields, no properties, enums as numbers, engine
// objects not written).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public static class Serialization
    {
        static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();
        /// <summary>
        /// In this stub, nested plain classes stop being filled and copied past this depth, while
        /// Unity's serializer allows ten levels.
        /// </summary>
        const int MaxDepth = 7;

        public static bool IsSerializableType(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string)) return true;
            if (typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return t.GetArrayRank() == 1 && IsElement(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsElement(t.GetGenericArguments()[0]);
            if (typeof(Delegate).IsAssignableFrom(t) || t.IsInterface || t.IsAbstract || t.IsPointer) return false;
            if (t == typeof(object) || (t.Namespace ?? "").StartsWith("System")) return false;
            return t.IsSerializable;
        }

        static bool IsElement(Type e) =>
            !e.IsArray && !(e.IsGenericType && e.GetGenericTypeDefinition() == typeof(List<>)) && IsSerializableType(e);

        /// <summary>The fields the engine serializes on a type: public or [SerializeField], not static, readonly or [NonSerialized].</summary>
        public static FieldInfo[] Fields(Type t)
        {
            if (fieldCache.TryGetValue(t, out var cached)) return cached;
            var list = new List<FieldInfo>();
            for (var x = t; x != null && x != typeof(object); x = x.BaseType)
            {
                foreach (var f in x.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    if (f.IsInitOnly || f.IsNotSerialized || f.IsLiteral) continue;
                    if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                    if (!IsSerializableType(f.FieldType)) continue;
                    list.Add(f);
                }
            }
            return fieldCache[t] = list.ToArray();
        }

        /// <summary>A new instance as the engine makes one: by the parameterless constructor, or, where a class has
        /// none, uninitialized with the nearest base class's parameterless constructor run on it.</summary>
        public static object New(Type t)
        {
            if (t.IsValueType) return Activator.CreateInstance(t);
            var ctor = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            if (ctor != null) return ctor.Invoke(null);
            var obj = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
            for (var b = t.BaseType; b != null; b = b.BaseType)
            {
                var bc = b.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
                if (bc != null) { bc.Invoke(obj, null); break; }
            }
            return obj;
        }

        // ---------------------------------------------------------------- null filling

        /// <summary>Gives every serialized plain-class, array, list and string field a value, as the engine's loader does.</summary>
        public static void FillNulls(object obj) { if (obj != null) Fill(obj, 0); }

        static void Fill(object obj, int depth)
        {
            if (depth > MaxDepth) return;
            foreach (var f in Fields(obj.GetType()))
            {
                var t = f.FieldType;
                if (typeof(Object).IsAssignableFrom(t) || t.IsPrimitive || t.IsEnum) continue;
                var v = f.GetValue(obj);
                if (v == null)
                {
                    if (depth >= MaxDepth && !t.IsArray && t != typeof(string)) continue;
                    v = NewEmpty(t);
                    if (v == null) continue;
                    f.SetValue(obj, v);
                }
                if (t.IsArray || v is IList) { foreach (var e in (IList)v) if (e != null && !(e is Object) && !e.GetType().IsPrimitive && !(e is string) && !e.GetType().IsEnum) Fill(e, depth + 1); }
                else if (t != typeof(string) && !t.IsValueType) Fill(v, depth + 1);
            }
        }

        static object NewEmpty(Type t)
        {
            if (t == typeof(string)) return "";
            if (t.IsArray) return Array.CreateInstance(t.GetElementType(), 0);
            if (t.IsValueType) return null;
            return New(t);
        }

        // ---------------------------------------------------------------- Instantiate

        internal static Object Instantiate(Object original, Transform parent, Vector3? position, Quaternion? rotation)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            if (original is ScriptableObject so)
            {
                var copy = (ScriptableObject)New(so.GetType());
                CopyFields(so, copy, new Dictionary<Object, Object>(), 0);
                copy.name = so.name + "(Clone)";
                return copy;
            }
            var srcGo = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<Object, Object>();
            bool asset = Engine.assetMode;
            var clone = CloneTree(srcGo, map);
            clone.name = srcGo.name + "(Clone)";
            foreach (var kv in map)
                if (kv.Key is Component c && !(c is Transform)) CopyFields(c, kv.Value, map, 0);
                else if (kv.Key is Transform t) CopyTransform(t, (Transform)kv.Value);
            foreach (var kv in map) if (kv.Value is Component c2) FillNulls(c2);
            if (parent != null) clone.transform.SetParentRaw(parent);
            if (position.HasValue) clone.transform.position = position.Value;
            if (rotation.HasValue) clone.transform.rotation = rotation.Value;
            if (!asset && clone.activeInHierarchy) Engine.Activate(clone);
            return map[original];
        }

        static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
        {
            var g = new GameObject(src.name, false) { tag = src.tag, layer = src.layer };
            g.activeFlag = src.activeFlag;
            map[src] = g;
            map[src.transform] = g.transform;
            foreach (var c in src.components)
            {
                if (c is Transform || c.destroyed) continue;
                var copy = (Component)New(c.GetType());
                map[c] = copy;
                g.Attach(copy);
            }
            foreach (var child in src.transform.children)
            {
                var cg = CloneTree(child.gameObject, map);
                cg.transform.SetParentRaw(g.transform);
            }
            return g;
        }

        static void CopyTransform(Transform from, Transform to)
        {
            to.localPosition = from.localPosition;
            to.localRotation = from.localRotation;
            to.localScale = from.localScale;
        }

        static void CopyFields(object from, object to, Dictionary<Object, Object> map, int depth)
        {
            foreach (var f in Fields(from.GetType()))
            {
                if (f.DeclaringType == typeof(Object)) continue;
                f.SetValue(to, CopyValue(f.FieldType, f.GetValue(from), map, depth));
            }
        }

        static object CopyValue(Type t, object v, Dictionary<Object, Object> map, int depth)
        {
            if (v == null) return null;
            if (v is Object o) return map.TryGetValue(o, out var mapped) ? mapped : o;
            var vt = v.GetType();
            if (vt.IsPrimitive || vt.IsEnum || v is string) return v;
            if (vt.IsArray)
            {
                var src = (Array)v;
                var dst = Array.CreateInstance(vt.GetElementType(), src.Length);
                for (int i = 0; i < src.Length; i++) dst.SetValue(CopyValue(vt.GetElementType(), src.GetValue(i), map, depth + 1), i);
                return dst;
            }
            if (v is IList list && vt.IsGenericType)
            {
                var dst = (IList)Activator.CreateInstance(vt);
                var et = vt.GetGenericArguments()[0];
                foreach (var e in list) dst.Add(CopyValue(et, e, map, depth + 1));
                return dst;
            }
            if (depth > MaxDepth) return null;
            var copy = New(vt);
            if (vt.IsValueType)
            {
                object boxed = copy;
                foreach (var f in Fields(vt)) f.SetValue(boxed, CopyValue(f.FieldType, f.GetValue(v), map, depth + 1));
                return boxed;
            }
            CopyFields(v, copy, map, depth + 1);
            return copy;
        }

        // ---------------------------------------------------------------- JSON

        public static readonly JsonSerializerSettings JsonSettings = new JsonSerializerSettings
        {
            ContractResolver = new EngineContractResolver(),
            ObjectCreationHandling = ObjectCreationHandling.Replace,
            NullValueHandling = NullValueHandling.Include,
        };

        sealed class EngineContractResolver : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type objectType)
            {
                var r = new List<MemberInfo>();
                foreach (var f in Fields(objectType)) if (!typeof(Object).IsAssignableFrom(f.FieldType) && !IsObjectList(f.FieldType)) r.Add(f);
                return r;
            }

            static bool IsObjectList(Type t) =>
                (t.IsArray && typeof(Object).IsAssignableFrom(t.GetElementType())) ||
                (t.IsGenericType && typeof(Object).IsAssignableFrom(t.GetGenericArguments()[0]));

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                var p = base.CreateProperty(member, memberSerialization);
                p.Readable = true; p.Writable = true;
                return p;
            }

            protected override JsonObjectContract CreateObjectContract(Type objectType)
            {
                var c = base.CreateObjectContract(objectType);
                if (!objectType.IsValueType) c.DefaultCreator = () => New(objectType);
                return c;
            }
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : System.Attribute { }
}
