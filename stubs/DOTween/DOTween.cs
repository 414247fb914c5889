// Stand-in for DOTween (DG.Tweening), not its code: tweens, sequences, eases and the settings
// and control calls the game makes, advanced each frame by the engine stand-in's frame loop.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    /// <summary>Flash eases are taken as Linear.</summary>
    public enum Ease
    {
        Linear, InSine, OutSine, InQuad, OutQuad, InCubic, OutCubic, OutExpo, InCirc, OutCirc,
        InBack, OutBack, OutBounce, Flash, OutFlash, InOutFlash
    }

    public enum LoopType { Restart, Yoyo, Incremental }
    public enum RotateMode { Fast, FastBeyond360, LocalAxisAdd }
    public enum PathType { Linear, CatmullRom }
    public enum PathMode { Full3D }
    public enum ScrambleMode { None }

    /// <summary>
    /// A timeline of `duration` per loop, played after `delay`. `position` is the time played since
    /// the delay, across loops. A tween nested in a sequence is moved by the sequence only.
    /// </summary>
    public abstract class Tween
    {
        internal UnityEngine.Object target;
        internal float duration, delay, delayElapsed, position;
        internal int loops = 1;
        internal LoopType loopType;
        internal Ease ease;
        internal float overshoot = DOTween.DefaultOvershoot;
        internal bool independent, autoKill = true, killed, started, completed;
        internal Sequence parent;
        internal int createdFrame = Time.frameCount;
        internal TweenCallback onComplete, onKill, onUpdate;

        internal float FullDuration => loops < 0 ? float.PositiveInfinity : duration * loops;

        /// <summary>Takes the start values, when the tween is first reached.</summary>
        internal virtual void Startup() { }

        /// <summary>Sets the values at a time inside one loop (0..duration) of the given loop.</summary>
        internal abstract void Apply(float inLoop, int loop);

        /// <summary>One frame of a playing top-level tween: its delay first, then its timeline.</summary>
        internal void Advance(float dt)
        {
            if (delayElapsed < delay)
            {
                delayElapsed += dt;
                if (delayElapsed < delay) return;
                dt = delayElapsed - delay;
            }
            Goto(position + dt);
        }

        internal void Goto(float pos)
        {
            if (killed) return;
            // Safe mode: a tween whose target was destroyed is killed silently.
            if (!(target is null) && target == null)
            {
                DoKill();
                return;
            }
            // Safe mode too: a tween whose getter or setter throws (made on a null target) is killed with a warning.
            try { GotoUnsafe(pos); }
            catch (Exception e) when (!(this is Sequence))
            {
                UnityEngine.Debug.LogWarning("DOTween: a tween's target threw and the tween was killed: " + e.Message);
                DoKill();
            }
        }

        void GotoUnsafe(float pos)
        {
            if (!started)
            {
                started = true;
                Startup();
            }
            float full = FullDuration;
            position = pos = Math.Min(pos, full);
            int loop = 0;
            float inLoop = 0;
            if (duration <= 0) loop = Math.Max(loops, 1) - 1;
            else
            {
                loop = (int)(pos / duration);
                inLoop = pos - loop * duration;
                if (loops >= 0 && loop >= loops)
                {
                    loop = loops - 1;
                    inLoop = duration;
                }
            }
            Apply(loopType == LoopType.Yoyo && loop % 2 == 1 ? duration - inLoop : inLoop, loop);
            if (killed) return;
            DOTween.Call(onUpdate);
            if (pos < full) completed = false;
            else if (!completed && !killed)
            {
                completed = true;
                DOTween.Call(onComplete);
                if (autoKill && parent == null) DoKill();
            }
        }

        internal virtual void DoKill()
        {
            if (killed) return;
            killed = true;
            DOTween.Call(onKill);
        }
    }

    /// <summary>A value tween: `begin` takes the start value, `set` applies the eased fraction.</summary>
    public class Tweener : Tween
    {
        internal Action begin;
        internal Action<float> set;

        internal Tweener(UnityEngine.Object target, float duration)
        {
            this.target = target;
            this.duration = duration;
            ease = Ease.OutQuad;
            DOTween.Add(this);
        }

        internal override void Startup() => begin?.Invoke();

        internal override void Apply(float inLoop, int loop)
        {
            float e = DOTween.Evaluate(ease, duration > 0 ? inLoop / duration : 1, overshoot);
            // Incremental loops go on from where the last loop ended: start + (end - start) * (e + loop).
            set(loopType == LoopType.Incremental ? e + loop : e);
        }
    }

    public sealed class Sequence : Tween
    {
        class Item
        {
            public float at;
            public Tween tween;
            public TweenCallback callback;
        }

        List<Item> items = new List<Item>();
        float lastInsert;
        /// <summary>Timeline time reached in the current pass; -1 before a forward pass begins.</summary>
        float last = -1;
        int lastLoop = -1;

        internal Sequence()
        {
            ease = Ease.Linear;
            DOTween.Add(this);
        }

        public Sequence Append(Tween t) => Insert(duration, t);
        public Sequence Join(Tween t) => Insert(lastInsert, t);

        /// <summary>Places t at the given time; its own delay moves it later on the timeline.</summary>
        public Sequence Insert(float atPosition, Tween t)
        {
            DOTween.tweens.Remove(t);
            t.parent = this;
            t.autoKill = false;
            if (t.loops < 0) t.loops = 1;
            lastInsert = atPosition;
            atPosition += t.delay;
            t.delay = t.delayElapsed = 0;
            items.Add(new Item { at = atPosition, tween = t });
            duration = Math.Max(duration, atPosition + t.FullDuration);
            return this;
        }

        public Sequence AppendInterval(float interval)
        {
            lastInsert = duration;
            duration += interval;
            return this;
        }

        public Sequence AppendCallback(TweenCallback callback) => InsertCallback(duration, callback);

        public Sequence InsertCallback(float atPosition, TweenCallback callback)
        {
            lastInsert = atPosition;
            items.Add(new Item { at = atPosition, callback = callback });
            duration = Math.Max(duration, atPosition);
            return this;
        }

        internal override void Startup() => items = items.OrderBy(i => i.at).ToList();

        internal override void Apply(float inLoop, int loop)
        {
            if (loop != lastLoop)
            {
                if (lastLoop >= 0 && loop > lastLoop)
                {
                    // Finish the pass left, then go back to the start for a restarting loop.
                    bool wasBackward = loopType == LoopType.Yoyo && lastLoop % 2 == 1;
                    Run(wasBackward ? 0 : duration);
                    if (loopType != LoopType.Yoyo)
                    {
                        Run(0);
                        last = -1;
                    }
                }
                lastLoop = loop;
            }
            if (ease != Ease.Linear && duration > 0)
                inLoop = Mathf.Clamp(duration * DOTween.Evaluate(ease, inLoop / duration, overshoot), 0, duration);
            Run(inLoop);
        }

        /// <summary>
        /// Moves the timeline to p: forward, the items in time order and the callbacks passed;
        /// backward, the started items in reverse order.
        /// </summary>
        void Run(float p)
        {
            if (p >= last)
            {
                foreach (var it in items)
                {
                    if (killed) return;
                    if (it.callback != null)
                    {
                        if (last < it.at && it.at <= p && !DOTween.skipSequenceCallbacks) DOTween.Call(it.callback);
                    }
                    else if (it.at <= p) Move(it.tween, Math.Min(p - it.at, it.tween.FullDuration));
                }
            }
            else
            {
                for (int i = items.Count - 1; i >= 0; i--)
                {
                    var t = items[i].tween;
                    if (t != null && t.started) Move(t, Mathf.Clamp(p - items[i].at, 0, t.FullDuration));
                }
            }
            last = p;
        }

        static void Move(Tween t, float pos)
        {
            if (!t.started || t.position != pos) t.Goto(pos);
        }

        internal override void DoKill()
        {
            if (killed) return;
            base.DoKill();
            foreach (var it in items) it.tween?.DoKill();
        }
    }

    public static class DOTween
    {
        internal const float DefaultOvershoot = 1.70158f;
        /// <summary>The top-level tweens, in creation order.</summary>
        internal static List<Tween> tweens = new List<Tween>();
        /// <summary>Set while Complete() without callbacks runs a sequence to its end.</summary>
        internal static bool skipSequenceCallbacks;
        static DOTweenComponent driver;

        public static Sequence Sequence() => new Sequence();

        internal static void Add(Tween t)
        {
            if (driver == null)
            {
                var go = new GameObject("[DOTween]");
                go.hideFlags = HideFlags.HideAndDontSave;
                UnityEngine.Object.DontDestroyOnLoad(go);
                driver = go.AddComponent<DOTweenComponent>();
            }
            tweens.Add(t);
        }

        /// <summary>One frame: each playing top-level tween made before this frame moves on.</summary>
        internal static void Update()
        {
            foreach (var t in tweens.ToArray())
            {
                if (t.killed || t.parent != null || t.createdFrame == Time.frameCount) continue;
                t.Advance(t.independent ? Time.unscaledDeltaTime : Time.deltaTime);
            }
            tweens.RemoveAll(t => t.killed);
        }

        internal static int KillTarget(UnityEngine.Object target, bool complete)
        {
            var found = tweens.Where(t => !t.killed && ReferenceEquals(t.target, target)).ToList();
            foreach (var t in found) t.Kill(complete);
            return found.Count;
        }

        /// <summary>As DOTween's safe mode: an error in a callback is logged and the tweens go on.</summary>
        internal static void Call(TweenCallback callback)
        {
            if (callback == null) return;
            try
            {
                callback();
            }
            catch (Exception e)
            {
                Debug.LogWarning("DOTween: an error inside a tween callback was taken care of: " + e);
            }
        }

        internal static float Evaluate(Ease ease, float t, float s)
        {
            switch (ease)
            {
                case Ease.InSine: return 1 - (float)Math.Cos(t * Math.PI / 2);
                case Ease.OutSine: return (float)Math.Sin(t * Math.PI / 2);
                case Ease.InQuad: return t * t;
                case Ease.OutQuad: return t * (2 - t);
                case Ease.InCubic: return t * t * t;
                case Ease.OutCubic: t -= 1; return t * t * t + 1;
                case Ease.OutExpo: return t >= 1 ? 1 : 1 - (float)Math.Pow(2, -10 * t);
                case Ease.InCirc: return 1 - (float)Math.Sqrt(Math.Max(0, 1 - t * t));
                case Ease.OutCirc: t -= 1; return (float)Math.Sqrt(Math.Max(0, 1 - t * t));
                case Ease.InBack: return t * t * ((s + 1) * t - s);
                case Ease.OutBack: t -= 1; return t * t * ((s + 1) * t + s) + 1;
                case Ease.OutBounce:
                    if (t < 1 / 2.75f) return 7.5625f * t * t;
                    if (t < 2 / 2.75f) { t -= 1.5f / 2.75f; return 7.5625f * t * t + 0.75f; }
                    if (t < 2.5f / 2.75f) { t -= 2.25f / 2.75f; return 7.5625f * t * t + 0.9375f; }
                    t -= 2.625f / 2.75f;
                    return 7.5625f * t * t + 0.984375f;
                default: return t;
            }
        }
    }

    /// <summary>The hidden persistent object whose Update moves the tweens.</summary>
    internal class DOTweenComponent : MonoBehaviour
    {
        void Update() => DOTween.Update();
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween => t.SetEase(ease, DOTween.DefaultOvershoot);

        /// <summary>The overshoot is the Back eases' amount.</summary>
        public static T SetEase<T>(this T t, Ease ease, float overshoot) where T : Tween
        {
            t.ease = ease;
            t.overshoot = overshoot;
            return t;
        }

        /// <summary>-1 loops forever. Ignored once the tween is in a sequence.</summary>
        public static T SetLoops<T>(this T t, int loops, LoopType loopType = LoopType.Restart) where T : Tween
        {
            if (t.parent != null) return t;
            t.loops = loops == 0 ? 1 : loops;
            t.loopType = loopType;
            return t;
        }

        /// <summary>Ignored once the tween is in a sequence (its delay then placed it).</summary>
        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            if (t.parent == null) t.delay = delay;
            return t;
        }

        /// <summary>True: the tween runs on unscaled time, so it plays while Time.timeScale is 0.</summary>
        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween
        {
            t.independent = isIndependentUpdate;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }

        /// <summary>Called when the tween is killed, by completion (autokill), by Kill or by safe mode.</summary>
        public static T OnKill<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onKill = action;
            return t;
        }

        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onUpdate = action;
            return t;
        }
    }

    public static class TweenExtensions
    {
        /// <summary>Kills the tween; with complete, first sends it to its end (firing OnComplete).</summary>
        public static void Kill(this Tween t, bool complete = false)
        {
            if (t == null || t.killed) return;
            if (complete) t.Complete();
            t.DoKill();
        }

        /// <summary>
        /// Sends the tween to its end, firing OnComplete (and the autokill); no effect on infinite
        /// loops. withCallbacks: a sequence's inserted callbacks passed on the way fire too.
        /// </summary>
        public static void Complete(this Tween t, bool withCallbacks = false)
        {
            if (t == null || t.killed || t.parent != null || t.loops < 0) return;
            t.delayElapsed = t.delay;
            bool skip = DOTween.skipSequenceCallbacks;
            DOTween.skipSequenceCallbacks = !withCallbacks;
            t.Goto(t.FullDuration);
            DOTween.skipSequenceCallbacks = skip;
        }
    }
}
