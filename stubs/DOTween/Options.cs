// Stand-in for DOTween's plugin options types (used only as type arguments).
namespace DG.Tweening.Plugins.Options
{
    public struct VectorOptions
    {
    }

    public struct ColorOptions
    {
    }
}
