// Stand-in for DOTween's DOTween class: creates sequences and runs every tween from a hidden engine object.
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public static class DOTween
    {
        static readonly List<Tween> tweens = new List<Tween>();
        static DOTweenComponent driver;

        public static Sequence Sequence()
        {
            return new Sequence();
        }

        /// <summary>
        /// Starts a new tween (tweens play on creation). The driver object is made on first use and
        /// again after the engine world was cleared; tweens of the cleared world are dropped.
        /// </summary>
        internal static void Add(Tween tween)
        {
            if (driver == null)
            {
                tweens.Clear();
                GameObject go = new GameObject("[DOTween]");
                Object.DontDestroyOnLoad(go);
                driver = go.AddComponent<DOTweenComponent>();
            }
            tweens.Add(tween);
        }

        /// <summary>
        /// A tween appended to a sequence is run by the sequence only.
        /// </summary>
        internal static void Remove(Tween tween)
        {
            tweens.Remove(tween);
        }

        internal static void Step(float dt)
        {
            // Callbacks may start new tweens, so the list is copied first.
            foreach (Tween t in tweens.ToArray())
            {
                t.Update(dt);
                if (t.isComplete || t.isKilled)
                    tweens.Remove(t);
            }
        }
    }

    /// <summary>
    /// The hidden object's script: advances all tweens each frame.
    /// </summary>
    internal class DOTweenComponent : MonoBehaviour
    {
        void Update()
        {
            DOTween.Step(Time.deltaTime);
        }
    }
}
