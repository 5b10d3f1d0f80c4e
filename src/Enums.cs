/// <summary>
/// Buff kinds, in the order of the Buffs data and of every per-buff array; Normal means no buff.
/// </summary>
public enum BuffType
{
    Normal,
    BigMan,//变大
    MirrorBody,//分身
    Split,//分裂球
    ShootSpeedUp,//射门速度
    ShootSpeedUpMiddle,
    ShootSpeedUpSuper,
    MoveSpeedUp,//移动速度
    MoveSpeedUpMiddle,
    MoveSpeedUpSuper,
    Teammate,//队友
    Recover,//能量恢复
    FullPower,//满能量
    BigBall,//大球
    RunAddShoot//跑动射门
}

public enum BallType
{
    Normal,
    Gun,//火箭筒
    Fire//火球
}

public enum RoleType
{
    Player,
    Opponent,
    Teammate,
    Model//展示模型
}

public enum UniqueSkill
{
    Gun,
    FireBall,
    SnowBall
}
