/*
 * Loads and shows rewarded video ads through the Pangle SDK and reports each result to callers.
 * Init registers load and close handlers with EventManager, then starts the SDK, whose completion
 * callback requests the first ad. RewardVideoAdListener raises the load event, which stores the ad
 * here. ShowRewardAd plays it and keeps its key and optional callback. The close event disposes
 * the ad, reports the reward flag, counts a verified view in GameManager's daily status and
 * requests the next ad.
 */
using System;
using ByteDance.Union;
using PangleBase;
using UnityEngine;
using UnityEngine.UI;

public class ADSManager : BaseManager<ADSManager>
{
    private string _adKey;

    private GameManager _gameManager;

    private AdNative _adNative;
    private RewardVideoAd _rewardVideoAd;

    /// <summary>
    /// Creates the native loader on first use, but the permission request runs on every access, not
    /// only the first.
    /// </summary>
    private AdNative adNative
    {
        get
        {
            if (_adNative == null)
            {
                _adNative = SDK.CreateAdNative();
            }
            SDK.RequestPermissionIfNecessary();
            return _adNative;
        }
    }

    public RewardVideoAd rewardVideoAd
    {
        get
        {
            return _rewardVideoAd;
        }
        set
        {
            _rewardVideoAd = value;
        }
    }

    private Action<bool> _callBack;

    public override void Init()
    {
        //添加事件监听
        BaseManager<EventManager>.Instance.AddEventListener<bool, RewardVideoAd>(CmdConst.RewardVideoLoad, OnLoadRewardAd);
        BaseManager<EventManager>.Instance.AddEventListener<bool>(CmdConst.AdClose, OnCloseAd);

        // The SDK starts only after both listeners are registered, so the first load result,
        // requested from OnSDKInitialized, has a handler.
        Pangle.InitializeSDK(OnSDKInitialized);
    }
    static void OnSDKInitialized(bool success, string message)
    {
        Debug.Log("```````初始化广告模块``````" + success + "-----" + message);
        BaseManager<ADSManager>.Instance.LoadRewardVideoAd();
    }
    public void SetGameManager(GameManager mgr)
    {
        _gameManager = mgr;
    }

    //广告相关方法
    public void LoadRewardVideoAd()
    {
        // Only one loaded ad is held at a time; OnCloseAd clears it before requesting the next.
        if (rewardVideoAd != null)
        {
            return;
        }

        AdSlot slot = new AdSlot.Builder()
            .SetCodeId(GlobalConfig.SlotID)
            .SetSupportDeepLink(true)
            //宽高单位为像素
            .SetImageAcceptedSize(1920, 1080)
            //设置广告方向
            .SetOrientation(AdOrientation.Horizontal)
            .Build();



        adNative.LoadRewardVideoAd(slot, new RewardVideoAdListener());

    }

    //提供对外的展示广告方法
    public void ShowRewardAd(string strParam)
    {
        // With no ad ready, the caller gets false through both the callback and its named event,
        // and a new ad is requested, since a failed load is not retried by itself.
        if (rewardVideoAd == null)
        {
            if (_callBack != null)
            {
                _callBack.Invoke(false);
                _callBack = null;
            }
            BaseManager<EventManager>.Instance.DispatchEvent(strParam, false);
            LoadRewardVideoAd();
            return;
        }

        // The key is kept so OnCloseAd can dispatch the result under the same event name.
        _adKey = strParam;

        rewardVideoAd.ShowRewardVideoAd();

        BaseManager<AppLogManager>.Instance.BIOnAdButton(strParam);
    }

    public void ShowRewardAd(string strParam, Action<bool> callback)
    {
        // The callback is stored before showing. It is invoked once, either right away with false
        // when no ad is ready or later on close, and then cleared.
        _callBack = callback;
        ShowRewardAd(strParam);
    }

    private void OnLoadRewardAd(string key, bool success, RewardVideoAd rewardAd)
    {
        if (!success)
        {
            return;
        }
        rewardVideoAd = rewardAd;
    }

    private void OnCloseAd(string key, bool isVerify)
    {
        if (rewardVideoAd != null)
        {
            rewardVideoAd.Dispose();
            rewardVideoAd = null;
        }

        if (_callBack != null)
        {
            _callBack.Invoke(isVerify);
            _callBack = null;
        }

        BaseManager<EventManager>.Instance.DispatchEvent(_adKey, isVerify);

        LoadRewardVideoAd();

        if (isVerify)
        {
            _gameManager.gameStatus.VideoNumPerDay++;
        }
    }

}
