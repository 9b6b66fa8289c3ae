// Stand-in for the Spine runtime (spine-csharp 3.6/3.7, namespace Spine): skeleton data, skeleton and
// animation state, as a plain stand-in of an animation renderer. Nothing is posed or drawn: an
// AnimationState plays each track's animation for its duration and raises Start, Event, Complete and
// End as time is stepped.
//
// Skeleton data is placeholder art that the host builds:
//     var data = new SkeletonData("hero");                       // DefaultDuration = 1 s
//     data.AddAnimation("attack", 0.6f, ("hit", 0.3f), ("end", 0.6f));
//     data.AddAnimation("idle", 1f);
//     hero.skeletonDataAsset = SkeletonDataAsset.Create(data);  // Spine.Unity
// An animation name the data does not hold never throws: FindAnimation and SetAnimation give a
// placeholder animation of DefaultDuration with no events (kept in the data from then on).
//
// Event order, as spine-csharp 3.6+: SetAnimation raises End for the track's entry and Start for
// the new one before it returns. Update(delta) advances each track; the timeline events whose time
// is crossed fire in time order (those at time 0 on the first step), then Complete at the end of
// each loop (once for an entry that does not loop, which then holds its last frame and stays
// current until replaced). An entry queued by AddAnimation becomes current when the current one's
// track time reaches its delay (End, then Start), or at once on an empty track. SetEmptyAnimation
// puts an empty animation (duration 0, one Complete) on the track, which ends after its mix duration
// and leaves the track empty. Events are queued and drained in order, so handlers that call
// SetAnimation or ClearTrack from inside Start, Event or Complete lose or double nothing.
// Per-entry delegates run before the state's. Times within 0.1 ms count as reached, so that a 1 s
// animation completes on the 50th frame of 0.02 s. The empty animation is named "<empty>".
//
// The lower-case fields (Event.data, EventData.name, Animation.name/duration, TrackEntry.animation/
// mixDuration, Skeleton.data, AnimationStateData.skeletonData) are internal in spine-csharp; the
// game compiled the runtime into its own assembly and used them, so they are public here.
using System;
using System.Collections.Generic;

namespace Spine
{
    public class EventData
    {
        public string name;
        public string Name => name;
        public EventData(string name) { this.name = name ?? ""; }
        public override string ToString() => name;
    }

    /// <summary>A keyed event of an animation's timeline.</summary>
    public class Event
    {
        public EventData data;
        public float time;
        public EventData Data => data;
        public Event(float time, EventData data) { this.time = time; this.data = data; }
        public override string ToString() => data.name;
    }

    public class Animation
    {
        public string name;
        public float duration;
        /// <summary>The timeline events, in time order.</summary>
        public readonly List<Event> events = new List<Event>();
        public string Name => name;
        public Animation(string name, float duration) { this.name = name ?? ""; this.duration = duration; }
        public override string ToString() => name;
    }

    public class SkeletonData
    {
        public string name;
        /// <summary>The length of the placeholder animation given for a name the data does not hold.</summary>
        public float DefaultDuration = 1f;
        public readonly List<Animation> animations = new List<Animation>();
        public readonly List<EventData> events = new List<EventData>();
        public string Name => name;
        public SkeletonData(string name = "") { this.name = name ?? ""; }

        /// <summary>Adds (or replaces) an animation with its timeline events (name, time); returns it.</summary>
        public Animation AddAnimation(string name, float duration, params (string evt, float time)[] timeline)
        {
            animations.RemoveAll(a => a.name == (name ?? ""));
            var anim = new Animation(name, duration);
            foreach (var (evt, time) in timeline) anim.events.Add(new Event(time, FindEvent(evt) ?? AddEvent(evt)));
            anim.events.Sort((x, y) => x.time.CompareTo(y.time));
            animations.Add(anim);
            return anim;
        }

        public EventData AddEvent(string name)
        {
            var e = FindEvent(name);
            if (e == null) events.Add(e = new EventData(name));
            return e;
        }

        public EventData FindEvent(string name) => events.Find(e => e.name == name);

        /// <summary>The named animation; a placeholder of DefaultDuration with no events when the data has none of that name.</summary>
        public Animation FindAnimation(string animationName)
        {
            var a = animations.Find(x => x.name == (animationName ?? ""));
            if (a == null) animations.Add(a = new Animation(animationName, DefaultDuration));
            return a;
        }
    }

    public class AnimationStateData
    {
        public SkeletonData skeletonData;
        public AnimationStateData(SkeletonData skeletonData) { this.skeletonData = skeletonData; }
    }

    /// <summary>The posed skeleton: nothing is posed or kept.</summary>
    public class Skeleton
    {
        public SkeletonData data;
        public SkeletonData Data => data;
        public Skeleton(SkeletonData data) { this.data = data; }
        /// <summary>Any name is accepted (placeholder art has every skin).</summary>
        public void SetSkin(string skinName) { }
        public void SetSlotsToSetupPose() { }
    }

    public class TrackEntry
    {
        public Animation animation;
        public float mixDuration;
        internal TrackEntry next;
        internal float lastTime = -1f, trackTime, delay, trackEnd = float.MaxValue;

        public Animation Animation => animation;
        public bool Loop { get; set; }
        public float TimeScale { get; set; } = 1f;
        public float TrackTime { get { return trackTime; } set { trackTime = value; } }

        public event AnimationState.TrackEntryDelegate Start, End, Complete;
        public event AnimationState.TrackEntryEventDelegate Event;

        internal void OnStart() => Start?.Invoke(this);
        internal void OnEnd() => End?.Invoke(this);
        internal void OnComplete() => Complete?.Invoke(this);
        internal void OnEvent(Spine.Event e) => Event?.Invoke(this, e);
        public override string ToString() => animation == null ? "<none>" : animation.name;
    }

    public class AnimationState
    {
        public delegate void TrackEntryDelegate(TrackEntry trackEntry);
        public delegate void TrackEntryEventDelegate(TrackEntry trackEntry, Event e);

        public event TrackEntryDelegate Start, End, Complete;
        public event TrackEntryEventDelegate Event;

        enum Kind { Start, Event, Complete, End }
        struct Queued { public Kind kind; public TrackEntry entry; public Spine.Event e; }

        const float Eps = 1e-4f;
        static readonly Animation EmptyAnimation = new Animation("<empty>", 0f);
        readonly List<TrackEntry> tracks = new List<TrackEntry>();
        readonly Queue<Queued> queue = new Queue<Queued>();
        bool draining;

        public AnimationStateData Data { get; }
        public float TimeScale { get; set; } = 1f;

        public AnimationState(AnimationStateData data) { Data = data; }

        public TrackEntry GetCurrent(int trackIndex) => trackIndex < tracks.Count ? tracks[trackIndex] : null;

        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop) =>
            SetAnimation(trackIndex, Data.skeletonData.FindAnimation(animationName), loop);

        public TrackEntry SetAnimation(int trackIndex, Animation animation, bool loop)
        {
            var entry = NewEntry(trackIndex, animation, loop);
            SetCurrent(trackIndex, entry);
            Drain();
            return entry;
        }

        /// <summary>Queues an entry after the track's last one. delay &lt;= 0: at the end of the last one's (current) loop, plus delay.</summary>
        public TrackEntry AddAnimation(int trackIndex, string animationName, bool loop, float delay)
        {
            var entry = NewEntry(trackIndex, Data.skeletonData.FindAnimation(animationName), loop);
            var last = GetCurrent(trackIndex);
            if (last == null)
            {
                SetCurrent(trackIndex, entry);
                entry.delay = Math.Max(0f, delay);
                Drain();
                return entry;
            }
            while (last.next != null) last = last.next;
            if (delay <= 0)
            {
                float d = last.animation.duration;
                if (d <= 0) delay += last.trackTime;
                else if (last.Loop) delay += d * (1 + (int)(last.trackTime / d));
                else delay += Math.Max(d, last.trackTime);
            }
            entry.delay = Math.Max(0f, delay);
            last.next = entry;
            return entry;
        }

        /// <summary>Replaces the track's entry with an empty animation that lasts mixDuration, then leaves the track empty.</summary>
        public TrackEntry SetEmptyAnimation(int trackIndex, float mixDuration)
        {
            var entry = SetAnimation(trackIndex, EmptyAnimation, false);
            entry.mixDuration = mixDuration;
            entry.trackEnd = mixDuration;
            return entry;
        }

        public void ClearTrack(int trackIndex)
        {
            var current = GetCurrent(trackIndex);
            if (current == null) return;
            tracks[trackIndex] = null;
            current.next = null;
            Push(Kind.End, current);
            Drain();
        }

        public void ClearTracks()
        {
            bool was = draining;
            draining = true;
            for (int i = 0; i < tracks.Count; i++) ClearTrack(i);
            tracks.Clear();
            draining = was;
            Drain();
        }

        /// <summary>Advances every track by delta (seconds) times TimeScale and raises the events crossed.</summary>
        public void Update(float delta)
        {
            bool was = draining;
            draining = true;
            delta *= TimeScale;
            for (int i = 0; i < tracks.Count; i++)
            {
                var e = tracks[i];
                if (e == null) continue;
                float d = delta * e.TimeScale;
                if (e.delay > 0)
                {
                    e.delay -= d;
                    if (e.delay > 0) continue;
                    d = -e.delay;
                    e.delay = 0;
                }
                Advance(e, d);
                while (true)
                {
                    var n = e.next;
                    if (n != null && e.trackTime + Eps >= n.delay)
                    {
                        float over = Math.Max(0f, e.trackTime - n.delay);
                        e.next = null;
                        n.delay = 0;
                        SetCurrent(i, n);
                        Advance(n, over);
                        e = n;
                        continue;
                    }
                    if (e.trackTime + Eps >= e.trackEnd)
                    {
                        tracks[i] = null;
                        Push(Kind.End, e);
                    }
                    break;
                }
            }
            draining = was;
            Drain();
        }

        TrackEntry NewEntry(int trackIndex, Animation animation, bool loop)
        {
            if (animation == null) throw new ArgumentNullException(nameof(animation));
            return new TrackEntry { animation = animation, Loop = loop };
        }

        void SetCurrent(int index, TrackEntry entry)
        {
            while (tracks.Count <= index) tracks.Add(null);
            var old = tracks[index];
            if (old != null) { old.next = null; Push(Kind.End, old); }
            tracks[index] = entry;
            Push(Kind.Start, entry);
        }

        /// <summary>Moves an entry on by d and queues the events in (last, now], then Complete at each loop end.
        /// Times within Eps count as reached, so that an animation of 1 s completes on the 50th frame of 0.02 s.</summary>
        void Advance(TrackEntry e, float d)
        {
            float from = e.lastTime, to = (e.trackTime += d) + Eps, dur = e.animation.duration;
            e.lastTime = to;
            if (e.Loop && dur > 0)
            {
                for (int k = from < 0 ? 0 : (int)(from / dur); k * dur <= to; k++)
                {
                    foreach (var ev in e.animation.events)
                    {
                        float t = k * dur + Math.Min(ev.time, dur);
                        if (t > from && t <= to) Push(Kind.Event, e, ev);
                    }
                    float end = (k + 1) * dur;
                    if (end > from && end <= to) Push(Kind.Complete, e);
                }
            }
            else
            {
                foreach (var ev in e.animation.events)
                    if (ev.time > from && ev.time <= to && ev.time <= dur) Push(Kind.Event, e, ev);
                if (dur > from && dur <= to) Push(Kind.Complete, e);
            }
        }

        void Push(Kind kind, TrackEntry entry, Spine.Event e = null)
        {
            queue.Enqueue(new Queued { kind = kind, entry = entry, e = e });
        }

        void Drain()
        {
            if (draining) return;
            draining = true;
            try
            {
                while (queue.Count > 0)
                {
                    var q = queue.Dequeue();
                    switch (q.kind)
                    {
                        case Kind.Start: q.entry.OnStart(); Start?.Invoke(q.entry); break;
                        case Kind.Event: q.entry.OnEvent(q.e); Event?.Invoke(q.entry, q.e); break;
                        case Kind.Complete: q.entry.OnComplete(); Complete?.Invoke(q.entry); break;
                        case Kind.End: q.entry.OnEnd(); End?.Invoke(q.entry); break;
                    }
                }
            }
            finally { draining = false; }
        }
    }
}
