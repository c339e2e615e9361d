/*
 * Manages one rewarded video ad from the ByteDance Union SDK and grants an in-game reward when a
 * viewing finishes. Start calls LoadAds, which builds an ad slot and asks the lazily created
 * AdNative to load. The nested load listener then stores the returned ad in rewardAd and marks it
 * downloaded once the SDK reports it cached. ShowAds plays the ad only when it is stored and
 * downloaded; otherwise it may start a new load, and it returns a status message. On completion,
 * package entry "2" gains 20 and isComplete is set; on close, a tip is queued, rewardAd is dropped
 * and the next ad is loaded.
 */
using UnityEngine;
using ByteDance.Union;
using System.Collections;

public class AdsController : UnitySingleton<AdsController>
{

    // 广告开关
    private bool adsIsOn = true;

    AdNative adNative;
    /// <summary>
    /// Set by the load listeners once an ad arrives and cleared in OnAdClose; null means no loaded
    /// ad is held, and LoadAds only sends a request while it is null.
    /// </summary>
    RewardVideoAd rewardAd;
    GameObject adsUi;
    /// <summary>
    /// Carries the result of the completion callback over to the close callback, so the tip appears
    /// only after a view that reached the end.
    /// </summary>
    private bool isComplete;

    public bool IsComplete { get => isComplete; set => isComplete = value; }
    public bool AdsIsOn { get => adsIsOn;}

    void Awake()
    {
        // Keeps this object alive across scene loads, so the listeners that hold a reference to it
        // keep pointing at a live controller while an ad loads or plays.
        DontDestroyOnLoad(gameObject);
    }

    // Start is called before the first frame update
    void Start()
    {
        //初始化广告
        LoadAds();
    }

    // Update is called once per frame
    void Update()
    {
    }

    //激励视频完成调用
    public void OnVideoComplete()
    {
        // The reward is added at completion time, before the ad closes, so closing it afterwards
        // cannot undo or repeat it.
        UnitySingleton<DataManager>.Instance.userData.packeageData["2"] += 20;
        // Read and reset by OnVideoClose; one completed view therefore yields exactly one tip.
        IsComplete = true;
    }
    //提示获得钻石
    IEnumerator GetDiamond()
    {
        // The 0.5 second wait delays the tip until after the ad has closed.
        yield return new WaitForSeconds(0.5f);
        UnitySingleton<TipsTextManager>.Instance.TipsText.Enqueue("获得钻石x20");
    }
    //激励视频关闭调用
    public void OnVideoClose()
    {
        // Closing without completion leaves the flag false, so no tip is shown; no reward was
        // added either, since only OnVideoComplete adds it.
        if (IsComplete)
        {
            IsComplete = false;
            // Started by name, which only works while GetDiamond stays a coroutine method on this
            // MonoBehaviour with exactly that name.
            StartCoroutine("GetDiamond");
        }

    }

    #region bytedance mobile
    /// <summary>
    /// Created on first use and then reused for every later load request.
    /// </summary>
    AdNative AdNative
    {
        get
        {
            if (adNative == null)
                adNative = SDK.CreateAdNative();
            return adNative;
        }
    }
    private void LoadAds()
    {
        string adId = "YOUR_REWARD_AD_CODE_ID";
        if (AdsIsOn)
        {
            
            // rewardAd stays null until OnRewardVideoAdLoad fires, so each call made before then
            // sends another request.
            if (rewardAd == null)
            {
                AdSlot adSlot = new AdSlot.Builder()
                    .SetCodeId(adId)
                    .SetSupportDeepLink(true)
                    .SetImageAcceptedSize(1080, 1920)
                    .SetRewardName("获取钻石") // 奖励的名称
                    .SetRewardAmount(50)  // 奖励的数量
                    .SetUserID(SystemInfo.deviceUniqueIdentifier)// 用户id,必传参数
                    .SetMediaExtra("media_extra") //附加参数，可选
                    .SetOrientation(AdOrientation.Vertical) //必填参数，期望视频的播放方向：AdOrientation.HORIZONTAL/ AdOrientation.VERTICAL
                    .Build();
                // The listener receives this controller so it can store the loaded ad in rewardAd.
                AdNative.LoadRewardVideoAd(adSlot, new RewardVideoAdListener(this));
            }

           
            
        }
    }
    /// <summary>
    /// Returns a status string for the caller to show. For example, with ads on and an ad stored
    /// but not yet cached, it returns the "not loaded, check network" message and plays nothing.
    /// </summary>
    public string ShowAds()
    {
        if (!AdsIsOn)
            return "广告未开启";
        if (rewardAd != null)
        {
            // IsDownloaded becomes true only in OnRewardVideoCached, so an ad that is loaded but
            // not yet cached is not played.
            if (rewardAd.IsDownloaded)
            {
                rewardAd.ShowRewardVideoAd();
                return "视频加载成功";
            }
            else
                return "视频未加载,请检查网络并稍等";
        }
        else
        {
            // With no stored ad, a new load is started and the caller is told to wait.
            LoadAds();
            return "视频未加载,请检查网络并稍等";
        }
    }

    /// <summary>
    /// Receives the load results. A loaded ad gets the interaction and download listeners attached
    /// before it is stored for ShowAds.
    /// </summary>
    private sealed class RewardVideoAdListener : IRewardVideoAdListener
    {
        private AdsController example;

        public RewardVideoAdListener(AdsController example)
        {
            this.example = example;
        }

        public void OnError(int code, string message)
        {
            Debug.LogError("OnRewardError: " + message);
        }

        public void OnRewardVideoAdLoad(RewardVideoAd ad)
        {
            Debug.Log("OnRewardVideoAdLoad");
            ad.SetRewardAdInteractionListener(new RewardAdInteractionListener(example));
            ad.SetDownloadListener(new AppDownloadListener(example));
            example.rewardAd = ad;
        }

        public void OnExpressRewardVideoAdLoad(ExpressRewardVideoAd ad)
        {

        }

        public void OnRewardVideoCached()
        {
            Debug.Log("OnRewardVideoCached");
            // The cached flag is only recorded when the load callback has already stored an ad;
            // otherwise this event is dropped.
            if (example.rewardAd != null)
                example.rewardAd.IsDownloaded = true;
        }
    }

    /// <summary>
    /// 激励视频广告交互
    /// </summary>
    private sealed class RewardAdInteractionListener : IRewardAdInteractionListener
    {
        private AdsController example;

        public RewardAdInteractionListener(AdsController example)
        {
            this.example = example;
        }

        public void OnAdShow()
        {
            Debug.Log("rewardVideoAd show");
        }

        public void OnAdVideoBarClick()
        {
            Debug.Log("rewardVideoAd bar click");
        }

        /// <summary>
        /// rewardAd must be cleared before LoadAds, because LoadAds sends no request while an ad is
        /// still stored.
        /// </summary>
        public void OnAdClose()
        {
            Debug.Log("rewardVideoAd close");
            example.rewardAd = null;
            example.OnVideoClose();
            example.LoadAds();
        }

        public void OnVideoComplete()
        {
            Debug.Log("rewardVideoAd complete");
            example.OnVideoComplete();
            
        }

        public void OnVideoError()
        {
            Debug.LogError("rewardVideoAd error");
        }

        public void OnRewardVerify(bool rewardVerify, int rewardAmount, string rewardName)
        {
            Debug.Log("verify:" + rewardVerify + " amount:" + rewardAmount +
                      " name:" + rewardName);
        }
    }

    /// <summary>
    /// Stores a loaded ad the same way as RewardVideoAdListener, but it logs nothing on error and
    /// never sets IsDownloaded when the ad is cached.
    /// </summary>
    private sealed class ExpressRewardVideoAdListener : IRewardVideoAdListener
    {
        private AdsController example;

        public ExpressRewardVideoAdListener(AdsController example)
        {
            this.example = example;
        }

        public void OnError(int code, string message)
        {
        }

        public void OnRewardVideoAdLoad(RewardVideoAd ad)
        {
            ad.SetRewardAdInteractionListener(new RewardAdInteractionListener(example));
            ad.SetDownloadListener(new AppDownloadListener(example));
            example.rewardAd = ad;
        }

        public void OnExpressRewardVideoAdLoad(ExpressRewardVideoAd ad)
        {
        }

        public void OnRewardVideoCached()
        {
            Debug.Log("OnExpressRewardVideoCached");
        }
    }

    /// <summary>
    /// Only logs the progress of app downloads started from the ad; it does not change any
    /// controller state.
    /// </summary>
    private sealed class AppDownloadListener : IAppDownloadListener
    {
        private AdsController example;

        public AppDownloadListener(AdsController example)
        {
            this.example = example;
        }

        public void OnIdle()
        {
        }

        public void OnDownloadActive(long totalBytes, long currBytes, string fileName, string appName)
        {
            Debug.Log("下载中，点击下载区域暂停");
        }

        public void OnDownloadPaused(long totalBytes, long currBytes, string fileName, string appName)
        {
            Debug.Log("下载暂停，点击下载区域继续");
        }

        public void OnDownloadFailed(long totalBytes, long currBytes, string fileName, string appName)
        {
            Debug.LogError("下载失败，点击下载区域重新下载");
        }

        public void OnDownloadFinished(long totalBytes, string fileName, string appName)
        {
            Debug.Log("下载完成，点击下载区域重新下载");
        }

        public void OnInstalled(string fileName, string appName)
        {
            Debug.Log("安装完成，点击下载区域打开");
        }
    }

    #endregion
}
