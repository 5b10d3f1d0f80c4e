using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class RoleInfo
{
    public string Name;//名字
    /// <summary>
    /// Player position.
    /// </summary>
    public float[] Center;//球员位置
    public string Team;//所属球队
    public float MaxShootSpeed;//最大射门力量
    public float MinShootSpeed;//最小射门力量
    public float MoveSpeed;//移动速度
    public float DeclineSpeed;//射门力量衰减
    public float[] Field;//射门范围
    public float RebirthTime;//复活时间
    public float MaxBlood;//最大气血值
    public int Division;//分组
    public string[] Teammates;//队友
    public int[] Buff;//可携带Buff
    public float DetectRange;//目标感知范围
    public float ShootBais;//射门偏差
    public float BuffProbability;//携带BUFF的概率
    public int Shirt;//球衣
}
/// <summary>
/// Saved player progress. It has no Serializable attribute, unlike the other data classes here.
/// </summary>
public class GameStatus
{
    //球员信息
    public string Name;//名字
    public string Team;//球队
    public int ShootSpeedUpLevel;//射门强化
    public int MoveSpeedUpLevel;//移动强化
    public int UniqueSkillLevel;//大招等级
    public int Gold;//金币
    public int ChapterID;//开放章节
    public int SceneID;//开放关卡
    //装备
    public UniqueSkill Skill;//技能
    public List<BuffType> ChapterBuffs;//装备Buff
    //日期
    public int Year;
    public int Month;
    public int Day;
    public int Hour;
    public int Minute;
    public int Second;
    //数据统计
    public int PassScenePerDay;
    public int UpNumPerDay;
    public int OpenBoxPerDay;
    public int VideoNumPerDay;
    public int GoalNumPerDay;

    public int GoalNumTotal;
    public int KillTotal;
    public int UsedGoldTotal;
    //任务状态
    //0 不显示 1等待完成 2已完成
    public List<int> Tasks;
    //资源状态
    //0 不显示 1等待解锁 2已解锁 3装备中
    public List<int> Hairs;
    public List<int> Balls;
    public List<int> Shirts;
}
[System.Serializable]
public class RoleInfoList
{
    public RoleInfo player;
    public RoleInfo[] roles;
}
[System.Serializable]
public class BuffInfo
{
    public BuffType type;//BUFF类型
    public int Quality;//Buff品质
    public string ShortDesc;
    public string LongDesc;//长描述
    public string Pic;//图片
    //buff效果
    public float BuffParam1;
    public int BuffParam2;
}
[System.Serializable]
public class Buffs
{
    public BuffInfo[] buffList;
}
[System.Serializable]
public class StageInfo
{
    public int ChapterID;
    public int SceneID;
    public string Team;//球队
    public string StageName;//关卡名
    public string TeamFlag;//球队徽标
    public string Pic;//图片
    public int Goal;//目标进球
    /// <summary>
    /// Offline reward.
    /// </summary>
    public int OfflinePrize;//离线奖励 1小时 分钟
    public int RewardAmount;//通关奖励
    public int Prize;//连进奖金
    public float PrizeValue;//连进奖金概率
    public int[] buffs;//携带buff
    
}
[System.Serializable]
public class Stages
{
    public StageInfo[] stageList;
}
[System.Serializable]
public class Growth
{
    //射门速度提高
    public int ShootSpeedUpCost;//强化费用
    public float MaxShootSpeed;
    public float MinShootSpeed;
    public float DeclineSpeed;
    //移动速度提高
    public int MoveSpeedUpCost;//强化费用
    public float MoveSpeedUp;//增加速度
    //技能升级
    public int UniqueSkillCost;
    public int FireBall;
    public int GunBall;
}
[System.Serializable]
public class GrowthList
{
    public Growth[] growth;
}
[System.Serializable]
public class Task
{
    public int ID;
    public int Tab;//页签 1日常 2成就
    /// <summary>
    /// TaskCard also reads types 6 to 11 for achievements: chapters cleared, shirts, hairs, balls
    /// owned, kills and gold spent.
    /// </summary>
    public int Type;//任务类型 1关卡通关 2强化 3开宝箱 4看广告 5进球
    public string Desc;
    public float Param;//参数1 星级 品质 数值
    public int Aim;//目标
    public int RewardId;//奖励id 0金币 1随机球 2随机球衣 3随机发型
    public int RewardAmount;//奖励数量 每日任务为0
    /// <summary>
    /// For an achievement, the ID of the task that must be claimed first; 0 means it is open from
    /// the start.
    /// </summary>
    public int OpenCondition;//开放条件 成就任务有效
}
[System.Serializable]
public class TaskList
{
    public Task[] tasks;
}
[System.Serializable]
public class EquipStyle
{
    public int ID;
    public string Name;
    public string Desc;
    public string Source;
}
[System.Serializable]
public class HairList
{
    public EquipStyle[] hairs;
}
[System.Serializable]
public class BallList
{
    public EquipStyle[] balls;
}
[System.Serializable]
public class ShirtInfo
{
    public int ID;
    public string Name;
    public string Desc;
    public string Source;
    /// <summary>
    /// Must be 0, 1 or 2; ShirtPanel uses it as an array index and a tab index.
    /// </summary>
    public int Quality;
    public string TeamName;
    public float Speed;
    public float Strength;
}
[System.Serializable]
public class ShirtList
{
    public ShirtInfo[] shirts;
}
