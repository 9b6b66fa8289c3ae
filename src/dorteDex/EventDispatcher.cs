using System;
using System.Collections.Generic;
using UnityEngine;

namespace dorteDex
{
    /// <summary>
    /// Publish/subscribe by EventID: a posted event reaches each listener registered for that id,
    /// with the posted value. One instance, made on first use, survives scene loads like the other
    /// managers, so a listener that needs no object (the quest counter) hears posts from either
    /// scene. Nothing unregisters: registering the same callback again adds nothing, and a listener
    /// whose owner was destroyed is skipped and dropped. The owner is the delegate's target: the
    /// object of a method, or of a lambda that uses only that object's members.
    /// </summary>
    public class EventDispatcher : MonoBehaviour
    {
        static EventDispatcher instance;
        readonly Dictionary<EventID, List<Action<object>>> listeners = new Dictionary<EventID, List<Action<object>>>();

        public static EventDispatcher Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new GameObject("EventDispatcher").AddComponent<EventDispatcher>();
                    DontDestroyOnLoad(instance.gameObject);
                }
                return instance;
            }
        }

        public void RegisterListener(EventID eventID, Action<object> callback)
        {
            List<Action<object>> list;
            if (!listeners.TryGetValue(eventID, out list))
            {
                list = new List<Action<object>>();
                listeners.Add(eventID, list);
            }
            if (!list.Contains(callback))
            {
                list.Add(callback);
            }
        }

        public void PostEvent(EventID eventID, object param = null)
        {
            List<Action<object>> list;
            if (!listeners.TryGetValue(eventID, out list))
            {
                return;
            }
            // A copy, as a listener may register another while the post runs.
            foreach (Action<object> callback in list.ToArray())
            {
                if (!IsOwnerDestroyed(callback))
                {
                    callback(param);
                }
            }
            list.RemoveAll(IsOwnerDestroyed);
        }

        static bool IsOwnerDestroyed(Action<object> callback)
        {
            UnityEngine.Object owner = callback.Target as UnityEngine.Object;
            return !ReferenceEquals(owner, null) && owner == null;
        }
    }
}
