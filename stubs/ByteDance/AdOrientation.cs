// Stand-in for the ByteDance.Union AdOrientation enum.
namespace ByteDance.Union
{
    public enum AdOrientation
    {
        Vertical,
        Horizontal,
    }
}
