// Stand-in for DOTween (DG.Tweening): DORotate and DOLocalMoveX tween a transform linearly over
// their duration, run by a hidden object's Update.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        /// <summary>
        /// This stub returns nothing and moves linearly, whereas DOTween returns a Tweener that can
        /// be chained or killed and applies its default ease.
        /// </summary>
        public static void DORotate(this Transform target, Vector3 endValue, float duration)
        {
            Quaternion from = target.rotation, to = Quaternion.Euler(endValue);
            TweenRunner.Add(target, duration, t => target.rotation = Quaternion.Lerp(from, to, t));
        }

        public static void DOLocalMoveX(this Transform target, float endValue, float duration)
        {
            float from = target.localPosition.x;
            TweenRunner.Add(target, duration, t => target.localPosition = new Vector3(from + (endValue - from) * t, target.localPosition.y, target.localPosition.z));
        }
    }

    class TweenRunner : MonoBehaviour
    {
        static TweenRunner runner;
        readonly List<Tuple<Transform, float, Action<float>>> tweens = new List<Tuple<Transform, float, Action<float>>>();
        readonly List<float> elapsed = new List<float>();

        internal static void Add(Transform target, float duration, Action<float> apply)
        {
            if (runner == null)
            {
                GameObject go = new GameObject("[DOTween]");
                DontDestroyOnLoad(go);
                runner = go.AddComponent<TweenRunner>();
            }
            runner.tweens.Add(Tuple.Create(target, duration, apply));
            runner.elapsed.Add(0);
        }

        void Update()
        {
            for (int i = 0; i < tweens.Count; i++)
            {
                elapsed[i] += Time.deltaTime;
                bool done = tweens[i].Item1 == null || elapsed[i] >= tweens[i].Item2;
                if (tweens[i].Item1 != null)
                {
                    tweens[i].Item3(Math.Min(1, elapsed[i] / tweens[i].Item2));
                }
                if (done)
                {
                    tweens.RemoveAt(i);
                    elapsed.RemoveAt(i--);
                }
            }
        }
    }
}
