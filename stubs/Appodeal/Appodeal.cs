// Stand-in for the Appodeal ads plug-in (its old 1.x Unity API). No ad network is here: an
// initialized ad type counts as loaded, and show() calls the registered listener as a shown ad
// would, printing one line.
using System;
using AppodealAds.Unity.Common;

namespace AppodealAds.Unity.Common
{
    public interface IInterstitialAdListener
    {
        void onInterstitialLoaded();
        void onInterstitialFailedToLoad();
        void onInterstitialShown();
        void onInterstitialClosed();
        void onInterstitialClicked();
    }

    public interface IVideoAdListener
    {
        void onVideoLoaded();
        void onVideoFailedToLoad();
        void onVideoShown();
        void onVideoFinished();
        void onVideoClosed();
        void onVideoClicked();
    }

    public interface IRewardedVideoAdListener
    {
        void onRewardedVideoLoaded();
        void onRewardedVideoFailedToLoad();
        void onRewardedVideoShown();
        void onRewardedVideoFinished(int amount, string name);
        void onRewardedVideoClosed();
    }
}

namespace AppodealAds.Unity.Api
{
    public static class Appodeal
    {
        // The reward set for the rewarded-video placement.
        public const int RewardAmount = 100;
        public const string RewardName = "coins";

        public const int INTERSTITIAL = 1;
        public const int VIDEO = 2;
        public const int REWARDED_VIDEO = 128;

        static int loadedTypes;
        static IInterstitialAdListener interstitialListener;
        static IVideoAdListener videoListener;
        static IRewardedVideoAdListener rewardedVideoListener;

        public static void initialize(string appKey, int adTypes)
        {
            // Ad types count as loaded as soon as they are initialized, and they stay loaded after
            // being shown. The real SDK loads each ad over the network after initialize, so
            // isLoaded can still be false then.
            loadedTypes |= adTypes;
        }

        public static void disableLocationPermissionCheck() { }

        public static void setInterstitialCallbacks(IInterstitialAdListener listener)
        {
            interstitialListener = listener;
        }

        public static void setVideoCallbacks(IVideoAdListener listener)
        {
            videoListener = listener;
        }

        public static void setRewardedVideoCallbacks(IRewardedVideoAdListener listener)
        {
            rewardedVideoListener = listener;
        }

        public static bool isLoaded(int adTypes)
        {
            return (loadedTypes & adTypes) != 0;
        }

        public static bool show(int adTypes)
        {
            if (!isLoaded(adTypes))
            {
                return false;
            }
            switch (adTypes)
            {
                case INTERSTITIAL:
                    Console.WriteLine("Ads: interstitial shown");
                    // The listener callbacks run one after another inside show(). The SDK calls
                    // them later, as the ad screen opens and closes.
                    interstitialListener?.onInterstitialShown();
                    interstitialListener?.onInterstitialClosed();
                    return true;
                case VIDEO:
                    Console.WriteLine("Ads: video shown");
                    videoListener?.onVideoShown();
                    videoListener?.onVideoFinished();
                    videoListener?.onVideoClosed();
                    return true;
                case REWARDED_VIDEO:
                    Console.WriteLine("Ads: rewarded video shown");
                    rewardedVideoListener?.onRewardedVideoShown();
                    rewardedVideoListener?.onRewardedVideoFinished(RewardAmount, RewardName);
                    rewardedVideoListener?.onRewardedVideoClosed();
                    return true;
            }
            return false;
        }
    }
}
