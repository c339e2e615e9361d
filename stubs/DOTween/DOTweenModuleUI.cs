// Stand-in for DOTween's UI module: Text alpha tween.
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class DOTweenModuleUI
    {
        public static TweenerCore<Color, Color, ColorOptions> DOFade(this Text target, float endValue, float duration)
        {
            // Only alpha is tweened; the colour's other channels are kept as they are at each step.
            return new TweenerCore<Color, Color, ColorOptions>(target, duration, () => target.color,
                c => { Color k = target.color; target.color = new Color(k.r, k.g, k.b, c.a); }, new Color(0, 0, 0, endValue),
                (a, b, t) => new Color(a.r, a.g, a.b, a.a + (b.a - a.a) * t));
        }
    }
}
