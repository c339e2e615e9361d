// Stand-in for the ByteDance.Union listener interfaces, with the members AdsController implements.
namespace ByteDance.Union
{
    public interface IRewardVideoAdListener
    {
        void OnError(int code, string message);

        void OnRewardVideoAdLoad(RewardVideoAd ad);

        void OnExpressRewardVideoAdLoad(ExpressRewardVideoAd ad);

        void OnRewardVideoCached();
    }

    public interface IRewardAdInteractionListener
    {
        void OnAdShow();

        void OnAdVideoBarClick();

        void OnAdClose();

        void OnVideoComplete();

        void OnVideoError();

        void OnRewardVerify(bool rewardVerify, int rewardAmount, string rewardName);
    }

    public interface IAppDownloadListener
    {
        void OnIdle();

        void OnDownloadActive(long totalBytes, long currBytes, string fileName, string appName);

        void OnDownloadPaused(long totalBytes, long currBytes, string fileName, string appName);

        void OnDownloadFailed(long totalBytes, long currBytes, string fileName, string appName);

        void OnDownloadFinished(long totalBytes, string fileName, string appName);

        void OnInstalled(string fileName, string appName);
    }

    /// <summary>
    /// This stub declares no callbacks, unlike the SDK interface, which reports the user's dislike
    /// choice.
    /// </summary>
    public interface IDislikeInteractionListener
    {
    }
}
