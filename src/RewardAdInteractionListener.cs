/*
 * Tracks whether the SDK verified a reward for the shown ad and reports it when the ad closes.
 */
using ByteDance.Union;
using UnityEngine;

public class RewardAdInteractionListener : IRewardAdInteractionListener
{
    private bool _isVerify;

    public void OnAdShow() { }

    public void OnAdVideoBarClick()
    {
        //点击了广告
    }

    /// <summary>
    /// Sends false if OnRewardVerify never ran; ADSManager.OnCloseAd handles the event.
    /// </summary>
    public void OnAdClose()
    {
        //关闭广告，变量代表是否获得奖励
        BaseManager<EventManager>.Instance.DispatchEvent(CmdConst.AdClose, _isVerify);

    }

    public void OnVideoComplete()
    {

    }

    public void OnVideoSkip()
    {

    }

    public void OnVideoError()
    {

    }

    public void OnRewardVerify(bool rewardVerify, int rewardAmount, string rewardName)
    {
        _isVerify = rewardVerify;
    }


}
