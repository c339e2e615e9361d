// Stand-in for DOTween's TweenExtensions.
namespace DG.Tweening
{
    public static class TweenExtensions
    {
        /// <summary>
        /// Tweens already play from creation and are never paused here, so this changes nothing.
        /// </summary>
        public static T Play<T>(this T t) where T : Tween
        {
            return t;
        }
    }
}
