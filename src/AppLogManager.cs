/*
 * Holds empty analytics hooks that GameManager calls on login and at each match start, and that
 * ADSManager calls when an ad is shown.
 */
using ByteDance.Union;
using UnityEngine;
using UnityEngine.UI;

public class AppLogManager : BaseManager<AppLogManager>
{
    public override void Init()
    {
    }
    public void BILogin()
    {
    }
    public void BILevelup(string value)
    {
    }
    public void BIOnAdButton(string buttonName)
    {
    }
}
