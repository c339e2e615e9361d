// Stand-in for the ByteDance.Union AdNative: an ad network that has a rewarded video ready at once.
namespace ByteDance.Union
{
    public sealed class AdNative
    {
        /// <summary>
        /// Loads and caches the video at once: OnRewardVideoAdLoad, then OnRewardVideoCached.
        /// </summary>
        public void LoadRewardVideoAd(AdSlot adSlot, IRewardVideoAdListener listener)
        {
            listener.OnRewardVideoAdLoad(new RewardVideoAd(adSlot));
            listener.OnRewardVideoCached();
        }
    }
}
