// Stand-in for DOTween's DG.Tweening.Core.Easing namespace (imported but unused by the game).
namespace DG.Tweening.Core.Easing
{
    internal static class EaseManager
    {
    }
}
