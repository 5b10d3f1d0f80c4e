/*
 * GlobalConfig keeps static ad and user ID strings; ConfigLoader only holds a role info list
 * field.
 */
using UnityEngine;

public class GlobalConfig
{
    public static string SlotID = "YOUR_AD_SLOT_ID";
    public static string UserID = "YOUR_USER_ID";
    public static string AdsAppID = "YOUR_ADS_APP_ID";
}

public class ConfigLoader
{
    [HideInInspector]
    public RoleInfoList playerInfo;

    void Start()
    {
       
    }
}
