/*
 * Runs the end-of-round panel. Show(true) compares manager.goalNumber with the current stage's
 * Goal. On a clear it shows the stage's prize model and gold reward, moves manager.currentStage on
 * to the next stage, and animates the chapter progress bar with Jindu. On a miss it runs the Bushi
 * countdown, which offers a rewarded-ad revive before falling through to the settlement view. From
 * the reward view, Prize1 or Prize5 grants gold and calls SelectSkill, which either offers three
 * buff cards or restarts at once when a new chapter begins. Start must have run before Show(true),
 * because Show relies on the references Start caches.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ResultPanel : MonoBehaviour
{
    /// <summary>
    /// Looked up by object name in Start; every handler reads and writes game state through it.
    /// </summary>
    private GameManager manager;
    [SerializeField]
    public GameObject mote;
    [SerializeField]
    public GameObject moteBall;
    [SerializeField]
    public Hair bodyHair;
    [SerializeField]
    public GameObject[] ballModels;
    private GameObject jiangli;
    private GameObject jiesuan;
    private GameObject skill;
    private GameObject bushi;
    private GameObject jinduPrize;
    private Text goalText;
    private Text jinduText;
    private Text goldText;
    private Text gold5Text;
    private Text bigNum;
    private Text timeText;
    private Text jiesuanText1;
    private Text jiesuanText2;
    private Text jiesuan1;
    private Text jiesuan2;
    private Text jiesuan3;
    private Text prizeName;

    private Image timeImage;

    /// <summary>
    /// Seconds left on the revive countdown, decremented by Bushi.
    /// </summary>
    private float time;
    private Slider slider;
    private BuffCard buffCard1;
    private BuffCard buffCard2;
    private BuffCard buffCard3;
    /// <summary>
    /// Prize code of the stage just cleared, captured before currentStage advances; 1000-range
    /// codes are hairs, 2000-range codes are balls.
    /// </summary>
    private int EquipID;
    /// <summary>
    /// Base gold reward of the cleared stage; Prize5 pays five times this amount.
    /// </summary>
    private int goldNum;
    // Start is called before the first frame update
    void Start()
    {
        manager = GameObject.Find("GameManager").GetComponent<GameManager>();

        jiangli = transform.Find("jiangli").gameObject;
        // Button1 pays the reward once and Button pays it five times; their labels are filled from
        // the same amount in Show.
        jiangli.transform.Find("Button1").GetComponent<Button>().onClick.AddListener(Prize1);
        jiangli.transform.Find("Button").GetComponent<Button>().onClick.AddListener(Prize5);
        slider = jiangli.transform.Find("Slider").GetComponent<Slider>();

        jinduPrize = transform.Find("jinduPrize").gameObject;
        prizeName = jinduPrize.transform.Find("Text").GetComponent<Text>();
        jinduPrize.transform.Find("Button1").GetComponent<Button>().onClick.AddListener(PrizeButton1);
        jinduPrize.transform.Find("Button2").GetComponent<Button>().onClick.AddListener(PrizeButton2);

        goalText = jiangli.transform.Find("goal").GetComponent<Text>();
        jinduText = jiangli.transform.Find("Text1").GetComponent<Text>();
        goldText = jiangli.transform.Find("Button1").Find("gold").GetComponent<Text>();
        gold5Text = jiangli.transform.Find("Button").Find("Text").GetComponent<Text>();

        jiesuan = transform.Find("jiesuan").gameObject;
        mote.SetActive(false);
        moteBall.SetActive(false);
        skill = transform.Find("skill").gameObject;
        skill.transform.Find("BuffCard1").GetComponent<Button>().onClick.AddListener(Buff1);
        skill.transform.Find("BuffCard2").GetComponent<Button>().onClick.AddListener(Buff2);
        skill.transform.Find("BuffCard3").GetComponent<Button>().onClick.AddListener(Buff3);
        buffCard1 = skill.transform.Find("BuffCard1").GetComponent<BuffCard>();
        buffCard2 = skill.transform.Find("BuffCard2").GetComponent<BuffCard>();
        buffCard3 = skill.transform.Find("BuffCard3").GetComponent<BuffCard>();

        bushi = transform.Find("bushi").gameObject;
        bushi.transform.Find("Button").GetComponent<Button>().onClick.AddListener(BushiButton);
        bigNum = bushi.transform.Find("bigNum").GetComponent<Text>();
        timeText = bushi.transform.Find("Image").Find("Text").GetComponent<Text>();
        timeImage = bushi.transform.Find("Image").GetComponent<Image>();


        jiesuan.transform.Find("Button1").GetComponent<Button>().onClick.AddListener(Play);
        jiesuan.transform.Find("Button2").GetComponent<Button>().onClick.AddListener(Restart);
        jiesuanText1=jiesuan.transform.Find("Text1").GetComponent<Text>();
        jiesuanText2=jiesuan.transform.Find("Text2").GetComponent<Text>();
        jiesuan1=jiesuan.transform.Find("1").GetComponent<Text>();
        jiesuan2=jiesuan.transform.Find("2").GetComponent<Text>();
        jiesuan3=jiesuan.transform.Find("3").GetComponent<Text>();
    }





    void BushiButton()
    {
        // Revive is granted only through the ad callback OnFuhuo.
        BaseManager<ADSManager>.Instance.ShowRewardAd(CmdConst.AD_Fuhuo, OnFuhuo);
    }
    public void Show(bool b)
    {
        gameObject.SetActive(b);
        if (b)
        {
            if (manager.goalNumber >= manager.currentStage.Goal)
            {
                // Codes of 2000 and up select a ball model; lower codes are treated as hairs
                // offset by 1000.
                if (manager.currentStage.Prize >= 2000)
                {
                    moteBall.SetActive(true);
                    mote.SetActive(false);
                    for (int i = 0; i < ballModels.Length; i++)
                    {
                        // For example, Prize 2003 activates ballModels[3], hides the rest, and
                        // shows balls[3].Name.
                        if (i == manager.currentStage.Prize - 2000)
                        {
                            ballModels[i].SetActive(true);
                            prizeName.text = manager.ballList.balls[i].Name;
                        }
                        else
                        {
                            ballModels[i].SetActive(false);
                        }
                    }
                }
                else
                {
                    // Prize 1005, for example, dresses the model with hair 5 and names it from
                    // hairs[5].
                    bodyHair.SetHair(manager.currentStage.Prize - 1000);
                    prizeName.text = manager.hairList.hairs[manager.currentStage.Prize - 1000].Name;
                    mote.SetActive(true);
                    moteBall.SetActive(false);
                }

                goldNum = manager.currentStage.RewardAmount;
                gold5Text.text = (5 * manager.currentStage.RewardAmount).ToString();
                goldText.text = manager.currentStage.RewardAmount.ToString();

                goalText.text = manager.goalNumber.ToString();

                // The stage was cleared. The order below matters: every value read from
                // currentStage (prize, reward, PrizeValue, previous scene) must be taken before
                // currentStage moves to the next stage below.
                StageInfo nextStage = manager.GetStage(manager.currentStage.ChapterID,manager.currentStage.SceneID+1);
                //下一个关卡
                if (nextStage == null)
                {

                    // No next scene exists in this chapter, so the next chapter's first scene is
                    // used, wrapping to chapter 1 scene 1 after the last chapter; either way a new
                    // chapter begins, so chapter buffs are reset too.
                    nextStage = manager.GetStage(manager.currentStage.ChapterID + 1, 1);
                    if (nextStage == null)
                    {
                        nextStage = manager.GetStage(1, 1);
                    }
                    manager.carriedBuffs = new int[manager.buffs.buffList.Length];
                    manager.sceneBuffs.Clear();
                    manager.gameStatus.ChapterBuffs.Clear();
                }
                else
                {
                    // Still inside the chapter: only per-scene and carried buffs reset, and
                    // ChapterBuffs persists for the next skill pick.
                    manager.sceneBuffs.Clear();
                    manager.carriedBuffs = new int[manager.buffs.buffList.Length];
                }

                manager.gameStatus.PassScenePerDay++;
                //章节滚动条
                float min, max;
                min = 0;
                // The bar animates from the previous scene's PrizeValue to this one's, e.g. 0.4 to
                // 0.6 shows 40% to 60%; the first scene of a chapter starts at 0.
                if (manager.currentStage.SceneID > 1)
                {
                    min = manager.GetStage(manager.currentStage.ChapterID, manager.currentStage.SceneID - 1).PrizeValue;
                }
                max = manager.currentStage.PrizeValue;
                EquipID = manager.currentStage.Prize;
                // From here on currentStage is the next stage; SelectSkill, the Buff handlers and
                // the settlement all read it that way.
                manager.currentStage = nextStage;
                jiesuan.SetActive(false);
                jiangli.SetActive(true);
                skill.SetActive(false);
                bushi.SetActive(false);
                jinduPrize.SetActive(false);
                StartCoroutine(Jindu(min, max));
            }
            else
            {
                // Starting just under 4 makes the integer display read 3, 2, 1, and the loop ends
                // once time drops below 1.
                time = 3.999f;
                // Shows how many goal points were still missing.
                bigNum.text = (manager.currentStage.Goal - manager.goalNumber).ToString();
                jiesuan.SetActive(false);
                jiangli.SetActive(false);
                skill.SetActive(false);
                bushi.SetActive(true);
                jinduPrize.SetActive(false);
                StartCoroutine(Bushi());
            }
        }
    }
    void Buff1()
    {
        // Records the pick so SelectSkill counts it against the buff's limit, and saves the
        // upcoming stage as the progress point before restarting.
        manager.gameStatus.ChapterBuffs.Add(buffCard1.type);
        manager.gameStatus.ChapterID = manager.currentStage.ChapterID;
        manager.gameStatus.SceneID = manager.currentStage.SceneID;
        Restart();

    }

    void Buff2()
    {
        manager.gameStatus.ChapterBuffs.Add(buffCard2.type);
        manager.gameStatus.ChapterID = manager.currentStage.ChapterID;
        manager.gameStatus.SceneID = manager.currentStage.SceneID;
        Restart();
    }

    void Buff3()
    {   
        manager.gameStatus.ChapterBuffs.Add(buffCard3.type);
        manager.gameStatus.ChapterID = manager.currentStage.ChapterID;
        manager.gameStatus.SceneID = manager.currentStage.SceneID;
        Restart();
    }

    /// <summary>
    /// Hides the prize models and the reward view before moving to skill selection.
    /// </summary>
    void Prize1()
    {
        mote.SetActive(false);
        moteBall.SetActive(false);
        jiangli.SetActive(false);
        manager.AddGold(goldNum);
        SelectSkill();
    }

    void Prize5()
    {
        manager.AddGold(goldNum * 5);
        moteBall.SetActive(false);
        mote.SetActive(false);

        jiangli.SetActive(false);
        SelectSkill();
    }
    //选技能
    void SelectSkill()
    {
        // Unfreezes the player and clears the field before the next step.
        manager.player.playerProperty.freeze = false;
        manager.CleanField();
        
        // currentStage is already the next stage, so SceneID 1 means a chapter has just ended and
        // no buff is offered.
        if (manager.currentStage.SceneID != 1)
        {
            // The cleared stage is SceneID - 1 of this chapter; an entry above 0 in its buffs
            // array marks that buff index as offerable.
            int[] buffs = (int[])manager.GetStage(manager.currentStage.ChapterID, manager.currentStage.SceneID - 1).buffs.Clone();
            // buffsLeft holds how many more times each buff may be picked this chapter: BuffParam2
            // minus the picks already in ChapterBuffs.
            int[] buffsLeft = new int[manager.buffs.buffList.Length];
            for (int i = 0; i < manager.buffs.buffList.Length; i++)
            {
                buffsLeft[i] = manager.buffs.buffList[i].BuffParam2;
            }
            for (int i = 0; i < manager.gameStatus.ChapterBuffs.Count; i++)
            {
                // Each recorded BuffType is used directly as an index into buffList.
                buffsLeft[(int)manager.gameStatus.ChapterBuffs[i]]--;
            }

            //1
            int m = (int)(Random.value * 100f) % buffs.Length;
            // Scans cyclically from a random start for the first allowed index, e.g. with 5 buffs
            // and Random.value 0.37 the scan starts at 37 % 5 = 2; if nothing qualifies, the card
            // keeps its earlier type.
            for (int i = 0; i < buffs.Length; i++)
            {
                if (buffs[m] > 0 && buffsLeft[m] > 0)
                {
                    buffCard1.SetBuff((BuffType)m);
                    break;
                }
                else
                {
                    m = (m + 1) % buffs.Length;
                }
            }
            //2
            m = (int)(Random.value * 200f) % buffs.Length;
            for (int i = 0; i < buffs.Length; i++)
            {
                // Same scan, but also skips the first card's type so the cards differ.
                if (buffs[m] > 0 && m != (int)(buffCard1.type) && buffsLeft[m] > 0)
                {
                    buffCard2.SetBuff((BuffType)m);
                    break;
                }
                else {
                    m = (m + 1) % buffs.Length;
                }
            }
            //3
            m = (int)(Random.value * 300f) % buffs.Length;
            for (int i = 0; i < buffs.Length; i++)
            {
                if (buffs[m] > 0 && m != (int)(buffCard1.type) && m != (int)(buffCard2.type) && buffsLeft[m] > 0)
                {
                    buffCard3.SetBuff((BuffType)m);
                    break;
                }
                else
                {
                    m = (m + 1) % buffs.Length;
                }
            }

            // The player's card choice continues in Buff1, Buff2 or Buff3.
            skill.SetActive(true);
        }
        else
        {
            // Saves the new chapter start as progress, with no carried chapter buffs.
            manager.gameStatus.ChapterID = manager.currentStage.ChapterID;
            manager.gameStatus.SceneID = manager.currentStage.SceneID;
            manager.gameStatus.ChapterBuffs.Clear();
            Restart();
        }
    }

    void PrizeButton1()
    {
        // EquipID below 1999 is a hair code and below 2999 a ball code; this button stores 2 in
        // the matching unlock slot.
        if (EquipID < 1999)
        {
            manager.gameStatus.Hairs[EquipID - 1000] = 2;
        }
        else if (EquipID < 2999)
        {
            manager.gameStatus.Balls[EquipID - 2000] = 2;
        }
        jinduPrize.SetActive(false);
        jiangli.SetActive(true);
    }

    void PrizeButton2()
    {
        jinduPrize.SetActive(false);
        jiangli.SetActive(true);
        // Same as PrizeButton1 but stores 1.
        if (EquipID < 1999)
        {
            manager.gameStatus.Hairs[EquipID - 1000] = 1;
        }
        else if (EquipID < 2999)
        {
            manager.gameStatus.Balls[EquipID - 2000] = 1;
        }
        
    }
    /// <summary>
    /// Fires the camera's "Over" trigger, then lets the manager restart from the stored stage.
    /// </summary>
    void Restart()
    {
        manager.camAnimator.SetTrigger("Over");
        manager.Restart();
    }
    /// <summary>
    /// Retries from the settlement view with a fresh 90-second timer on the same currentStage,
    /// which did not advance on a miss.
    /// </summary>
    void Play()
    {
        manager.time = 90f;
        manager.player.ResetPlayer();
        manager.Play();
    }

    /// <summary>
    /// Each step waits 0.015 scaled seconds and removes 0.01, so going from 3.999 to below 1 takes
    /// about 300 steps rather than 3 seconds.
    /// </summary>
    IEnumerator Bushi()
    {
        while (time >= 1)
        {
            timeText.text = ((int)time).ToString();
            // The ring empties over the countdown, e.g. time 2.5 gives a fill of 0.5.
            timeImage.fillAmount = (time-1f) / 3f;
            yield return new WaitForSeconds(0.015f);
            time -= 0.01f;
        }
        // Reached once the countdown runs out without a revive; it resets scene buffs and shows
        // the settlement view with the goal and upgrade levels.
        if (time >0f)
        {
            manager.carriedBuffs = new int[manager.buffs.buffList.Length];
            manager.sceneBuffs.Clear();
            jiesuan.SetActive(true);
            jiesuanText1.text = manager.goalNumber.ToString();
            jiesuanText2.text = "/" + manager.currentStage.Goal.ToString();
            jiesuan1.text = manager.gameStatus.ShootSpeedUpLevel.ToString();
            jiesuan2.text = manager.gameStatus.MoveSpeedUpLevel.ToString();
            jiesuan3.text = manager.gameStatus.UniqueSkillLevel.ToString();
            jiangli.SetActive(false);
            skill.SetActive(false);
            bushi.SetActive(false);
            manager.CleanField();
            manager.player.playerProperty.freeze= false;
        }
        yield return null;
    }
    /// <summary>
    /// Uses unscaled waits, so a paused timeScale does not stall the bar.
    /// </summary>
    IEnumerator Jindu(float min, float max)
    {
        // When the previous scene's value is not below this one, the bar restarts from 0, e.g. a
        // previous 1.0 and current 0.2 animate 0% to 20%.
        if (max <= min)
        {
            min = 0;
        }
        // Hides both reward buttons so no reward can be claimed while the bar is still moving.
        jiangli.transform.Find("Button1").gameObject.SetActive(false);
        jiangli.transform.Find("Button").gameObject.SetActive(false);
        slider.value = min;
        yield return new WaitForSecondsRealtime(0.1f);
        // The bar moves 0.05 every 0.02 s of real time, so it is unaffected by timeScale. The loop
        // can overshoot max by up to one step, so the text is set to the exact target after it.
        while (slider.value < max)
        {
            jinduText.text = ((int)(slider.value * 100)).ToString() + "%";
            slider.value += 0.05f;
            yield return new WaitForSecondsRealtime(0.02f);
        }
        // A full bar shows the prize view in place of the reward view; PrizeButton1 or
        // PrizeButton2 then brings the reward view back.
        if (max >= 1)
        {
            jinduPrize.SetActive(true);
            jiangli.SetActive(false);
        }
        jinduText.text = ((int)(max * 100)).ToString() + "%";
        jiangli.transform.Find("Button1").gameObject.SetActive(true);
        jiangli.transform.Find("Button").gameObject.SetActive(true);
        yield return null;
    }

    /// <summary>
    /// Only a successful ad revives; otherwise the Bushi countdown keeps running to the settlement.
    /// </summary>
    void OnFuhuo(bool bRes)
    {
        if (bRes)
        {
            manager.time = 30;
            // Deactivating this object also stops the running Bushi coroutine, so the settlement
            // never appears after a revive.
            gameObject.SetActive(false);
            manager.freeze = false;
            manager.player.playerProperty.freeze = false;
            manager.playPanel.gameObject.SetActive(true);
        }
    }
}
