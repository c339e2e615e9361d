// Stand-in for the ByteDance.Union ExpressRewardVideoAd (named only in a listener signature).
namespace ByteDance.Union
{
    public sealed class ExpressRewardVideoAd
    {
    }
}
