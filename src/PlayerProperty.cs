/// <summary>
/// The player's match state: buffs, power and movement limits; Role.ResetPlayer restores it.
/// </summary>
[System.Serializable]
public class PlayerProperty
{
    public bool freeze;//冻结 不能动
    public float power;//大招能量 满值100
    public float groundHalfWidth;//场地半宽
    public float touchPosX;//触摸位置
    public bool doingUniqueSkill;//正在放大招
    public float shootSpeedUp;//射门速度加成
    public float moveSpeedUp;//移动速度加成
    public float recoverSpeedUp;//能量恢复速度
    public float bigBall;//球的大小
    public bool runAddShoot;//跑动射门
    public float bodySize;//体型
    public int splitNum;//每次射门分裂的球数
}
