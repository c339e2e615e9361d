// Stand-in for the ByteDance.Union RewardVideoAd: showing it plays the video to the end.
namespace ByteDance.Union
{
    public sealed class RewardVideoAd
    {
        readonly AdSlot adSlot;
        IRewardAdInteractionListener interactionListener;

        internal RewardVideoAd(AdSlot adSlot)
        {
            this.adSlot = adSlot;
        }

        public bool IsDownloaded { get; set; }

        public void SetRewardAdInteractionListener(IRewardAdInteractionListener listener)
        {
            interactionListener = listener;
        }

        /// <summary>
        /// The stand-in's video advertises no app, so there is no download to report.
        /// </summary>
        public void SetDownloadListener(IAppDownloadListener listener)
        {
        }

        /// <summary>
        /// Plays the video to the end: OnAdShow, OnVideoComplete, OnRewardVerify, OnAdClose.
        /// </summary>
        public void ShowRewardVideoAd()
        {
            interactionListener.OnAdShow();
            interactionListener.OnVideoComplete();
            interactionListener.OnRewardVerify(true, adSlot.rewardAmount, adSlot.rewardName);
            interactionListener.OnAdClose();
        }
    }
}
