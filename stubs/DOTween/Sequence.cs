// Stand-in for DOTween's Sequence: plays its appended tweens one after another.
using System.Collections.Generic;

namespace DG.Tweening
{
    public sealed class Sequence : Tween
    {
        internal readonly List<Tween> tweens = new List<Tween>();
        int current;

        internal Sequence()
        {
            DOTween.Add(this);
        }

        internal override bool TargetDestroyed
        {
            get { return tweens.Exists(t => t.TargetDestroyed); }
        }

        internal override float RunLoop(float dt)
        {
            float left = dt;
            while (current < tweens.Count)
            {
                left = tweens[current].Update(left);
                if (left < 0)
                    return -1;
                current++;
            }
            return left;
        }

        internal override void RestartLoop()
        {
            current = 0;
            foreach (Tween t in tweens)
                t.Reset();
        }
    }
}
