/*
 * Runs every character on the pitch: the user's player, AI opponents and teammates, and a
 * display-only model, all split by `type`. `Init` must run first: it finds the three body
 * variants, the collider and the GameManager, and sets up each type. For the player, `Update`
 * turns keyboard or touch input into `status`. `FixedUpdate` passes `status` to the animator and
 * the six mirror bodies, moves the player according to the playing animation, and `OnTriggerEnter`
 * shoots incoming balls back. AI roles chase their `target` ball or walk home in `FixedUpdate`. A
 * ball hit calls `Damage`, which can start `Dying`, then `Rebirth` and `Landing`. Buffs carried by
 * opponents fly to the player's `GetBuff` when the opponent dies.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One component per character; nearly every method first checks `type` and takes a separate branch
/// for the player, for AI roles or for the model.
/// </summary>
public class Role : MonoBehaviour
{
    [HideInInspector]
    public RoleType type;
    /// <summary>
    /// `BuffType.Normal` means nothing is carried. `CreateCarriedBuff` picks the buff and `Dying`
    /// hands it to the player.
    /// </summary>
    private BuffType carriedBuff;
    /// <summary>
    /// Icon shown above a carrying opponent under BuffCanvas. It is destroyed once its buff is
    /// given to the player or when a new roll gives nothing.
    /// </summary>
    private GameObject carriedBuffImage;
    private GameManager manager;
    /// <summary>
    /// Ball this AI role walks toward in `FixedUpdate`. It is cleared when the ball heads the wrong
    /// way along z or after the role shoots it.
    /// </summary>
    public Ball target;
    [HideInInspector]
    public Vector2 defenceArea;
    [HideInInspector]
    public Vector3 center;
    [HideInInspector]
    public List<Role> teammates;
    private bool IsTouchDown;
    private Vector3 LastMousePos;
    private Animator animator;
    /// <summary>
    /// Player movement code read by the animator: 1 when input points left, 2 right, 4 and 5 for
    /// the same with `runAddShoot`, 0 idle. It is also passed to `Ball.PlayerShoot`.
    /// </summary>
    private int status;
    /// <summary>
    /// AI health. `Damage` lowers it, `Update` picks the body variant by thirds of `MaxBlood`, and
    /// at zero or below `FixedUpdate` stops moving the role.
    /// </summary>
    private float blood;
    /// <summary>
    /// Nonzero only during a death flight. `Rebirth` resets it to zero, and `Dying` takes its
    /// random fly-at-camera branch only when it is zero.
    /// </summary>
    private float flySpeed;
    /// <summary>
    /// `Damage` stores the hit direction times the hit value here before starting `Dying`, which
    /// turns it into the flight direction.
    /// </summary>
    Vector3 flyDir = Vector3.zero;
    /// <summary>
    /// Euler rotation added to the body on each step of the death flight.
    /// </summary>
    Vector3 flyAngle = Vector3.zero;
    /// <summary>
    /// Three child variants "0", "1", "2" of "body". `Update` shows one per third of blood, and
    /// `Dying` forces variant 2.
    /// </summary>
    private GameObject[] body;
    private Transform body_trans;
    /// <summary>
    /// Facing that an AI role keeps while its Shoot animation plays. `OnTriggerEnter` sets it to
    /// the pass or shot direction.
    /// </summary>
    Vector3 forward;
    [SerializeField]
    public Texture[] teamShirt;
    [SerializeField]
    public GameObject hitCloude;
    [SerializeField]
    public GameObject landingCloud;
    [SerializeField]
    public GameObject buffBall1;
    [SerializeField]
    public GameObject buffBall2;
    [SerializeField]
    public GameObject buffBall3;
    [SerializeField]
    public GameObject getBuffCloud;
    [SerializeField]
    public GameObject upCloud;
    [SerializeField]
    public PlayerProperty playerProperty;
    [SerializeField]
    public List<Transform> mirrorBody;
    [SerializeField]
    public GameObject buffImage;
    [HideInInspector]
    public BoxCollider co;
    [SerializeField]
    public RoleInfo roleInfo;
    [SerializeField]
    public Hair[] bodyHair;

    //获得力量buff的图片
    List<float> imgPos;
    /// <summary>
    /// Buff index for each floating label, kept the same length as `imgPos`; `OnGUI` removes from
    /// both lists together.
    /// </summary>
    List<int> imgPosNum;

    // Start is called before the first frame update
    void Start()
    {
        // `Init` sets `manager` as well. It can be called before `Start` runs, and opponents need
        // `manager` inside `Init` for `CreateCarriedBuff`.
        manager = GameObject.Find("GameManager").GetComponent<GameManager>();
    }

    //创建携带的buff
    private void CreateCarriedBuff()
    {
        // Rolls whether this opponent carries anything. If the roll fails or no type has room, the
        // code falls through to `Normal` at the end.
        if (Random.value < roleInfo.BuffProbability)
        {
            // One slot per stage buff type. `roleInfo.Buff`, `carriedBuffs` and `buffList` are
            // indexed the same way, so each needs at least this many entries.
            int[] buffnum = new int[manager.currentStage.buffs.Length];
            int[] maxbuffnum = new int[manager.currentStage.buffs.Length];
            for (int i = 0; i < buffnum.Length; i++)
            {
                // A zero in `roleInfo.Buff` rules that type out for this role by leaving both
                // counters at 0.
                if (roleInfo.Buff[i] == 0)
                {
                    buffnum[i] = 0;
                    maxbuffnum[i] = 0;
                }
                else
                {
                    // `buffnum` is the stage's remaining budget for the type, less what living
                    // opponents already carry. `maxbuffnum` is the type's cap, `BuffParam2`, less
                    // the same carried count.
                    buffnum[i] = manager.currentStage.buffs[i] - manager.carriedBuffs[i];
                    maxbuffnum[i] = manager.buffs.buffList[i].BuffParam2 - manager.carriedBuffs[i];
                }
            }

            // Each chapter buff the player already has uses one unit of that type's cap; the cast
            // value must be a valid index.
            for (int i = 0; i < manager.gameStatus.ChapterBuffs.Count; i++)
            {
                maxbuffnum[(int)manager.gameStatus.ChapterBuffs[i]]--;
                
            }

            // Buffs collected in this scene count against both the stage budget and the cap.
            for (int i = 0; i < manager.sceneBuffs.Count; i++)
            {
                maxbuffnum[(int)manager.sceneBuffs[i]]--;
                buffnum[(int)manager.sceneBuffs[i]]--;
            }

            // Random start index for a wrap-around scan. Example: with 3 types and `Random.value`
            // 0.58, 58 % 3 = 1, so the order checked is 1, 2, 0.
            int id = (int)(Random.value * 100) % buffnum.Length;
            for (int i = 0; i < buffnum.Length; i++)
            {
                // The first type in scan order with both budget and cap left is chosen.
                if (buffnum[id] > 0 && maxbuffnum[id] > 0)
                {
                    // Counting it as carried makes the next opponent see one less. `GetBuff` gives
                    // the unit back when the buff is collected.
                    manager.carriedBuffs[id]++;
                    carriedBuff = (BuffType)id;
                    carriedBuffImage = Instantiate(buffImage, transform.position + new Vector3(0, 1.7f, 0), Quaternion.identity);
                    carriedBuffImage.SetActive(true);
                    // Parented to BuffCanvas rather than to the role; `Update` moves it each frame
                    // to stay 1.7 above the opponent.
                    carriedBuffImage.transform.parent = GameObject.Find("BuffCanvas").transform;
                    carriedBuffImage.transform.localScale = new Vector3(0.1f, 0.1f, 0.1f);
                    carriedBuffImage.transform.rotation = Quaternion.Euler(30, 0, 0);
                    carriedBuffImage.GetComponent<BuffImage>().SetBuff(carriedBuff, 0);
                    return;
                }
                id = (id + 1) % buffnum.Length;
            }
        }
        // Reached when the probability roll fails or every type is out of budget or cap. Any
        // leftover icon is removed.
        carriedBuff = BuffType.Normal;
        if (carriedBuffImage)
        {
            Destroy(carriedBuffImage);
        }
        
    }

    void FixedUpdate()
    {
        // Player branch: pauses when frozen or when the play panel is hidden; otherwise it moves
        // according to the animation state.
        if (type == RoleType.Player)
        {
            // Freezing stops both the main and mirror animators and skips all movement.
            if (playerProperty.freeze)
            {
                animator.speed = 0;
                for (int i = 0; i < 6; i++)
                {
                    mirrorBody[i].transform.Find("0").GetComponent<Animator>().speed = 0;
                }
                return;
            }
            // With the play panel hidden, the player is set idle and does not move.
            if (!manager.playPanel.gameObject.activeSelf)
            {
                animator.SetInteger("PlayerStatus", 0);
                return;
            }
            // Cleared on every step so the Shoot lean set below lasts only while Shoot plays.
            body_trans.rotation = Quaternion.Euler(Vector3.zero);
            // Power refills by 0.04 × `recoverSpeedUp` each fixed step. With `recoverSpeedUp` 1
            // this takes 2500 steps from 0 to 100; `AddPower` caps the value.
            AddPower(0.04f * playerProperty.recoverSpeedUp);
            // Move speed is base growth scaled by `moveSpeedUp`, plus the current level's growth,
            // plus shirt speed. Animation speed is that × 20 / scale, e.g. 0.06 × 20 / 1.5 = 0.8,
            // so larger bodies step more slowly.
            animator.speed = (manager.growthList.growth[0].MoveSpeedUp * playerProperty.moveSpeedUp + manager.growthList.growth[manager.gameStatus.MoveSpeedUpLevel].MoveSpeedUp + manager.shirtSpeed) * 20 / transform.localScale.x;
            for (int i = 0; i < 6; i++)
            {
                mirrorBody[i].transform.Find("0").transform.rotation = Quaternion.Euler(Vector3.zero);
                mirrorBody[i].transform.Find("0").GetComponent<Animator>().speed = (manager.growthList.growth[0].MoveSpeedUp * playerProperty.moveSpeedUp + manager.growthList.growth[manager.gameStatus.MoveSpeedUpLevel].MoveSpeedUp + manager.shirtSpeed) * 20 / transform.localScale.x;
            }

            // Writes to the animators only when `status` has changed.
            if (animator.GetInteger("PlayerStatus") != status)
            {
                animator.SetInteger("PlayerStatus", status);
                for (int i = 0; i < 6; i++)
                {
                    mirrorBody[i].transform.Find("0").GetComponent<Animator>().SetInteger("PlayerStatus", status);
                }
                if (mirrorBody[0].gameObject.activeSelf)
                {
                    mirrorBody[0].transform.Find("0").GetComponent<Animator>().SetInteger("PlayerStatus", status);
                    mirrorBody[1].transform.Find("0").GetComponent<Animator>().SetInteger("PlayerStatus", status);
                }
                if (mirrorBody[2].gameObject.activeSelf)
                {
                    mirrorBody[2].transform.Find("0").GetComponent<Animator>().SetInteger("PlayerStatus", status);
                    mirrorBody[3].transform.Find("0").GetComponent<Animator>().SetInteger("PlayerStatus", status);
                }
                if (mirrorBody[4].gameObject.activeSelf)
                {
                    mirrorBody[4].transform.Find("0").GetComponent<Animator>().SetInteger("PlayerStatus", status);
                    mirrorBody[5].transform.Find("0").GetComponent<Animator>().SetInteger("PlayerStatus", status);
                }
            }
            

            // Movement follows the animator state, not `status` directly. The player shifts by one
            // speed step each fixed step, with no delta-time factor; turn states move the same way
            // as runs.
            if (animator.GetCurrentAnimatorStateInfo(0).IsName("Left"))
            {
                transform.position -= new Vector3((manager.growthList.growth[0].MoveSpeedUp * playerProperty.moveSpeedUp + manager.growthList.growth[manager.gameStatus.MoveSpeedUpLevel].MoveSpeedUp + manager.shirtSpeed), 0, 0);
            }
            else if (animator.GetCurrentAnimatorStateInfo(0).IsName("TurnLeft"))
            {
                transform.position -= new Vector3((manager.growthList.growth[0].MoveSpeedUp * playerProperty.moveSpeedUp + manager.growthList.growth[manager.gameStatus.MoveSpeedUpLevel].MoveSpeedUp + manager.shirtSpeed), 0, 0);
            }
            else if (animator.GetCurrentAnimatorStateInfo(0).IsName("TurnRight"))
            {
                transform.position += new Vector3((manager.growthList.growth[0].MoveSpeedUp * playerProperty.moveSpeedUp + manager.growthList.growth[manager.gameStatus.MoveSpeedUpLevel].MoveSpeedUp + manager.shirtSpeed), 0, 0);
            }
            else if (animator.GetCurrentAnimatorStateInfo(0).IsName("Right"))
            {
                transform.position += new Vector3((manager.growthList.growth[0].MoveSpeedUp * playerProperty.moveSpeedUp + manager.growthList.growth[manager.gameStatus.MoveSpeedUpLevel].MoveSpeedUp + manager.shirtSpeed), 0, 0);
            }
            else if (animator.GetCurrentAnimatorStateInfo(0).IsName("Shoot"))
            {
                // While shooting, the body leans -45° for status 1 and 45° for status 2; every
                // other status leaves it straight.
                float f = 0f;
                if (status == 1)
                {
                    f = -45f;
                }
                else if (status == 2)
                {
                    f = 45f;
                }
                body_trans.rotation = Quaternion.Euler(new Vector3(0, f, 0));
                if (mirrorBody[0].gameObject.activeSelf)
                {
                    mirrorBody[0].transform.Find("0").transform.rotation = Quaternion.Euler(new Vector3(0, f, 0));
                    mirrorBody[1].transform.Find("0").transform.rotation = Quaternion.Euler(new Vector3(0, f, 0));
                }
                if (mirrorBody[2].gameObject.activeSelf)
                {
                    mirrorBody[2].transform.Find("0").transform.rotation = Quaternion.Euler(new Vector3(0, f, 0));
                    mirrorBody[3].transform.Find("0").transform.rotation = Quaternion.Euler(new Vector3(0, f, 0));
                }
                if (mirrorBody[4].gameObject.activeSelf)
                {
                    mirrorBody[4].transform.Find("0").transform.rotation = Quaternion.Euler(new Vector3(0, f, 0));
                    mirrorBody[5].transform.Find("0").transform.rotation = Quaternion.Euler(new Vector3(0, f, 0));
                }
            }

            // Keeps the player within ±`groundHalfWidth`, which `Init` sets to 3.46.
            if (transform.position.x > playerProperty.groundHalfWidth)
            {
                transform.position = new Vector3(playerProperty.groundHalfWidth, transform.position.y, transform.position.z);
            }
            else if (transform.position.x < -playerProperty.groundHalfWidth)
            {
                transform.position = new Vector3(-playerProperty.groundHalfWidth, transform.position.y, transform.position.z);
            }
        }
        else if (type == RoleType.Opponent || type == RoleType.Teammate)
        {
            // AI branch: stops when the manager freezes the game and does nothing while dead,
            // since `Dying` moves the body then.
            if (manager.freeze)
            {
                animator.speed = 0;
                return;
            }
            if (blood <= 0)
            {
                return;
            }

            // During the Shoot animation the role faces its shot direction and does not move.
            if (animator.GetCurrentAnimatorStateInfo(0).IsName("Shoot"))
            {
                transform.forward = forward;
                return;
            }
            else
            {
                // Opponents face -z and teammates +z whenever they are not shooting.
                if (type == RoleType.Opponent)
                {
                    transform.forward = new Vector3(0, 0, -1);
                }
                else if (type == RoleType.Teammate)
                {
                    transform.forward = new Vector3(0, 0, 1);
                }
            }
            Vector3 dir = Vector3.zero;
            float moveSpeed = roleInfo.MoveSpeed;
            if (target)
            {
                // An opponent drops a ball moving toward -z, and a teammate drops one moving
                // toward +z; the role skips this step.
                if ((target.velocity.z < 0 && type == RoleType.Opponent) || (target.velocity.z > 0 && type == RoleType.Teammate))
                {
                    target = null;
                    return;
                }
                if (target.transform.position.x > transform.position.x - roleInfo.MoveSpeed && target.transform.position.x < transform.position.x + roleInfo.MoveSpeed)
                {
                    transform.position = new Vector3(target.transform.position.x, transform.position.y, transform.position.z);
                }
                if (target.transform.position.z > transform.position.z - roleInfo.MoveSpeed && target.transform.position.z < transform.position.z + roleInfo.MoveSpeed)
                {
                    transform.position = new Vector3(transform.position.x, transform.position.y, target.transform.position.z);
                }
                dir = target.transform.position - transform.position;
            }
            else
            {
                // Without a target, the role stands still within 10 steps of home. Farther away,
                // it walks back at half speed.
                if (Vector3.Distance(center, transform.position) < roleInfo.MoveSpeed * 10) 
                {
                    dir = Vector3.zero;
                }
                else
                {
                    dir = center - transform.position;
                    moveSpeed *= 0.5f;
                }
            }
            // `Field[0]`/`[1]` are the x limits and `Field[2]`/`[3]` the z limits, as offsets from
            // `center`. Example: center.x 1, `Field[0]` -2, x -0.95, speed 0.1 moving left gives
            // -1.05 < -1, so the x part is dropped.
            if ((transform.position.x + dir.normalized.x * roleInfo.MoveSpeed < center.x + roleInfo.Field[0] && dir.normalized.x < 0) ||
                (transform.position.x + dir.normalized.x * roleInfo.MoveSpeed > center.x + roleInfo.Field[1] && dir.normalized.x > 0))
            {
                // Zeroing the x part also zeroes y; the z check below can then leave only x.
                dir = new Vector3(0, 0, dir.z);
            }
            if ((transform.position.z + dir.normalized.z * roleInfo.MoveSpeed < center.z + roleInfo.Field[2] && dir.normalized.z < 0) ||
                (transform.position.z + dir.normalized.z * roleInfo.MoveSpeed > center.z + roleInfo.Field[3] && dir.normalized.z > 0))
            {
                dir = new Vector3(dir.x, 0, 0);
            }
            // Normalising a zero vector gives zero, so a role holding still does not move.
            transform.position += dir.normalized * moveSpeed;
            // Run animation speed follows move speed and scale, e.g. 0.04 × 25 / 1.2 ≈ 0.83.
            animator.speed = moveSpeed * 25 / transform.localScale.x;
            // Opponents face -z, so their left and right codes are swapped compared with teammates
            // moving the same way on screen.
            if (dir.normalized.x < -0.5f)
            {
                animator.SetInteger("PlayerStatus", type == RoleType.Opponent ? 2 : 1);
            }
            else if (dir.normalized.x > 0.5f)
            {
                animator.SetInteger("PlayerStatus", type == RoleType.Opponent ? 1 : 2);
            }
            else
            {
                animator.SetInteger("PlayerStatus", 0);
            }
        }
    }

    //等级提升
    public void UpLevel()
    {
        // Plays the level-up particle effect at the role.
        ShowCloud(upCloud);
    }

    //玩家死亡协程
    IEnumerator Dying()
    {
        // Hides the `buffImage` object for the death.
        buffImage.SetActive(false);

        // The death always shows the variant-2 body playing status 3.
        body[0].SetActive(false);
        body[1].SetActive(false);
        body[2].SetActive(true);
        animator = body[2].GetComponent<Animator>();
        animator.SetInteger("PlayerStatus", 3);

        ShowCloud(hitCloude);
        // The collider becomes a trigger for the flight; `Landing` turns it back into a solid
        // collider.
        co.isTrigger = true;
        // About one death in five, and only when not already flying, the body flies toward the
        // camera at speed 15 with up to 15° of random spin per axis per step.
        if (Random.value > 0.8f && flySpeed == 0)
        {
            flyDir = Vector3.Normalize(manager.cam.transform.position - transform.position);
            flySpeed = 15f;
            flyAngle = new Vector3(Random.value, Random.value, Random.value) * 15;
        }
        else
        {
            // The hit direction is normalised and tipped upward, giving a length of at most 2. The
            // /8 term therefore stays far below 15, and the clamp gives a speed of 15.
            flyDir = Vector3.Normalize(flyDir) + new Vector3(0, 1, 0);
            flySpeed = Mathf.Min(Mathf.Max(flyDir.magnitude / 8, 15f), 25f);
            flyAngle = new Vector3(Random.value, Random.value, Random.value) * flySpeed;
        }
        // Only opponent deaths shake the camera and count toward `KillTotal`.
        if (type == RoleType.Opponent)
        {
            manager.ShakeCamera();
            manager.gameStatus.KillTotal++;
        }
        // Each 0.02 s realtime step adds 0.02 to `sec`. While the manager is frozen, `delay` grows
        // by the same amount, so frozen steps do not use up `RebirthTime`.
        float sec = 0;
        float delay = 0;
        while (sec < roleInfo.RebirthTime + delay)
        {
            if (manager.freeze)
            {
                delay += 0.02f;
            }
            sec += 0.02f;
            // At speed 15 the body moves 0.3 units along `flyDir` each step.
            transform.position += flyDir * flySpeed * 0.02f;
            body_trans.Rotate(flyAngle);
            // After 0.1 s, the dropped buff icon moves toward the player, and its step grows with
            // sec. When it comes within 0.2 or rises above the role, the player gets the buff and
            // the icon is removed; the role flies on.
            if (carriedBuffImage && sec > 0.1f)
            {
                Vector3 delta = manager.player.transform.position - carriedBuffImage.transform.position;
                // The icon's step grows with elapsed time, e.g. 0.5 s in it moves 0.2 units per
                // step.
                carriedBuffImage.transform.position += delta.normalized * sec * 0.4f;
                if(delta.magnitude < 0.2f || carriedBuffImage.transform.position.y > transform.position.y)
                {
                    manager.player.GetBuff(carriedBuff);
                    Destroy(carriedBuffImage);
                }
            }
            yield return new WaitForSecondsRealtime(0.02f);
        }

        // An icon that has not reached the player by the end of the flight gives its buff now.
        if (carriedBuffImage)
        {
            manager.player.GetBuff(carriedBuff);
            Destroy(carriedBuffImage);
        }

        // `Rebirth` starts `Landing`, which puts the role back at `center`.
        Rebirth();
        yield return null;
    }

    //复活
    public void Rebirth()
    {
        // Also used by `InitBuff` and `GetBuff` to bring a teammate onto the field.
        status = 0;
        flySpeed = 0;
        // The role cannot be hit until `Landing` touches down.
        co.isTrigger = true;
        // The coroutine runs up to its first wait right away, so the role is already at center + 8
        // before the rest of this method runs.
        StartCoroutine(Landing());
        if (type == RoleType.Opponent)
        {
            // Opponents face backward and roll a new carried buff on every rebirth.
            body_trans.rotation = Quaternion.Euler(new Vector3(0, 180, 0));
            CreateCarriedBuff();
        }
        else
        {
            body_trans.rotation = Quaternion.Euler(new Vector3(0, 0, 0));
        }
        // Full blood lets `Update` switch back to body 0 and lets `FixedUpdate` move the role
        // again.
        blood = roleInfo.MaxBlood;
    }

    //着陆，回到中间
    IEnumerator Landing()
    {
        // Falls from 8 with accelerating steps of 0.01, 0.02, …. After 37 steps it has dropped
        // 0.01 × 37 × 38 / 2 = 7.03, which is about 0.74 s realtime, to y 0.97.
        animator.SetInteger("PlayerStatus", 3);
        float t = 0;

        transform.position = center + new Vector3(0, 8, 0);

        while (transform.position.y >= 1)
        {
            t += 0.01f;
            transform.position -= new Vector3(0, t, 0);
            yield return new WaitForSecondsRealtime(0.02f);
        }
        // Snaps to the ground, because the last step ends below y 1.
        transform.position = new Vector3(transform.position.x, 0, transform.position.z);
        // The role can be hit again only once it has landed.
        co.isTrigger = false;

        animator.SetInteger("PlayerStatus", 0);
        ShowCloud(landingCloud);
        yield return null;
    }


    //更换衣服
    public void ChangePlayerShirt(int id)
    {
        if (type == RoleType.Player)
        {
            // A non-negative id is used as it is. -1 picks the first shirt whose
            // `gameStatus.Shirts` entry equals 3; if none does, the current shirt stays.
            if(id >= 0)
            {
                roleInfo.Shirt = id;
            }
            else
            {
                for(int i = 0; i < manager.gameStatus.Shirts.Count; i++)
                {
                    if (manager.gameStatus.Shirts[i] == 3)
                    {
                        roleInfo.Shirt = i;
                        break;
                    }
                }
            }
            // Repaints the shorts and sleeves on body 0 and on all six mirror bodies.
            body[0].transform.Find("duanku").GetComponent<SkinnedMeshRenderer>().material.SetTexture("_MainTex", teamShirt[roleInfo.Shirt]);
            body[0].transform.Find("duanxiu").GetComponent<SkinnedMeshRenderer>().material.SetTexture("_MainTex", teamShirt[roleInfo.Shirt]);


            for (int i = 0; i < 6; i++)
            {
                mirrorBody[i].transform.Find("0").Find("duanku").GetComponent<SkinnedMeshRenderer>().material.SetTexture("_MainTex", teamShirt[roleInfo.Shirt]);
                mirrorBody[i].transform.Find("0").Find("duanxiu").GetComponent<SkinnedMeshRenderer>().material.SetTexture("_MainTex", teamShirt[roleInfo.Shirt]);
            }
        }
    }

    //更换发型
    public void ChangePlayerHair(int id)
    {
        if (type == RoleType.Player)
        {
            // Same id rule as `ChangePlayerShirt`, using `gameStatus.Hairs`. All seven hair
            // entries always get the same style.
            if (id >= 0)
            {
                bodyHair[0].SetHair(id);
                bodyHair[1].SetHair(id);
                bodyHair[2].SetHair(id);
                bodyHair[3].SetHair(id);
                bodyHair[4].SetHair(id);
                bodyHair[5].SetHair(id);
                bodyHair[6].SetHair(id);
            }
            else
            {
                for (int i = 0; i < manager.gameStatus.Hairs.Count; i++)
                {
                    if (manager.gameStatus.Hairs[i] == 3)
                    {
                        bodyHair[0].SetHair(i);
                        bodyHair[1].SetHair(i);
                        bodyHair[2].SetHair(i);
                        bodyHair[3].SetHair(i);
                        bodyHair[4].SetHair(i);
                        bodyHair[5].SetHair(i);
                        bodyHair[6].SetHair(i);
                        break;
                    }
                }
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (type == RoleType.Player)
        {
            // The keyboard axis takes priority; touch is read only when the axis is zero. Any
            // input calls `SetTip(false)`, and no input calls `SetTip(true)`.
            if (Input.GetAxis("Horizontal") != 0)
            {
                manager.SetTip(false);
                // During a unique skill, the keyboard moves the player directly by 0.3 × speed
                // each frame, and `status` is left unchanged.
                if (playerProperty.doingUniqueSkill) 
                {
                    if(Input.GetAxis("Horizontal") > 0)
                    {
                        transform.position += new Vector3((manager.growthList.growth[0].MoveSpeedUp * playerProperty.moveSpeedUp + manager.growthList.growth[manager.gameStatus.MoveSpeedUpLevel].MoveSpeedUp + manager.shirtSpeed) * 0.3f, 0, 0);
                    }
                    else
                    {
                        transform.position -= new Vector3((manager.growthList.growth[0].MoveSpeedUp * playerProperty.moveSpeedUp + manager.growthList.growth[manager.gameStatus.MoveSpeedUpLevel].MoveSpeedUp + manager.shirtSpeed) * 0.3f, 0, 0);
                    }
                    return;
                }
                if (Input.GetAxis("Horizontal") > 0)
                {
                    status = playerProperty.runAddShoot ? 5 : 2;
                }
                else
                {
                    status = playerProperty.runAddShoot ? 4 : 1;
                }
            }
            else
            {
                if (Input.touchCount > 0)
                {
                    manager.SetTip(false);
                    // Maps the touch x from 0…`Screen.width` onto -half…+half. Example: width
                    // 1080, touch at 810, half 3.46 gives 0.75 × 6.92 - 3.46 = 1.73.
                    playerProperty.touchPosX = Input.GetTouch(0).position.x / Screen.width * playerProperty.groundHalfWidth * 2 - playerProperty.groundHalfWidth;
                    if (playerProperty.doingUniqueSkill)
                    {
                        // During a skill, the player jumps straight to the touch x.
                        transform.position = new Vector3(playerProperty.touchPosX, transform.position.y, transform.position.z);
                    }
                    else
                    {
                        // The dead zone is 0.01 × scale / speed, e.g. 0.01 × 1.5 / 0.05 = 0.3, so
                        // the player runs left only when the touch is more than 0.3 to its left.
                        if (playerProperty.touchPosX + 0.01f * transform.localScale.x / (manager.growthList.growth[0].MoveSpeedUp * playerProperty.moveSpeedUp + manager.growthList.growth[manager.gameStatus.MoveSpeedUpLevel].MoveSpeedUp + manager.shirtSpeed) < transform.position.x)
                        {
                            status = playerProperty.runAddShoot ? 4 : 1;
                        }
                        else if (playerProperty.touchPosX - 0.01f * transform.localScale.x / (manager.growthList.growth[0].MoveSpeedUp * playerProperty.moveSpeedUp + manager.growthList.growth[manager.gameStatus.MoveSpeedUpLevel].MoveSpeedUp + manager.shirtSpeed) > transform.position.x)
                        {
                            status = playerProperty.runAddShoot ? 5 : 2;
                        }
                        else if (playerProperty.touchPosX + (manager.growthList.growth[0].MoveSpeedUp * playerProperty.moveSpeedUp + manager.growthList.growth[manager.gameStatus.MoveSpeedUpLevel].MoveSpeedUp + manager.shirtSpeed) > transform.position.x && playerProperty.touchPosX - (manager.growthList.growth[0].MoveSpeedUp * playerProperty.moveSpeedUp + manager.growthList.growth[manager.gameStatus.MoveSpeedUpLevel].MoveSpeedUp + manager.shirtSpeed) < transform.position.x)
                        {
                            status = 0;
                        }
                    }
                }
                else
                {
                    // With no input at all the player stands idle.
                    manager.SetTip(true);
                    status = 0;
                }
            }
        }
        else if (type != RoleType.Model)
        {
            // Keeps a living opponent's carried icon 1.7 above its head.
            if(type == RoleType.Opponent && carriedBuff != BuffType.Normal && blood > 0)
            {
                carriedBuffImage.transform.position = transform.position + new Vector3(0, 1.7f, 0);
            }
            // The body variant tracks thirds of `MaxBlood`. With 9: above 6 shows body 0, above 3
            // shows body 1, below 3 shows body 2. At exactly 3 no branch matches and the current
            // body stays.
            if (blood > roleInfo.MaxBlood / 3.0 * 2)
            {
                if (!body[0].activeSelf)
                {
                    body[0].SetActive(true);
                    body[1].SetActive(false);
                    body[2].SetActive(false);
                    animator = body[0].GetComponent<Animator>();
                }
            }
            else if (blood > roleInfo.MaxBlood / 3.0)
            {
                if (!body[1].activeSelf)
                {
                    body[0].SetActive(false);
                    body[1].SetActive(true);
                    body[2].SetActive(false);
                    animator = body[1].GetComponent<Animator>();
                }
            }
            else if (blood < roleInfo.MaxBlood / 3.0)
            {
                if (!body[2].activeSelf)
                {
                    body[0].SetActive(false);
                    body[1].SetActive(false);
                    body[2].SetActive(true);
                    animator = body[2].GetComponent<Animator>();
                }
            }
        }
    }

    //显示特效
    private void ShowCloud(GameObject cloud)
    {
        // A null effect is ignored. Each effect appears 0.5 above the role and is destroyed after
        // its particle duration.
        if (cloud != null)
        {
            GameObject p = Instantiate(cloud);
            p.transform.position = transform.position + new Vector3(0, 0.5f, 0);
            // Only the buff-pickup effect is parented to the role, so it follows the player.
            if (cloud == getBuffCloud)
            {
                p.transform.parent = transform;
            }
            // The lifetime comes from a `ParticleSystem` on the root, or else on the first child.
            ParticleSystem particle = p.GetComponent<ParticleSystem>();
            if (particle != null)
            {
                Destroy(p, particle.main.duration);
            }
            else
            {
                ParticleSystem particle2 = p.transform.GetChild(0).GetComponent<ParticleSystem>();
                Destroy(p, particle2.main.duration);
            }
        }
    }

    //受伤
    public void Damage(float v, Vector3 dir)
    {
        // The player never takes damage here.
        if (type == RoleType.Player)
        {
            return;
        }
        // Uses the same z-direction rule as target dropping in `FixedUpdate`. An opponent ignores
        // balls moving toward -z, and a teammate ignores balls moving toward +z.
        if ((type == RoleType.Opponent && dir.z < 0) || (type == RoleType.Teammate && dir.z > 0))
        {
            return;
        }
        // A hit of value v costs (v - 1) / 10, with a floor of zero. Examples: speed 1 costs
        // nothing, speed 3 costs 0.2, Fire (200) costs 19.9, Gun (1000) costs 99.9.
        float b = blood - Mathf.Max(v - 1, 0) / 10f;
        // `Dying` starts only when blood goes from above zero to below zero, so a role that is
        // already dead is not killed twice.
        if (blood > 0 && b < 0)
        {
            // Stored so `Dying` can launch the body along the hit.
            flyDir = dir * v;
            StartCoroutine(Dying());
        }
        blood = b;
    }

    //发大招
    public void Fire()
    {
        // Power is exactly 100 only after the clamp in `AddPower` or a FullPower buff. The skill
        // flag blocks a second start while one is running.
        if (type == RoleType.Player && playerProperty.power == 100 && !playerProperty.doingUniqueSkill)
        {
            if (manager.gameStatus.Skill == UniqueSkill.Gun)
            {
                StartCoroutine(Gun());
            }
            else if (manager.gameStatus.Skill == UniqueSkill.FireBall)
            {
                StartCoroutine(FireBall());
            }
            else if (manager.gameStatus.Skill == UniqueSkill.SnowBall)
            {
                StartCoroutine(SnowBall());
            }
            // Power is emptied as soon as the skill starts.
            CleanPower();
        }
    }

    /// <summary>
    /// Only sets the skill flag for 5 scaled seconds. While it is set, `Update` moves the player
    /// directly.
    /// </summary>
    IEnumerator SnowBall()
    {
        playerProperty.doingUniqueSkill = true;
        yield return new WaitForSeconds(5);
        playerProperty.doingUniqueSkill = false;
    }

    /// <summary>
    /// Sets the skill flag for 5 scaled seconds. While it is set, `OnTriggerEnter` turns returned
    /// balls into Fire balls.
    /// </summary>
    IEnumerator FireBall()
    {
        playerProperty.doingUniqueSkill = true;
        yield return new WaitForSeconds(5);
        playerProperty.doingUniqueSkill = false;
    }

    //技能-火箭筒
    IEnumerator Gun()
    {
        // Fires `GunBall` shots from the current skill level, 0.5 scaled seconds apart. Each shot
        // spawns a ball at the player and one at each active mirror's x, so 3 shots with two
        // active pairs make 15 balls over 1.5 s.
        playerProperty.doingUniqueSkill = true;
        for (int i = 0; i < manager.growthList.growth[manager.gameStatus.UniqueSkillLevel].GunBall; i++)
        {
            for (int j = 0; j < 6; j++)
            {
                mirrorBody[j].transform.Find("0").GetComponent<Animator>().SetTrigger("Shoot");
            }
            animator.SetTrigger("Shoot");
            yield return new WaitForSeconds(0.08f);
            manager.CreateBall(transform.position, BallType.Gun);
            if (mirrorBody[0].gameObject.activeSelf)
            {
                manager.CreateBall(new Vector3(mirrorBody[0].transform.position.x, 0, 0), BallType.Gun);
                manager.CreateBall(new Vector3(mirrorBody[1].transform.position.x, 0, 0), BallType.Gun);
            }
            if (mirrorBody[2].gameObject.activeSelf)
            {
                manager.CreateBall(new Vector3(mirrorBody[2].transform.position.x, 0, 0), BallType.Gun);
                manager.CreateBall(new Vector3(mirrorBody[3].transform.position.x, 0, 0), BallType.Gun);
            }
            if (mirrorBody[4].gameObject.activeSelf)
            {
                manager.CreateBall(new Vector3(mirrorBody[4].transform.position.x, 0, 0), BallType.Gun);
                manager.CreateBall(new Vector3(mirrorBody[5].transform.position.x, 0, 0), BallType.Gun);
            }
            yield return new WaitForSeconds(0.42f);
        }
        playerProperty.doingUniqueSkill = false;
    }

    //碰撞检测
    void OnTriggerEnter(Collider other)
    {
        // Only colliders that carry a `Ball` matter.
        Ball collideBall = other.gameObject.GetComponent<Ball>();
        if (collideBall)
        {
            if (type == RoleType.Player)
            {
                if (collideBall.IsReady())
                {
                    if (collideBall.type == BallType.Gun)
                    {
                        // The player's own gun balls pass through the player.
                        return;
                    }
                    // For a ball moving faster than 0.1, `splitNum` extra balls are spawned at the
                    // player; this is 1 after `ResetPlayer`. They are Fire balls during the
                    // fire-ball skill.
                    if (collideBall.speed > 0.1)
                    {
                        for (int i = 0; i < playerProperty.splitNum; i++)
                        {
                            if (manager.gameStatus.Skill == UniqueSkill.FireBall && playerProperty.doingUniqueSkill)
                            {
                                manager.CreateBall(transform.position, BallType.Fire);
                            }
                            else
                            {
                                manager.CreateBall(transform.position, BallType.Normal);
                            }
                        }
                        // With `runAddShoot` the Shoot trigger is not fired, so the running
                        // animation keeps playing.
                        if (!playerProperty.runAddShoot)
                        {
                            animator.SetTrigger("Shoot");
                            for (int i = 0; i < 6; i++)
                            {
                                mirrorBody[i].transform.Find("0").GetComponent<Animator>().SetTrigger("Shoot");
                            }
                        }
                    }
                    // During the fire-ball skill the ball becomes Fire and is shot at 1.2 times
                    // speed. Otherwise it gets the normal shot.
                    if (playerProperty.doingUniqueSkill && manager.gameStatus.Skill == UniqueSkill.FireBall)
                    {
                        collideBall.type = BallType.Fire;
                        // Max speed is base growth scaled by `shootSpeedUp`, plus level growth,
                        // plus shirt strength; the minimum speed and decline rate come from the
                        // level. With `shootSpeedUp` 0 the base term drops out.
                        collideBall.PlayerShoot(status, (
                            manager.growthList.growth[0].MaxShootSpeed * playerProperty.shootSpeedUp + manager.growthList.growth[manager.gameStatus.ShootSpeedUpLevel].MaxShootSpeed + manager.shirtStrength) * 1.2f,
                            manager.growthList.growth[manager.gameStatus.ShootSpeedUpLevel].MinShootSpeed,
                            manager.growthList.growth[manager.gameStatus.ShootSpeedUpLevel].DeclineSpeed);
                    }
                    else
                    {
                        collideBall.PlayerShoot(status, (manager.growthList.growth[0].MaxShootSpeed * playerProperty.shootSpeedUp + manager.growthList.growth[manager.gameStatus.ShootSpeedUpLevel].MaxShootSpeed + manager.shirtStrength), manager.growthList.growth[manager.gameStatus.ShootSpeedUpLevel].MinShootSpeed, manager.growthList.growth[manager.gameStatus.ShootSpeedUpLevel].DeclineSpeed);
                    }
                }
            }
            else
            {
                // A dead role lets balls pass.
                if (blood < 0)
                {
                    return;
                }
                // Picks a value from 0 to `teammates.Count`: 0 means shoot, and k means pass to
                // `teammates[k-1]`. Example: 2 teammates with `Random.value` 0.47 gives 47 % 3 =
                // 2, so `teammates[1]`.
                int id = teammates.Count + 1;
                id = (int)(Random.value * 100 % id);
                // The ball must have a `Rigidbody`; its velocity is the hit direction passed to
                // `Damage`.
                Vector3 dir = other.gameObject.GetComponent<Rigidbody>().velocity;
                if (collideBall.type == BallType.Gun)
                {
                    // A gun ball always kills and is not returned.
                    Damage(1000, dir);
                    return;
                }
                Damage(collideBall.type == BallType.Fire ? 200 : collideBall.speed, dir);
                // The ball is moved onto the role before it is sent off again.
                collideBall.transform.position = transform.position;
                if (id > 0)
                {
                    if (type == RoleType.Opponent)
                    {
                        // An opponent passes only to a mate at lower z, and a teammate only to one
                        // at higher z. Otherwise it falls back to shooting with `id` 0.
                        if (teammates[id - 1].transform.position.z < transform.position.z)
                        {
                            Vector3 delta = teammates[id - 1].transform.position - collideBall.transform.position;
                            collideBall.SetVelocity(delta, roleInfo.MaxShootSpeed, roleInfo.MinShootSpeed, roleInfo.DeclineSpeed);
                            forward = delta;
                        }
                        else
                        {
                            id = 0;
                            forward = new Vector3(0, 0, -1);
                        }
                    }
                    else if (type == RoleType.Teammate)
                    {
                        if (teammates[id - 1].transform.position.z > transform.position.z)
                        {
                            Vector3 delta = teammates[id - 1].transform.position - collideBall.transform.position;
                            collideBall.SetVelocity(delta, roleInfo.MaxShootSpeed, roleInfo.MinShootSpeed, roleInfo.DeclineSpeed);
                            forward = delta;
                        }
                        else
                        {
                            id = 0;
                            forward = new Vector3(0, 0, 1);
                        }
                    }
                }
                if (id == 0)
                {
                    if (type == RoleType.Opponent)
                    {
                        // Opponents aim at the player and teammates at the goal. Each shot adds a
                        // random x offset in ±`ShootBais`.
                        Vector3 g = manager.player.transform.position - collideBall.transform.position + new Vector3(Random.value * 2 * roleInfo.ShootBais - roleInfo.ShootBais, 0, 0);
                        collideBall.SetVelocity(g, roleInfo.MaxShootSpeed, roleInfo.MinShootSpeed, roleInfo.DeclineSpeed);
                        forward = g;
                    }
                    else if (type == RoleType.Teammate)
                    {
                        Vector3 g = manager.goal.transform.position - collideBall.transform.position + new Vector3(Random.value * 2 * roleInfo.ShootBais - roleInfo.ShootBais, 0, 0);
                        collideBall.SetVelocity(g, roleInfo.MaxShootSpeed, roleInfo.MinShootSpeed, roleInfo.DeclineSpeed);
                        forward = g;
                    }
                }
                // `FixedUpdate` holds `forward` while Shoot plays. Clearing `target` keeps the
                // role from chasing the ball it just shot.
                animator.SetTrigger("Shoot");
                target = null;
            }
        }
    }

    //重置角色
    public void ResetPlayer()
    {
        // Restores the player's buff-free defaults, including the shirt picked by the -1 rule.
        ChangePlayerShirt(-1);
        playerProperty.freeze = false;
        playerProperty.shootSpeedUp = 0;
        playerProperty.moveSpeedUp = 0;
        playerProperty.bigBall = 1.5f;
        playerProperty.runAddShoot = false;
        playerProperty.bodySize = 1.5f;
        // Base collider width with no mirror pairs; each pair that `InitBuff` or `GetBuff`
        // switches on adds 0.86.
        co.size = new Vector3(0.43f, 1.0f, 0.55f);
        mirrorBody[0].gameObject.SetActive(false);
        mirrorBody[1].gameObject.SetActive(false);
        mirrorBody[2].gameObject.SetActive(false);
        mirrorBody[3].gameObject.SetActive(false);
        mirrorBody[4].gameObject.SetActive(false);
        mirrorBody[5].gameObject.SetActive(false);
        for (int i = 0; i < 6; i++)
        {
            mirrorBody[i].transform.Find("0").transform.localRotation = Quaternion.Euler(Vector3.zero);
        }
        body_trans.localRotation = Quaternion.Euler(Vector3.zero);
        playerProperty.splitNum = 1;
        playerProperty.power = 0;
        playerProperty.doingUniqueSkill = false;
        playerProperty.recoverSpeedUp = 1f;
        // Scale 1.5 matches the reset `bodySize`, so the shrink is not cut short.
        StartCoroutine(BiggerOrSmaller(1.5f));
        // Teammates are switched off and forgotten; buffs switch them back on through `Rebirth`.
        for (int j = 0; j < teammates.Count; j++)
        {
            teammates[j].transform.gameObject.SetActive(false);
        }
        teammates.Clear();
    }

    //初始化关卡里面的buff
    public void InitBuff()
    {
        // Applies the chapter's buffs with the same effects as `GetBuff`, but without the effect,
        // the scene record or the label. Values add to what `playerProperty` already holds.
        int mirrorPairs = 0;
        if (type == RoleType.Player)
        {
            for (int i = 0; i < manager.gameStatus.ChapterBuffs.Count; i++)
            {
                if (manager.gameStatus.ChapterBuffs[i] == BuffType.BigMan)
                {
                    playerProperty.bodySize += manager.buffs.buffList[(int)manager.gameStatus.ChapterBuffs[i]].BuffParam1;
                }
                else if (manager.gameStatus.ChapterBuffs[i] == BuffType.MirrorBody)
                {
                    // Any mirror buff after the third is ignored.
                    if (mirrorPairs == 0)
                    {
                        mirrorPairs = 1;
                        mirrorBody[0].gameObject.SetActive(true);
                        mirrorBody[1].gameObject.SetActive(true);
                        co.size = new Vector3(co.size.x + 0.86f, co.size.y, co.size.z);
                    }else if (mirrorPairs == 1)
                    {
                        mirrorPairs = 2;
                        mirrorBody[2].gameObject.SetActive(true);
                        mirrorBody[3].gameObject.SetActive(true);
                        co.size = new Vector3(co.size.x + 0.86f, co.size.y, co.size.z);
                    }
                    else if (mirrorPairs == 2)
                    {
                        mirrorPairs = 3;
                        mirrorBody[4].gameObject.SetActive(true);
                        mirrorBody[5].gameObject.SetActive(true);
                        co.size = new Vector3(co.size.x + 0.86f, co.size.y, co.size.z);
                    }

                }
                else if (manager.gameStatus.ChapterBuffs[i] == BuffType.ShootSpeedUp
                      || manager.gameStatus.ChapterBuffs[i] == BuffType.ShootSpeedUpMiddle
                      || manager.gameStatus.ChapterBuffs[i] == BuffType.ShootSpeedUpSuper)
                {
                    playerProperty.shootSpeedUp += manager.buffs.buffList[(int)manager.gameStatus.ChapterBuffs[i]].BuffParam1;
                }
                else if (manager.gameStatus.ChapterBuffs[i] == BuffType.MoveSpeedUp
                         || manager.gameStatus.ChapterBuffs[i] == BuffType.MoveSpeedUpMiddle
                        || manager.gameStatus.ChapterBuffs[i] == BuffType.MoveSpeedUpSuper)
                {
                    playerProperty.moveSpeedUp += manager.buffs.buffList[(int)manager.gameStatus.ChapterBuffs[i]].BuffParam1;
                }
                else if (manager.gameStatus.ChapterBuffs[i] == BuffType.Teammate)
                {
                    // Starts at a random teammate and takes the first inactive one in wrap-around
                    // order. If all are active, nothing happens.
                    int id = (int)(Random.value * 100) % manager.playerTeammates.Count;
                    for (int j = 0; j < manager.playerTeammates.Count; j++)
                    {
                        if (!manager.playerTeammates[id].transform.gameObject.activeSelf)
                        {
                            manager.playerTeammates[id].transform.gameObject.SetActive(true);
                            teammates.Add(manager.playerTeammates[id]);
                            manager.playerTeammates[id].Rebirth();
                            break;
                        }
                        id = (id + 1) % manager.playerTeammates.Count;
                    }
                }
                else if (manager.gameStatus.ChapterBuffs[i] == BuffType.Recover)
                {
                    playerProperty.recoverSpeedUp += manager.buffs.buffList[(int)manager.gameStatus.ChapterBuffs[i]].BuffParam1;
                }
                else if (manager.gameStatus.ChapterBuffs[i] == BuffType.FullPower)
                {
                    playerProperty.power = 100;
                }
                else if (manager.gameStatus.ChapterBuffs[i] == BuffType.Split)
                {
                    playerProperty.splitNum++;
                }
                else if (manager.gameStatus.ChapterBuffs[i] == BuffType.BigBall)
                {
                    playerProperty.bigBall += manager.buffs.buffList[(int)manager.gameStatus.ChapterBuffs[i]].BuffParam1;
                }
                else if (manager.gameStatus.ChapterBuffs[i] == BuffType.RunAddShoot)
                {
                    playerProperty.runAddShoot = true;
                }
            }
            // Body growth from BigMan buffs is animated once, after all of them are added.
            StartCoroutine(BiggerOrSmaller(playerProperty.bodySize));
        }
    }

    //清空技能能量槽
    public void CleanPower()
    {
        // Called by `Fire` once a skill starts.
        playerProperty.power = 0;
    }

    //增加技能能量槽
    public void AddPower(float i)
    {
        // At or above 100 the value is clamped and nothing is added. Below 100 the full amount is
        // added, e.g. 99.98 + 0.04 = 100.02, and the next call sets it back to exactly 100.
        if (playerProperty.power >= 100)
        {
            playerProperty.power = 100;
        }
        else
        {
            playerProperty.power += i;
        }
    }

    /// <summary>
    /// Returns the current power level.
    /// </summary>
    public float GetPower()
    {
        return playerProperty.power;
    }

    //获得buff
    public void GetBuff(BuffType type)
    {
        // Called on the player for a buff dropped by a dying opponent.
        ShowCloud(getBuffCloud);
        // Recording it in `sceneBuffs` counts it against later rolls in `CreateCarriedBuff`.
        // Giving back the carried unit lets other opponents carry that type again.
        manager.sceneBuffs.Add(type);
        manager.carriedBuffs[(int)type]--;
        // Starts a floating label for the new buff, drawn by `OnGUI`.
        imgPos.Add(0f);
        imgPosNum.Add((int)type);
        if (type == BuffType.BigMan)
        {
            // Grows from the size already aimed at, so a second buff during the growth still adds
            // its full step.
            playerProperty.bodySize += manager.buffs.buffList[(int)type].BuffParam1;
            StartCoroutine(BiggerOrSmaller(playerProperty.bodySize));
        }
        else if (type == BuffType.MirrorBody)
        {
            // Mirror pairs switch on in order 0-1, 2-3, 4-5. Each one widens the collider by 0.86.
            co = GetComponent<BoxCollider>();
            if (mirrorBody[0].gameObject.activeSelf)
            {
                if (mirrorBody[2].gameObject.activeSelf)
                {
                    mirrorBody[4].gameObject.SetActive(true);
                    mirrorBody[5].gameObject.SetActive(true);
                    co.size = new Vector3(co.size.x + 0.86f, co.size.y, co.size.z);
                }
                else
                {
                    mirrorBody[2].gameObject.SetActive(true);
                    mirrorBody[3].gameObject.SetActive(true);
                    co.size = new Vector3(co.size.x + 0.86f, co.size.y, co.size.z);
                }
            }
            else
            {
                mirrorBody[0].gameObject.SetActive(true);
                mirrorBody[1].gameObject.SetActive(true);
                co.size = new Vector3(co.size.x + 0.86f, co.size.y, co.size.z);
            }
        }
        else if (type == BuffType.Split)
        {
            playerProperty.splitNum++;
        }
        else if (type == BuffType.ShootSpeedUp
                      || type == BuffType.ShootSpeedUpMiddle
                      || type == BuffType.ShootSpeedUpSuper)
        {
            playerProperty.shootSpeedUp += manager.buffs.buffList[(int)type].BuffParam1;
        }
        else if (type == BuffType.MoveSpeedUp
                 || type == BuffType.MoveSpeedUpMiddle
                || type == BuffType.MoveSpeedUpSuper)
        {
            playerProperty.moveSpeedUp += manager.buffs.buffList[(int)type].BuffParam1;
        }
        else if (type == BuffType.Teammate)
        {
            // Same wrap-around teammate pick as in `InitBuff`.
            int id = (int)(Random.value * 100) % manager.playerTeammates.Count;
            for (int i = 0; i < manager.playerTeammates.Count; i++)
            {
                if (!manager.playerTeammates[id].transform.gameObject.activeSelf)
                {
                    manager.playerTeammates[id].transform.gameObject.SetActive(true);
                    teammates.Add(manager.playerTeammates[id]);
                    manager.playerTeammates[id].Rebirth();
                    break;
                }
                id = (id + 1) % manager.playerTeammates.Count;
            }
        }
        else if (type == BuffType.Recover)
        {
            playerProperty.recoverSpeedUp += manager.buffs.buffList[(int)type].BuffParam1;
        }
        else if (type == BuffType.FullPower)
        {
            playerProperty.power = 100;
        }
        else if (type == BuffType.BigBall)
        {
            playerProperty.bigBall += manager.buffs.buffList[(int)type].BuffParam1;
        }
        else if (type == BuffType.RunAddShoot)
        {
            playerProperty.runAddShoot = true;
        }
        // The play panel is told of every buff, whichever branch ran.
        manager.playPanel.AddBuff(type);
    }

    //获得buff特效
    private void OnGUI()
    {
        // Each label rises 1 pixel and grows on every `OnGUI` call; Unity can make several calls
        // per frame. Full size comes at 100. Example: at 50 the scale is 0.5 and the label is 0.15
        // × screen width wide.
        for(int i = 0; i<imgPos.Count; i++)
        {
            Vector2 pos = Camera.main.WorldToScreenPoint(transform.position);
            // The GUI origin is top-left, so the screen y from the camera is flipped.
            pos = new Vector2(pos.x, Screen.height - pos.y);

            float f = Mathf.Min(imgPos[i] / 100, 1f);
            GUI.DrawTexture(new Rect(pos.x - Screen.width * 0.15f * f, pos.y - Screen.width * 0.04f * f - imgPos[i], Screen.width * 0.3f * f, Screen.width * 0.08f * f), manager.allBuffText[imgPosNum[i]]);
            imgPos[i] += 1f;
        }
        // Labels past 200 are removed from the end backward, so indices stay valid, and both lists
        // are shortened together.
        for(int i = imgPos.Count - 1; i >= 0; i--)
        {
            if(imgPos[i] > 200)
            {
                imgPos.RemoveAt(i);
                imgPosNum.RemoveAt(i);
            }
        }
    }

    /// <summary>
    /// Scales linearly in 50 steps of 0.02 s realtime, about 1 s. Example: 1.5 to 2.0 adds 0.01 per
    /// step.
    /// </summary>
    IEnumerator BiggerOrSmaller(float f)
    {
        if (f != transform.localScale.x)
        {
            float delta = (f - transform.localScale.x) / 50;
            for (int i = 0; i < 50; i++)
            {
                // A newer size change takes over from the scale reached so far.
                if (f != playerProperty.bodySize)
                    yield break;
                transform.localScale += new Vector3(delta, delta, delta);
                yield return new WaitForSecondsRealtime(0.02f);
            }
        }
        animator.speed = (manager.growthList.growth[0].MoveSpeedUp * playerProperty.moveSpeedUp + manager.growthList.growth[manager.gameStatus.MoveSpeedUpLevel].MoveSpeedUp + manager.shirtSpeed) * 20 / transform.localScale.x;
        // The final snap removes the float drift of 50 additions.
        transform.localScale = new Vector3(f, f, f);
        yield return null;
    }

    public void Init(RoleInfo info, RoleType t)
    {
        // `OnGUI` reads these lists on every call, so they are created before any other setup.
        imgPos = new List<float>();
        imgPosNum = new List<int>();
        // Model roles get only body 0 at half animation speed and their shirt; both update loops
        // ignore them.
        if (t == RoleType.Model)
        {
            roleInfo = info;

            co = GetComponent<BoxCollider>();
            body_trans = transform.Find("body");
            body = new GameObject[3];
            body[0] = body_trans.transform.Find("0").gameObject;
            body[1] = body_trans.transform.Find("1").gameObject;
            body[2] = body_trans.transform.Find("2").gameObject;
            body[0].SetActive(true);
            body[1].SetActive(false);
            body[2].SetActive(false);

            manager = GameObject.Find("GameManager").GetComponent<GameManager>();
            animator = body[0].GetComponent<Animator>();
            animator.speed = 0.5f;
            type = t;
            teammates = new List<Role>();
            Debug.Log("shirt" + roleInfo.Shirt);
            body[0].transform.Find("duanku").GetComponent<SkinnedMeshRenderer>().material.SetTexture("_MainTex", teamShirt[roleInfo.Shirt]);
            body[1].transform.Find("duanku").GetComponent<SkinnedMeshRenderer>().material.SetTexture("_MainTex", teamShirt[roleInfo.Shirt]);
            body[0].transform.Find("duanxiu").GetComponent<SkinnedMeshRenderer>().material.SetTexture("_MainTex", teamShirt[roleInfo.Shirt]);
            return;
        }
        // Both multipliers are cleared for every non-model role, not only the player.
        playerProperty.shootSpeedUp = 0;
        playerProperty.moveSpeedUp = 0;
        roleInfo = info;

        co = GetComponent<BoxCollider>();
        body_trans = transform.Find("body");
        body = new GameObject[3];
        body[0] = body_trans.transform.Find("0").gameObject;
        body[1] = body_trans.transform.Find("1").gameObject;
        body[2] = body_trans.transform.Find("2").gameObject;
        body[0].SetActive(true);
        body[1].SetActive(false);
        body[2].SetActive(false);

        manager = GameObject.Find("GameManager").GetComponent<GameManager>();
        animator = body[0].GetComponent<Animator>();
        type = t;
        if (t == RoleType.Player)
        {
            forward = new Vector3(0, 0, 1);
            // The player has no ball detector. AI roles size theirs from `DetectRange`.
            Destroy(transform.Find("BallDetector").gameObject);
            playerProperty.groundHalfWidth = 3.46f;
            // Scale 1.5 matches the `bodySize` that `ResetPlayer` sets.
            transform.localScale = new Vector3(1.5f, 1.5f, 1.5f);
            ChangePlayerHair(-1);
            ChangePlayerShirt(-1);
        }
        else
        {
            // Random hairstyle 0 to 7, shared by the three body variants.
            int id = (int)(Random.value * 1000) % 8;
            bodyHair[0].SetHair(id);
            bodyHair[1].SetHair(id);
            bodyHair[2].SetHair(id);
            // Spawn point and home point are the same place.
            transform.position = center = new Vector3(info.Center[0], 0, info.Center[1]);
            transform.localScale = new Vector3(1.2f, 1.2f, 1.2f);
            gameObject.name = info.Name;
            blood = roleInfo.MaxBlood;
            transform.Find("BallDetector").GetComponent<BoxCollider>().size = new Vector3(info.DetectRange, 5.0f, info.DetectRange);
            forward = new Vector3(0, 0, type == RoleType.Opponent ? -1 : 1);

            if(t == RoleType.Opponent)
            {
                // `manager` is already set above, which `CreateCarriedBuff` needs.
                CreateCarriedBuff();
            }
        }
        gameObject.layer = 3;
        teammates = new List<Role>();
        // Shorts are painted on bodies 0 and 1, sleeves on body 0 only.
        body[0].transform.Find("duanku").GetComponent<SkinnedMeshRenderer>().material.SetTexture("_MainTex", teamShirt[roleInfo.Shirt]);
        body[1].transform.Find("duanku").GetComponent<SkinnedMeshRenderer>().material.SetTexture("_MainTex", teamShirt[roleInfo.Shirt]);
        body[0].transform.Find("duanxiu").GetComponent<SkinnedMeshRenderer>().material.SetTexture("_MainTex", teamShirt[roleInfo.Shirt]);
    }
}
