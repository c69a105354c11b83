// Stand-in for the DOTween library (DG.Tweening): the tweens, sequences, settings and shortcuts the scripts
// call, moved on the engine's frame loop (Host.Frame calls DOTween.Tick; Host.Reset calls DOTween.Clear).
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public delegate void TweenCallback();
    public delegate void DOSetter<in T>(T pNewValue);

    public enum Ease { Linear, OutQuad, InCubic, OutCubic, OutQuart, InOutBack, OutElastic, OutBounce }
    public enum LoopType { Restart, Yoyo, Incremental }
    public enum RotateMode { Fast, FastBeyond360, LocalAxisAdd }
    public enum ScrambleMode { None }

    /// <summary>
    /// A tween's timeline: its delay, then its loops of duration each. Start values are read when the
    /// delay is over (or at ForceInit); a tween whose target is destroyed is killed silently.
    /// </summary>
    public abstract class Tween
    {
        internal const float Eps = 1e-4f;
        internal UnityEngine.Object target;
        internal bool hasTarget, alive = true, started, completed, speedBased;
        internal float duration, delay, waited, elapsed;
        internal int loops = 1, loop;
        internal LoopType loopType;
        internal Ease ease = Ease.OutQuad;
        internal TweenCallback onComplete;

        internal Tween(UnityEngine.Object target, bool hasTarget, float duration)
        {
            this.target = target;
            this.hasTarget = hasTarget;
            this.duration = duration;
        }

        /// <summary>Reads the start values; returns the distance to cover, used when speed-based.</summary>
        internal virtual float Startup() { return 0f; }
        /// <summary>Shows the state at time (0..duration) within the current loop.</summary>
        internal abstract void Goto(float time);
        internal virtual void NewLoop() { }
        internal virtual void Stop() { alive = false; }

        void Begin()
        {
            started = true;
            float distance = Startup();
            if (speedBased) duration = duration > 0f ? Math.Abs(distance) / duration : 0f;
        }

        internal void Step(float dt)
        {
            if (!alive) return;
            if (hasTarget && target == null) { Stop(); return; }
            if (waited < delay)
            {
                waited += dt;
                if (waited < delay - Eps) return;
                dt = Math.Max(0f, waited - delay);
                waited = delay;
            }
            if (!started) Begin();
            elapsed += dt;
            while (duration > 0f && elapsed >= duration - Eps && (loops < 0 || loop < loops - 1))
            {
                Goto(duration);
                if (!alive) return;
                elapsed = Math.Max(0f, elapsed - duration);
                loop++;
                NewLoop();
            }
            if (loops >= 0 && elapsed >= duration - Eps) Finish();
            else Goto(elapsed);
        }

        void Finish()
        {
            if (loops > 0) loop = loops - 1;
            Goto(duration);
            if (!alive) return;
            alive = false;
            completed = true;
            if (onComplete == null) return;
            try { onComplete(); }
            catch (Exception e) { Debug.LogException(e); }
        }

        internal void CompleteNow()
        {
            if (!alive) return;
            if (hasTarget && target == null) { Stop(); return; }
            if (!started) Begin();
            Finish();
        }

        internal void Rewind()
        {
            if (!completed) return;
            alive = true;
            completed = false;
            waited = elapsed = 0f;
            loop = 0;
        }

        /// <summary>Stops the tween; with complete it first jumps to its end and calls OnComplete.</summary>
        public void Kill(bool complete = false)
        {
            if (complete) CompleteNow();
            Stop();
        }

        /// <summary>Reads the start values now instead of when the tween starts.</summary>
        public void ForceInit()
        {
            if (alive && !started) Begin();
        }
    }

    /// <summary>A tween of one value from its start to its end.</summary>
    public class Tweener : Tween
    {
        internal Func<float> startup;
        internal Action<float> apply;

        internal Tweener(UnityEngine.Object target, bool hasTarget, float duration) : base(target, hasTarget, duration) { }

        internal override float Startup() { return startup(); }

        internal override void Goto(float time)
        {
            float t = duration > 0f ? Math.Clamp(time / duration, 0f, 1f) : 1f;
            float e = loopType == LoopType.Yoyo && loop % 2 == 1 ? DOTween.Evaluate(ease, 1f - t) : DOTween.Evaluate(ease, t);
            if (loopType == LoopType.Incremental) e += loop;
            apply(e);
        }

        /// <summary>
        /// Makes and starts a tween: get reads the start, endOf gives the end from the start, lerp mixes
        /// them by the eased position (which may pass 1), dist gives the distance for speed-based tweens.
        /// </summary>
        internal static Tweener Make<T>(UnityEngine.Object target, bool hasTarget, float duration, Func<T> get, Action<T> set,
            Func<T, T> endOf, Func<T, T, float, T> lerp, Func<T, T, float> dist)
        {
            Tweener tw = new Tweener(target, hasTarget, duration);
            T start = default(T), end = default(T);
            tw.startup = () => { start = get(); end = endOf(start); return dist(start, end); };
            tw.apply = e => set(lerp(start, end, e));
            DOTween.Add(tw);
            return tw;
        }
    }

    /// <summary>Tweens played one after another; a nested tween's delay counts in its place.</summary>
    public sealed class Sequence : Tween
    {
        readonly List<Tween> items = new List<Tween>();
        readonly List<float> starts = new List<float>();
        float prev;

        internal Sequence() : base(null, false, 0f) { }

        public Sequence Append(Tween t)
        {
            if (t == null) return this;
            DOTween.Remove(t);
            items.Add(t);
            starts.Add(duration);
            duration += t.delay + t.duration * Math.Max(1, t.loops);
            return this;
        }

        /// <summary>
        /// A Sequence ignores its ease and loop type here: the timeline is always walked linearly,
        /// and every loop restarts from the top. DOTween applies SetEase to a whole Sequence's
        /// timeline and plays Yoyo loops of a Sequence backwards.
        /// </summary>
        internal override void Goto(float time)
        {
            for (int i = 0; i < items.Count && alive; i++)
                if (time >= starts[i] - Eps) items[i].Step(Math.Max(0f, time - Math.Max(prev, starts[i])));
            prev = time;
            if (time < duration - Eps) return;
            for (int i = 0; i < items.Count && alive; i++) items[i].CompleteNow();
        }

        internal override void NewLoop()
        {
            prev = 0f;
            foreach (Tween t in items) t.Rewind();
        }

        internal override void Stop()
        {
            alive = false;
            foreach (Tween t in items) t.Stop();
        }
    }

    public static class DOTween
    {
        static readonly List<Tween> active = new List<Tween>();

        public static Sequence Sequence()
        {
            Sequence s = new Sequence();
            Add(s);
            return s;
        }

        /// <summary>Tweens a float from startValue to endValue, handing each step to setter.</summary>
        public static Tweener To(DOSetter<float> setter, float startValue, float endValue, float duration)
        {
            return Tweener.Make<float>(null, false, duration, () => startValue, v => setter(v), s => endValue,
                ShortcutExtensions.LerpF, (a, b) => b - a);
        }

        /// <summary>Kills the playing tweens of target; with complete they first jump to their end.</summary>
        public static int Kill(object target, bool complete = false)
        {
            List<Tween> found = active.FindAll(t => t.alive && (object)t.target == target);
            foreach (Tween t in found) t.Kill(complete);
            return found.Count;
        }

        internal static void Add(Tween t) { active.Add(t); }
        internal static void Remove(Tween t) { active.Remove(t); }

        /// <summary>Advances every playing tween by deltaTime; tweens made meanwhile start on the next tick.</summary>
        internal static void Tick(float deltaTime)
        {
            if (active.Count == 0) return;
            foreach (Tween t in active.ToArray()) t.Step(deltaTime);
            active.RemoveAll(t => !t.alive);
        }

        internal static void Clear()
        {
            foreach (Tween t in active) t.Stop();
            active.Clear();
        }

        internal static float Evaluate(Ease ease, float t)
        {
            if (t <= 0f) return 0f;
            if (t >= 1f) return 1f;
            float u = 1f - t;
            switch (ease)
            {
                case Ease.Linear: return t;
                case Ease.InCubic: return t * t * t;
                case Ease.OutCubic: return 1f - u * u * u;
                case Ease.OutQuart: return 1f - u * u * u * u;
                case Ease.InOutBack:
                    const float s = 1.70158f * 1.525f;
                    float k = t * 2f;
                    if (k < 1f) return 0.5f * (k * k * ((s + 1f) * k - s));
                    k -= 2f;
                    return 0.5f * (k * k * ((s + 1f) * k + s) + 2f);
                case Ease.OutElastic:
                    return MathF.Pow(2f, -10f * t) * MathF.Sin((t * 10f - 0.75f) * (2f * MathF.PI / 3f)) + 1f;
                case Ease.OutBounce:
                    const float n = 7.5625f, d = 2.75f;
                    if (t < 1f / d) return n * t * t;
                    if (t < 2f / d) { t -= 1.5f / d; return n * t * t + 0.75f; }
                    if (t < 2.5f / d) { t -= 2.25f / d; return n * t * t + 0.9375f; }
                    t -= 2.625f / d;
                    return n * t * t + 0.984375f;
                default: return 1f - u * u; // OutQuad, DOTween's default ease
            }
        }
    }

    /// <summary>Fluent settings; each returns the tween it is given.</summary>
    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
        public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }

        /// <summary>loops -1 plays forever; 0 counts as 1.</summary>
        public static T SetLoops<T>(this T t, int loops, LoopType loopType = LoopType.Restart) where T : Tween
        {
            // The loops are set even after the tween has started, whereas in DOTween SetLoops has
            // no effect on a tween that has already started.
            t.loops = loops == 0 ? 1 : loops;
            t.loopType = loopType;
            return t;
        }

        /// <summary>The duration given becomes a speed: units (or degrees, characters) per second.</summary>
        public static T SetSpeedBased<T>(this T t, bool isSpeedBased = true) where T : Tween
        {
            if (t is Tweener && !t.started) t.speedBased = isSpeedBased;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
    }

    /// <summary>The DO... shortcuts on engine objects that the scripts call.</summary>
    public static class ShortcutExtensions
    {
        internal static float LerpF(float a, float b, float e) { return a + (b - a) * e; }

        static Vector3 LerpV(Vector3 a, Vector3 b, float e)
        {
            return new Vector3(a.x + (b.x - a.x) * e, a.y + (b.y - a.y) * e, a.z + (b.z - a.z) * e);
        }

        static Color LerpC(Color a, Color b, float e)
        {
            return new Color(a.r + (b.r - a.r) * e, a.g + (b.g - a.g) * e, a.b + (b.b - a.b) * e, a.a + (b.a - a.a) * e);
        }

        static float Dist(Vector3 a, Vector3 b)
        {
            float x = b.x - a.x, y = b.y - a.y, z = b.z - a.z;
            return MathF.Sqrt(x * x + y * y + z * z);
        }

        static float Snap(float v, bool snapping) { return snapping ? MathF.Round(v) : v; }

        static Tweener F(UnityEngine.Object target, float duration, Func<float> get, Action<float> set, float end)
        {
            return Tweener.Make<float>(target, true, duration, get, set, s => end, LerpF, (a, b) => b - a);
        }

        static Tweener V(UnityEngine.Object target, float duration, Func<Vector3> get, Action<Vector3> set, Func<Vector3, Vector3> endOf)
        {
            return Tweener.Make<Vector3>(target, true, duration, get, set, endOf, LerpV, Dist);
        }

        static Tweener C(UnityEngine.Object target, float duration, Func<Color> get, Action<Color> set, Func<Color, Color> endOf)
        {
            return Tweener.Make<Color>(target, true, duration, get, set, endOf, LerpC, (a, b) => 1f);
        }

        static Color Alpha(Color c, float a) { c.a = a; return c; }

        public static int DOKill(this Component target, bool complete = false) { return DOTween.Kill(target, complete); }

        // Transform

        public static Tweener DOMoveX(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return F(target, duration, () => target.position.x,
                v => { Vector3 p = target.position; p.x = Snap(v, snapping); target.position = p; }, endValue);
        }

        public static Tweener DOMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return F(target, duration, () => target.position.y,
                v => { Vector3 p = target.position; p.y = Snap(v, snapping); target.position = p; }, endValue);
        }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return V(target, duration, () => target.localPosition,
                v => target.localPosition = snapping ? new Vector3(MathF.Round(v.x), MathF.Round(v.y), MathF.Round(v.z)) : v,
                s => endValue);
        }

        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return F(target, duration, () => target.localPosition.x,
                v => { Vector3 p = target.localPosition; p.x = Snap(v, snapping); target.localPosition = p; }, endValue);
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return F(target, duration, () => target.localPosition.y,
                v => { Vector3 p = target.localPosition; p.y = Snap(v, snapping); target.localPosition = p; }, endValue);
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return V(target, duration, () => target.localScale, v => target.localScale = v, s => endValue);
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return target.DOScale(new Vector3(endValue, endValue, endValue), duration);
        }

        /// <summary>
        /// Turns the euler angles: Fast takes the short way round each axis, FastBeyond360 goes to the
        /// angles as given (several turns), LocalAxisAdd adds them to the current angles (exact for a
        /// turn about one axis, as in 2D).
        /// </summary>
        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return V(target, duration, () => target.eulerAngles, v => target.eulerAngles = v, s =>
            {
                if (mode == RotateMode.FastBeyond360) return endValue;
                if (mode == RotateMode.LocalAxisAdd) return new Vector3(s.x + endValue.x, s.y + endValue.y, s.z + endValue.z);
                return new Vector3(s.x + Wrap(endValue.x - s.x), s.y + Wrap(endValue.y - s.y), s.z + Wrap(endValue.z - s.z));
            });
        }

        static float Wrap(float a)
        {
            a %= 360f;
            if (a > 180f) a -= 360f;
            if (a < -180f) a += 360f;
            return a;
        }

        /// <summary>Scale bounces towards start + punch and back, vibrato half-swings, fading out to the start.</summary>
        public static Tweener DOPunchScale(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f)
        {
            Tweener tw = Tweener.Make<Vector3>(target, true, duration, () => target.localScale, v => target.localScale = v, s => s,
                (s, end, e) =>
                {
                    float o = MathF.Sin(e * Math.Max(1, vibrato) * MathF.PI) * (1f - e);
                    if (o < 0f) o *= Math.Clamp(elasticity, 0f, 1f);
                    return new Vector3(s.x + punch.x * o, s.y + punch.y * o, s.z + punch.z * o);
                }, (a, b) => Dist(default(Vector3), punch));
            return tw.SetEase(Ease.Linear);
        }

        /// <summary>Scale swings by strength vibrato times and ends at the start (randomness is not simulated).</summary>
        public static Tweener DOShakeScale(this Transform target, float duration, float strength = 1f, int vibrato = 10,
            float randomness = 90f, bool fadeOut = true)
        {
            Tweener tw = Tweener.Make<Vector3>(target, true, duration, () => target.localScale, v => target.localScale = v, s => s,
                (s, end, e) =>
                {
                    float o = strength * MathF.Sin(e * Math.Max(1, vibrato) * 2f * MathF.PI) * (fadeOut ? 1f - e : 1f);
                    return e >= 1f ? s : new Vector3(s.x + o, s.y + o, s.z + o);
                }, (a, b) => strength);
            return tw.SetEase(Ease.Linear);
        }

        // RectTransform

        public static Tweener DOAnchorPosY(this RectTransform target, float endValue, float duration, bool snapping = false)
        {
            return F(target, duration, () => target.anchoredPosition.y,
                v => { Vector2 p = target.anchoredPosition; p.y = Snap(v, snapping); target.anchoredPosition = p; }, endValue);
        }

        // Colours and fades

        public static Tweener DOColor(this SpriteRenderer target, Color endValue, float duration)
        {
            return C(target, duration, () => target.color, v => target.color = v, s => endValue);
        }

        public static Tweener DOFade(this SpriteRenderer target, float endValue, float duration)
        {
            return C(target, duration, () => target.color, v => target.color = v, s => Alpha(s, endValue));
        }

        public static Tweener DOFade(this Image target, float endValue, float duration)
        {
            return C(target, duration, () => target.color, v => target.color = v, s => Alpha(s, endValue));
        }

        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
        {
            return F(target, duration, () => target.alpha, v => target.alpha = v, endValue);
        }

        public static Tweener DOFillAmount(this Image target, float endValue, float duration)
        {
            return F(target, duration, () => target.fillAmount, v => target.fillAmount = v, Math.Clamp(endValue, 0f, 1f));
        }

        /// <summary>
        /// Types endValue over the current text, character by character (speed-based: characters per
        /// second). Rich-text tags are typed like other characters; no scrambling.
        /// </summary>
        public static Tweener DOText(this Text target, string endValue, float duration, bool richTextEnabled = true,
            ScrambleMode scrambleMode = ScrambleMode.None, string scrambleChars = null)
        {
            string end = endValue ?? "";
            return Tweener.Make<string>(target, true, duration, () => target.text ?? "", v => target.text = v, s => end,
                (s, e, p) =>
                {
                    int n = (int)MathF.Round(e.Length * Math.Clamp(p, 0f, 1f));
                    return e.Substring(0, n) + (s.Length > n ? s.Substring(n) : "");
                }, (a, b) => b.Length);
        }
    }
}
