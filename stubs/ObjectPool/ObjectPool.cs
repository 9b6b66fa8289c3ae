// Stand-in for the ObjectPool pooling script (global namespace): a working replacement that really
// pools. Spawn hands out an inactive pooled instance of the prefab, reactivated, or a new clone;
// the parent, position and rotation are applied before the instance is activated, so OnEnable sees
// them. Recycle deactivates an instance and keeps it under the "ObjectPool" root object (a scene
// object: a scene load destroys it with its pooled instances, which are then forgotten); an object
// that no pool spawned is destroyed. The registry is cleared on Engine.Resetting.
using System.Collections.Generic;
using UnityEngine;

public class ObjectPool : MonoBehaviour
{
    /// <summary>Every instance a pool made (spawned or idle), with its prefab.</summary>
    static readonly Dictionary<GameObject, GameObject> prefabOf = new Dictionary<GameObject, GameObject>(ReferenceEqualityComparer.Instance);
    /// <summary>Idle instances per prefab, oldest first.</summary>
    static readonly Dictionary<GameObject, List<GameObject>> idle = new Dictionary<GameObject, List<GameObject>>(ReferenceEqualityComparer.Instance);
    static ObjectPool root;

    static ObjectPool()
    {
        Engine.Resetting += () => { prefabOf.Clear(); idle.Clear(); root = null; };
    }

    static Transform Root
    {
        get
        {
            if (root == null) root = new GameObject("ObjectPool").AddComponent<ObjectPool>();
            return root.transform;
        }
    }

    static bool IsIdle(GameObject obj, GameObject prefab) =>
        idle.TryGetValue(prefab, out var list) && list.Exists(x => ReferenceEquals(x, obj));

    /// <summary>Parent null: position and rotation are world values; otherwise local to the parent.</summary>
    internal static GameObject Spawn(GameObject prefab, Transform parent, Vector3 position, Quaternion rotation)
    {
        GameObject obj = null;
        if (prefab != null && idle.TryGetValue(prefab, out var list))
        {
            list.RemoveAll(x => x == null);
            if (list.Count > 0) { obj = list[0]; list.RemoveAt(0); }
        }
        if (obj != null)
        {
            var t = obj.transform;
            t.SetParent(parent, false);
            t.localPosition = position;
            t.localRotation = rotation;
            obj.SetActive(true);
            return obj;
        }
        var worldPos = parent != null ? parent.TransformPoint(position) : position;
        var worldRot = parent != null ? parent.rotation * rotation : rotation;
        obj = Instantiate(prefab, worldPos, worldRot, parent);
        prefabOf[obj] = prefab;
        obj.SetActive(true);
        return obj;
    }

    internal static void Recycle(GameObject obj)
    {
        if (obj == null) return;
        if (!prefabOf.TryGetValue(obj, out var prefab)) { Destroy(obj); return; }
        if (IsIdle(obj, prefab)) return;
        if (!idle.TryGetValue(prefab, out var list)) idle[prefab] = list = new List<GameObject>();
        list.Add(obj);
        obj.SetActive(false);
        obj.transform.SetParent(Root, false);
    }

    static void RecycleWhere(System.Predicate<GameObject> which)
    {
        foreach (var kv in new List<KeyValuePair<GameObject, GameObject>>(prefabOf))
        {
            if (kv.Key == null) { prefabOf.Remove(kv.Key); continue; }
            if (which(kv.Value) && !IsIdle(kv.Key, kv.Value)) Recycle(kv.Key);
        }
    }

    /// <summary>Recycles every spawned instance of every pool.</summary>
    public static void RecycleAll() => RecycleWhere(p => true);

    /// <summary>Recycles every spawned instance of the prefab.</summary>
    public static void RecycleAll(GameObject prefab) => RecycleWhere(p => ReferenceEquals(p, prefab));

    internal static void DestroyPooled(GameObject prefab)
    {
        if (ReferenceEquals(prefab, null) || !idle.TryGetValue(prefab, out var list)) return;
        foreach (var obj in list) { prefabOf.Remove(obj); if (obj != null) Destroy(obj); }
        list.Clear();
    }
}

public static class ObjectPoolExtensions
{
    public static GameObject Spawn(this GameObject prefab) =>
        ObjectPool.Spawn(prefab, null, prefab.transform.localPosition, prefab.transform.localRotation);
    public static GameObject Spawn(this GameObject prefab, Transform parent) =>
        ObjectPool.Spawn(prefab, parent, prefab.transform.localPosition, prefab.transform.localRotation);
    public static GameObject Spawn(this GameObject prefab, Vector3 position) =>
        ObjectPool.Spawn(prefab, null, position, prefab.transform.localRotation);
    public static GameObject Spawn(this GameObject prefab, Vector3 position, Quaternion rotation) =>
        ObjectPool.Spawn(prefab, null, position, rotation);
    /// <summary>Position and rotation local to the parent.</summary>
    public static GameObject Spawn(this GameObject prefab, Transform parent, Vector3 position, Quaternion rotation) =>
        ObjectPool.Spawn(prefab, parent, position, rotation);

    public static void Recycle(this GameObject obj) => ObjectPool.Recycle(obj);
    public static void Recycle<T>(this T component) where T : Component
    {
        if (component != null) ObjectPool.Recycle(component.gameObject);
    }

    /// <summary>Destroys the idle pooled instances of the prefab.</summary>
    public static void DestroyPooled(this GameObject prefab) => ObjectPool.DestroyPooled(prefab);
}
