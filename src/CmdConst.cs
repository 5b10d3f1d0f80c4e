/// <summary>
/// String keys passed to the ad manager and the event manager, one per rewarded ad or event.
/// </summary>
public class CmdConst
{
    public const string RewardVideoLoad = "RewardVideoLoad";
    public const string AdClose = "AdClose";
    public const string AD_LiLiang = "AD_LiLiang";
    public const string AD_SuDu = "AD_SuDu";
    public const string AD_DaZhao = "AD_DaZhao";

    public const string AD_Lixianjiangli = "AD_Lixianjiangli";
    public const string AD_Mianfeijinbi = "AD_Mianfeijinbi";
    /// <summary>
    /// Prefix only: adding a stage number, as Advertising does, gives AD_Dakaimanghe_1 to _3 below.
    /// </summary>
    public const string AD_Dakaimanghe = "AD_Dakaimanghe_";
    public const string AD_Dakaimanghe_1 = "AD_Dakaimanghe_1";
    public const string AD_Dakaimanghe_2 = "AD_Dakaimanghe_2";
    public const string AD_Dakaimanghe_3 = "AD_Dakaimanghe_3";
    public const string AD_Jindujiangli = "AD_Jindujiangli";
    public const string AD_Jiesuozhuangban = "AD_Jiesuozhuangban";
    public const string AD_Fuhuo = "AD_Fuhuo";
    public const string AD_GuanQiaJieSuan = "AD_GuanQiaJieSuan";
    public const string AD_Renwufanbei = "AD_Renwufanbei";
    public const string AD_BuffReRoll = "AD_BuffReRoll";
}
