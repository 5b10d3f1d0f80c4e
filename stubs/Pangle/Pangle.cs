// Stand-in for the Pangle ad SDK (not the SDK itself): no network and no video. A requested
// rewarded video loads at once and, when shown, plays to its end and is rewarded; the NoAd switch
// makes the network have no ad to give.

namespace PangleBase
{
    public delegate void PangleInitializeCallBack(bool success, string message);

    public static class Pangle
    {
        public static void InitializeSDK(PangleInitializeCallBack callback)
        {
            callback(true, "ok");
        }
    }
}

namespace ByteDance.Union
{
    public static class SDK
    {
        /// <summary>The stand-in's switch: while it is on, every request fails with no ad.</summary>
        public static bool NoAd;

        public static AdNative CreateAdNative()
        {
            return new AdNative();
        }

        public static void RequestPermissionIfNecessary()
        {
        }
    }

    public enum AdOrientation
    {
        Horizontal
    }

    public sealed class AdSlot
    {
        public sealed class Builder
        {
            readonly AdSlot slot = new AdSlot();

            public Builder SetCodeId(string codeId) { return this; }
            public Builder SetSupportDeepLink(bool support) { return this; }
            public Builder SetImageAcceptedSize(int width, int height) { return this; }
            public Builder SetOrientation(AdOrientation orientation) { return this; }
            public AdSlot Build() { return slot; }
        }
    }

    public interface IRewardVideoAdListener
    {
        void OnError(int code, string message);
        void OnRewardVideoAdLoad(RewardVideoAd ad);
        void OnRewardVideoCached();
        void OnExpressRewardVideoAdLoad(ExpressRewardVideoAd ad);
    }

    public interface IRewardAdInteractionListener
    {
        void OnAdShow();
        void OnAdVideoBarClick();
        void OnAdClose();
        void OnVideoComplete();
        void OnVideoSkip();
        void OnVideoError();
        void OnRewardVerify(bool rewardVerify, int rewardAmount, string rewardName);
    }

    public interface IDislikeInteractionListener
    {
    }

    /// <summary>Wraps a dislike listener for the Java side; there is no Java side here.</summary>
    public sealed class DislikeInteractionCallback
    {
        public DislikeInteractionCallback(IDislikeInteractionListener listener)
        {
        }
    }

    public sealed class AdNative
    {
        public void LoadRewardVideoAd(AdSlot slot, IRewardVideoAdListener listener)
        {
            if (SDK.NoAd)
            {
                listener.OnError(20001, "没有广告");
                return;
            }
            listener.OnRewardVideoAdLoad(new RewardVideoAd());
            listener.OnRewardVideoCached();
        }
    }

    public sealed class RewardVideoAd
    {
        IRewardAdInteractionListener listener;

        public void SetRewardAdInteractionListener(IRewardAdInteractionListener listener)
        {
            this.listener = listener;
        }

        /// <summary>Plays the video to its end at once: shown, completed, rewarded, closed.</summary>
        public void ShowRewardVideoAd()
        {
            if (listener == null)
                return;
            listener.OnAdShow();
            listener.OnVideoComplete();
            listener.OnRewardVerify(true, 1, "奖励");
            listener.OnAdClose();
        }

        public void Dispose()
        {
        }
    }

    public sealed class ExpressRewardVideoAd
    {
    }
}
