// Stand-in for the Appodeal ads SDK: an ad service, not rebuilt. A shown ad counts as watched to
// the end at once; a rewarded video reports that to the registered listener.
using UnityEngine;
using AppodealAds.Unity.Common;

namespace AppodealAds.Unity.Common
{
    public interface IRewardedVideoAdListener
    {
        void onRewardedVideoLoaded();
        void onRewardedVideoFailedToLoad();
        void onRewardedVideoShown();
        void onRewardedVideoFinished(int amount, string name);
        void onRewardedVideoClosed(bool finished);
    }
}

namespace AppodealAds.Unity.Api
{
    public static class Appodeal
    {
        public const int REWARDED_VIDEO = 128;
        public const int NON_SKIPPABLE_VIDEO = 256;

        static IRewardedVideoAdListener rewardedVideoListener;

        public static void setRewardedVideoCallbacks(IRewardedVideoAdListener _listener)
        {
            rewardedVideoListener = _listener;
        }

        /// <summary>
        /// Shows the ad; true when it was shown (and so watched to the end).
        /// </summary>
        public static bool show(int _adTypes)
        {
            Debug.Log("Appodeal: ad " + _adTypes + " shown and finished");
            if ((_adTypes & REWARDED_VIDEO) != 0 && rewardedVideoListener != null)
            {
                rewardedVideoListener.onRewardedVideoShown();
                rewardedVideoListener.onRewardedVideoFinished(1, "reward");
                rewardedVideoListener.onRewardedVideoClosed(true);
            }
            return true;
        }
    }
}
