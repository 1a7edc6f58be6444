// Stand-in for the DOTween plug-in (DG.Tweening): DOMove with OnComplete and yoyo loops, moved
// linearly each frame on the game clock. A tween of a destroyed object stops without completing.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace DG.Tweening
{
    public enum LoopType
    {
        Yoyo
    }

    public class Tweener
    {
        internal Transform target;
        internal Vector3 from, to;
        internal float duration, elapsed;
        int loops = 1;
        Action onComplete;

        public Tweener OnComplete(Action action)
        {
            onComplete = action;
            return this;
        }

        /// <summary>
        /// Each loop after the first runs back the other way.
        /// </summary>
        public Tweener SetLoops(int loops, LoopType loopType)
        {
            this.loops = loops;
            return this;
        }

        /// <summary>
        /// Moves the target for one frame; true once the tween is over.
        /// </summary>
        internal bool Update(float deltaTime)
        {
            if (target == null)
                return true;
            elapsed += deltaTime;
            bool done = elapsed >= duration * loops - 1e-4f;
            int loop = done ? loops - 1 : (int)(elapsed / duration);
            float t = done ? 1f : elapsed / duration - loop;
            if (loop % 2 == 1)
                t = 1f - t;
            target.position = new Vector3(from.x + (to.x - from.x) * t, from.y + (to.y - from.y) * t, from.z + (to.z - from.z) * t);
            if (done)
                onComplete?.Invoke();
            return done;
        }
    }

    public static class DOTween
    {
        static readonly List<Tweener> tweens = new List<Tweener>();

        internal static Tweener Add(Tweener tween)
        {
            tweens.Add(tween);
            return tween;
        }

        internal static void Update(float deltaTime)
        {
            foreach (Tweener tween in tweens.ToList())
            {
                if (tween.Update(deltaTime))
                    tweens.Remove(tween);
            }
        }

        internal static void Clear() => tweens.Clear();
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration) =>
            DOTween.Add(new Tweener { target = target, from = target.position, to = endValue, duration = duration });
    }
}
