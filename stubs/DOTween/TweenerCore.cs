// Stand-in for DOTween's TweenerCore: moves a value from where it is at start to the end value, linearly.
using System;
using DG.Tweening.Plugins.Options;

namespace DG.Tweening.Core
{
    public class TweenerCore<T1, T2, TPlugOptions> : Tweener
    {
        readonly UnityEngine.Object target;
        readonly float duration;
        readonly Func<T1> getter;
        readonly Action<T1> setter;
        readonly T2 endValue;
        readonly Func<T1, T2, float, T1> lerp;
        bool started;
        T1 startValue;
        float elapsed;

        internal TweenerCore(UnityEngine.Object target, float duration, Func<T1> getter, Action<T1> setter, T2 endValue, Func<T1, T2, float, T1> lerp)
        {
            this.target = target;
            this.duration = duration;
            this.getter = getter;
            this.setter = setter;
            this.endValue = endValue;
            this.lerp = lerp;
            DOTween.Add(this);
        }

        internal override bool TargetDestroyed
        {
            get { return target == null; }
        }

        internal override float RunLoop(float dt)
        {
            // The start value is taken when the tween first runs, so a tween appended to a
            // sequence starts from where the previous one left the target.
            if (!started)
            {
                startValue = getter();
                started = true;
            }
            elapsed += dt;
            if (elapsed >= duration)
            {
                setter(lerp(startValue, endValue, 1));
                return elapsed - duration;
            }
            setter(lerp(startValue, endValue, elapsed / duration));
            return -1;
        }

        internal override void RestartLoop()
        {
            elapsed = 0;
        }
    }
}
