// Our replacement of the FairyGUI library (time): Transition, GTween, GTweener, run on the engine's simulated frames.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace FairyGUI
{
    public delegate void PlayCompleteCallback();
    public delegate void GTweenCallback();

    /// <summary>
    /// Only two easings exist in this stub, while FairyGUI's EaseType has many more.
    /// </summary>
    public enum EaseType { Linear, QuadOut }

    // Jobs run once a frame (UnityEngine.Engine.onFrame); a job returning false is done.
    static class Ticker
    {
        static readonly List<Func<bool>> jobs = new List<Func<bool>>();

        public static void Add(Func<bool> job)
        {
            jobs.Add(job);
            Engine.onFrame -= Tick;
            Engine.onFrame += Tick;
        }


        static void Tick()
        {
            foreach (Func<bool> job in jobs.ToArray())
                if (!job()) jobs.Remove(job);
        }
    }

    // A transition made in the editor: here it only lasts its `time` (seconds) per play, then calls back.
    public class Transition
    {
        int generation;
        PlayCompleteCallback onComplete;

        public Transition(GComponent owner, string name, float time) { this.owner = owner; this.name = name; this.time = time; }

        public GComponent owner { get; }
        public string name { get; }
        public float time { get; }
        public bool playing { get; private set; }

        public void Play() { Play(1, 0, null); }
        public void Play(PlayCompleteCallback onComplete) { Play(1, 0, onComplete); }
        public void Play(int times, float delay, PlayCompleteCallback onComplete)
        {
            Stop();
            playing = true;
            this.onComplete = onComplete;
            int gen = ++generation;
            float end = Time.time + delay + time * Math.Max(times, 0);
            Ticker.Add(() =>
            {
                if (gen != generation) return false;
                if (times < 0 || Time.time < end) return true;
                playing = false;
                generation++;
                onComplete?.Invoke();
                return false;
            });
        }

        /// <summary>
        /// Each PlayReverse overload does the same as Play with those arguments here, whereas
        /// FairyGUI plays the transition backwards.
        /// </summary>
        public void PlayReverse() { Play(1, 0, null); }
        public void PlayReverse(PlayCompleteCallback onComplete) { Play(1, 0, onComplete); }
        public void PlayReverse(int times, float delay, PlayCompleteCallback onComplete) { Play(times, delay, onComplete); }

        public void Stop() { Stop(true, false); }
        /// <summary>
        /// setToComplete is ignored in this stub, whereas in FairyGUI it puts the transition into
        /// its end state when it stops.
        /// </summary>
        public void Stop(bool setToComplete, bool processCallback)
        {
            if (!playing) return;
            playing = false;
            generation++;
            if (processCallback) onComplete?.Invoke();
        }
    }

    public class GTweener
    {
        internal object target;
        internal float startTime, duration;
        internal Action<float> apply;
        float delay;
        EaseType ease = EaseType.QuadOut;
        GTweenCallback onComplete;
        bool completed;
        bool killed;

        public GTweener SetDelay(float value) { delay = value; return this; }
        public GTweener SetEase(EaseType value) { ease = value; return this; }
        public GTweener OnComplete(GTweenCallback callback) { onComplete = callback; return this; }

        public void Kill(bool complete = false)
        {
            if (killed || completed) return;
            killed = true;
            if (complete) { apply(1); completed = true; onComplete?.Invoke(); }
        }

        internal bool Tick()
        {
            if (killed) return false;
            float elapsed = Time.time - startTime - delay;
            if (elapsed < 0) return true;
            float t = duration <= 0 ? 1 : Math.Min(1, elapsed / duration);
            apply(ease == EaseType.Linear ? t : 1 - (1 - t) * (1 - t));
            if (t < 1) return true;
            completed = true;
            onComplete?.Invoke();
            return false;
        }
    }

    public static class GTween
    {
        static readonly List<GTweener> active = new List<GTweener>();

        internal static GTweener Start(object target, float duration, Action<float> apply)
        {
            var tw = new GTweener { target = target, duration = duration, apply = apply, startTime = Time.time };
            active.Add(tw);
            Ticker.Add(() =>
            {
                if (tw.Tick()) return true;
                active.Remove(tw);
                return false;
            });
            return tw;
        }

        public static void Kill(object target, bool complete = false)
        {
            foreach (GTweener tw in active.ToArray())
                if (tw.target == target) { tw.Kill(complete); active.Remove(tw); }
        }
    }
}
