// Stands in for DOTween's hidden engine component (Demigiant, DG.Tweening): a MonoBehaviour on a
// DontDestroyOnLoad GameObject "[DOTween]" whose Update advances every live tween by
// Time.deltaTime. When the object is gone (engine reset), the next tween creates it again and the
// tweens of the old world are dropped.
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public class TweenRunner : MonoBehaviour
    {
        static TweenRunner instance;
        static readonly List<Tween> tweens = new List<Tween>();

        internal static void Add(Tween tween)
        {
            if (instance == null)
            {
                tweens.Clear();
                var go = new GameObject("[DOTween]");
                Object.DontDestroyOnLoad(go);
                instance = go.AddComponent<TweenRunner>();
            }
            tweens.Add(tween);
        }

        void Update()
        {
            if (instance != this) return;
            // A tween created by an OnComplete starts on the next frame.
            var now = tweens.ToArray();
            float dt = Time.deltaTime;
            foreach (var tween in now)
            {
                if (tween.Advance(dt)) tweens.Remove(tween);
            }
        }
    }
}
