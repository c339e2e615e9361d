// Stand-in for DOTween's TweenSettingsExtensions.
namespace DG.Tweening
{
    public static class TweenSettingsExtensions
    {
        public static Sequence Append(this Sequence s, Tween t)
        {
            DOTween.Remove(t);
            s.tweens.Add(t);
            return s;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }

        /// <summary>
        /// Restart loops; -1 loops forever.
        /// </summary>
        public static T SetLoops<T>(this T t, int loops) where T : Tween
        {
            // Applied even after start here; DOTween ignores it then.
            t.loops = loops;
            return t;
        }
    }
}
