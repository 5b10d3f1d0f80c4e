/*
 * Turns SDK load results into RewardVideoLoad events. On success the ad gets an interaction
 * listener and is sent with true; on error, null is sent with false.
 */
using ByteDance.Union;
using UnityEngine;

public class RewardVideoAdListener : IRewardVideoAdListener
{
    public void OnError(int code, string message)
    {
        Debug.LogErrorFormat("激励视频加载错误：[{0}] {1}", code, message);
        BaseManager<EventManager>.Instance.DispatchEvent<bool, RewardVideoAd>(CmdConst.RewardVideoLoad, false, null);
    }

    public void OnRewardVideoAdLoad(RewardVideoAd ad)
    {
        ad.SetRewardAdInteractionListener(new RewardAdInteractionListener());
        BaseManager<EventManager>.Instance.DispatchEvent(CmdConst.RewardVideoLoad, true, ad);
    }

    public void OnRewardVideoCached()
    {
    }

    public void OnExpressRewardVideoAdLoad(ExpressRewardVideoAd ad)
    {
    }
}
