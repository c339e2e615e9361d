// Stand-in for the ByteDance.Union AdSlotType enum.
namespace ByteDance.Union
{
    public enum AdSlotType
    {
        Banner,
        InteractionAd,
        Splash,
        CachedSplash,
        Feed,
        RewardVideo,
        FullScreenVideo,
        DrawFeed,
    }
}
