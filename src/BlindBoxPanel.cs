/*
 * Runs a three-stage blind box screen. The player opens a box for 1000 gold or by watching a
 * rewarded ad, and a random shirt is drawn with quality odds tied to the current stage. The result
 * panel appears after a 2.5 second delay, with the shirt shown on a model. The stage field drives
 * the whole flow: Show sets which panel is visible for it, Advertising puts it in the ad key,
 * OnAdRes picks the odds from it, and Close1 or PutOn advances it after each draw. Init wires
 * buttons, labels and the ad result listeners once, so every entry point calls it first.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BlindBoxPanel : MonoBehaviour
{
    /// <summary>
    /// panel[0] is shown at stage 1, panel[1] at stages 2 and 3, and panel[2] holds the draw
    /// result; Close hides all three.
    /// </summary>
    [SerializeField]
    public GameObject[] panel;
    /// <summary>
    /// Six glow objects used in pairs by RandShirt: 0 and 1 for quality 0, 2 and 3 for quality 1, 4
    /// and 5 for quality 2.
    /// </summary>
    [SerializeField]
    public GameObject[] imgShine;
    /// <summary>
    /// Model that RandShirt re-initialises with the drawn shirt so the player sees it worn.
    /// </summary>
    [SerializeField]
    public Role role;
    /// <summary>
    /// Container for the model display; visible from the draw until the result panel is closed.
    /// </summary>
    [SerializeField]
    public GameObject mote;

    /// <summary>
    /// Also the run-once flag for Init: it stays null until Init has run.
    /// </summary>
    GameManager manager;
    FreeGoldPanel freeGoldPanel;
    Text jinbi;
    Text gold;
    /// <summary>
    /// Shirt name label on the result panel; this field hides the component's inherited name
    /// member.
    /// </summary>
    Text name;
    Text up;
    GameObject imgNew;
    Transform box;
    Transform box1;
    /// <summary>
    /// Result panel buttons: 0 puts the shirt on, 1 and 2 both close; RandShirt shows 0 and 1 for a
    /// new shirt and only 2 for a duplicate.
    /// </summary>
    GameObject[] btn;
    /// <summary>
    /// Last drawn shirt; PutOn and Close1 read it, so they depend on a draw having happened.
    /// </summary>
    ShirtInfo shirt;
    /// <summary>
    /// Current stage, 1 to 3; higher stages raise the odds of better quality.
    /// </summary>
    int stage;
    /// <summary>
    /// Per-step scale change for the pulsing boxes; FixedUpdate flips its sign at the 1.0 and 1.1
    /// limits.
    /// </summary>
    float dirButton;

    /// <summary>
    /// Guarded by manager so it runs once, even though Start, Show and Close all call it; Show or
    /// Close can arrive before Start when the panel begins inactive, since Unity runs Start only
    /// once the object is active.
    /// </summary>
    void Init()
    {
        if (!manager)
        {
            btn = new GameObject[3];
            mote.gameObject.SetActive(false);
            freeGoldPanel = GameObject.Find("Canvas").transform.Find("FreeGoldPanel").GetComponent<FreeGoldPanel>();
            manager = GameObject.Find("GameManager").GetComponent<GameManager>();
            box = transform.Find("Panel2").Find("Box");
            box1 = transform.Find("Panel1").Find("Box");
            transform.Find("Panel1").Find("CloseButton").GetComponent<Button>().onClick.AddListener(Close);
            transform.Find("Panel1").Find("Button1").GetComponent<Button>().onClick.AddListener(Open1000);
            transform.Find("Panel1").Find("Button2").GetComponent<Button>().onClick.AddListener(Advertising);
            transform.Find("Panel2").Find("Button1").GetComponent<Button>().onClick.AddListener(Advertising);
            transform.Find("Panel2").Find("Button2").GetComponent<Button>().onClick.AddListener(Close2);
            transform.Find("Panel3").Find("Button2").GetComponent<Button>().onClick.AddListener(Close1);
            transform.Find("Panel3").Find("Button3").GetComponent<Button>().onClick.AddListener(Close1);
            transform.Find("Panel3").Find("Button1").GetComponent<Button>().onClick.AddListener(PutOn);

            btn[0] = transform.Find("Panel3").Find("Button1").gameObject;
            btn[1] = transform.Find("Panel3").Find("Button2").gameObject;
            btn[2] = transform.Find("Panel3").Find("Button3").gameObject;

            jinbi = transform.Find("Panel1").Find("jinbi").Find("Text").GetComponent<Text>();
            gold = transform.Find("Panel3").Find("Gold").GetComponent<Text>();
            name = transform.Find("Panel3").Find("Text").GetComponent<Text>();
            up = transform.Find("Panel2").Find("up").GetComponent<Text>();
            imgNew = transform.Find("Panel3").Find("new").gameObject;

            dirButton = 0.003f;

            // One handler takes all three stage keys; it chooses the odds from stage, not from the
            // key, and OnDestroy removes these listeners.
            BaseManager<EventManager>.Instance.AddEventListener<bool>(CmdConst.AD_Dakaimanghe_1, OnAdRes);
            BaseManager<EventManager>.Instance.AddEventListener<bool>(CmdConst.AD_Dakaimanghe_2, OnAdRes);
            BaseManager<EventManager>.Instance.AddEventListener<bool>(CmdConst.AD_Dakaimanghe_3, OnAdRes);
        }
    }

    /// <summary>
    /// Bound to the second button of the stage 2/3 panel: drops back to stage 1 without drawing.
    /// </summary>
    void Close2()
    {
        stage = 1;
        Show(stage);
    }

    /// <summary>
    /// Closing the result: a quality 2 shirt or finishing stage 3 resets to stage 1, otherwise the
    /// next stage is offered; for example, a quality 0 shirt at stage 1 leads to Show(2).
    /// </summary>
    void Close1()
    {
        panel[2].SetActive(false);
        mote.gameObject.SetActive(false);
        if(stage < 3 && shirt.Quality != 2)
        {
            stage++;
            Show(stage);
        }else
        {
            stage = 1;
            Show(stage);
        }
    }

    /// <summary>
    /// Sets every shirt in state 3 back to 2 so only the chosen one ends up in state 3 and worn by
    /// the player, then advances the stage the same way Close1 does.
    /// </summary>
    void PutOn()
    {
        for(int i = 0; i < manager.gameStatus.Shirts.Count; i++)
        {
            if(manager.gameStatus.Shirts[i] == 3)
            {
                manager.gameStatus.Shirts[i] = 2;
            }
        }
        manager.gameStatus.Shirts[shirt.ID] = 3;
        manager.player.ChangePlayerShirt(shirt.ID);
        panel[2].SetActive(false);
        mote.gameObject.SetActive(false);
        if (stage < 3 && shirt.Quality != 2)
        {
            stage++;
            Show(stage);
        }
        else
        {
            stage = 1;
            Show(stage);
        }
    }

    /// <summary>
    /// Paid open at the stage 1 odds (85, 95); with under 1000 gold it opens the free gold panel
    /// instead and draws nothing.
    /// </summary>
    void Open1000()
    {
        if(manager.gameStatus.Gold < 1000)
        {
            freeGoldPanel.Show();
            return;
        }
        manager.gameStatus.Gold -= 1000;
        panel[0].SetActive(false);
        RandShirt(85, 95);
    }

    /// <summary>
    /// Shows the rewarded video under the current stage's key; OnAdRes opens the box at that
    /// stage's odds without touching gold.
    /// </summary>
    void Advertising()
    {
        // At stage 2 the key is the prefix plus 2, "AD_Dakaimanghe_2", one of the three keys Init
        // listens for.
        BaseManager<ADSManager>.Instance.ShowRewardAd(CmdConst.AD_Dakaimanghe + stage);
    }

    /// <summary>
    /// a1 and a2 are cumulative cut-offs on a 0-99 roll: below a1 gives quality 0, below a2 gives
    /// quality 1, and the rest gives quality 2. At stage 2, with (60, 75), that is about 60%
    /// quality 0, 15% quality 1 and 25% quality 2, matching the 25% label Show sets.
    /// </summary>
    void RandShirt(int a1, int a2)
    {
        // Random.value runs from 0 to 1 inclusive, so the product is 0 to 1000 and the modulo
        // folds it into 0-99, with 1000 landing on 0.
        int rand = (int)(Random.value * 1000f) % 100;
        if (rand < a1)
        {
            // Picks the rand-th quality 0 shirt in list order; shirtCount[0] has to equal the
            // number of quality 0 shirts in shirtList, and a zero count throws
            // DivideByZeroException on the modulo.
            rand = (int)(Random.value * 1000f) % manager.shirtCount[0];
            int t = 0;
            for (int i = 0; i < manager.shirtList.shirts.Length; i++)
            {
                if (manager.shirtList.shirts[i].Quality == 0)
                {
                    if (t == rand)
                    {
                        shirt = manager.shirtList.shirts[i];
                        name.text = manager.shirtList.shirts[i].Name;
                        // A state above 1 means the shirt is already held, so the duplicate is
                        // turned into 100 gold and only the close button is offered.
                        if (manager.gameStatus.Shirts[i] > 1)
                        {
                            imgNew.SetActive(false);
                            manager.gameStatus.Gold += 100;
                            gold.text = "100";
                            gold.gameObject.SetActive(true);
                            btn[0].SetActive(false);
                            btn[1].SetActive(false);
                            btn[2].SetActive(true);
                        }
                        else
                        {
                            // A new shirt becomes state 2 and its Speed and Strength are added to
                            // the manager's running totals, once per shirt, since duplicates take
                            // the other branch.
                            manager.gameStatus.Shirts[i] = 2;
                            manager.shirtSpeed += shirt.Speed;
                            manager.shirtStrength += shirt.Strength;
                            imgNew.SetActive(true);
                            gold.gameObject.SetActive(false);
                            btn[0].SetActive(true);
                            btn[1].SetActive(true);
                            btn[2].SetActive(false);
                        }
                        // Lights the quality 0 glow pair and hides the other four.
                        imgShine[0].SetActive(true);
                        imgShine[1].SetActive(true);
                        imgShine[2].SetActive(false);
                        imgShine[3].SetActive(false);
                        imgShine[4].SetActive(false);
                        imgShine[5].SetActive(false);
                        break;
                    }
                    t++;
                }
            }
        }
        else if (rand < a2)
        {
            // Same pick among quality 1 shirts; a duplicate refunds 300.
            rand = (int)(Random.value * 1000f) % manager.shirtCount[1];
            int t = 0;
            for (int i = 0; i < manager.shirtList.shirts.Length; i++)
            {
                if (manager.shirtList.shirts[i].Quality == 1)
                {
                    if (t == rand)
                    {
                        shirt = manager.shirtList.shirts[i];
                        name.text = manager.shirtList.shirts[i].Name;
                        if (manager.gameStatus.Shirts[i] > 1)
                        {
                            imgNew.SetActive(false);
                            manager.gameStatus.Gold += 300;
                            gold.text = "300";
                            gold.gameObject.SetActive(true);
                            btn[0].SetActive(false);
                            btn[1].SetActive(false);
                            btn[2].SetActive(true);
                        }
                        else
                        {
                            manager.gameStatus.Shirts[i] = 2;
                            manager.shirtSpeed += shirt.Speed;
                            manager.shirtStrength += shirt.Strength;
                            imgNew.SetActive(true);
                            gold.gameObject.SetActive(false);
                            btn[0].SetActive(true);
                            btn[1].SetActive(true);
                            btn[2].SetActive(false);
                        }
                        imgShine[0].SetActive(false);
                        imgShine[1].SetActive(false);
                        imgShine[2].SetActive(true);
                        imgShine[3].SetActive(true);
                        imgShine[4].SetActive(false);
                        imgShine[5].SetActive(false);
                        break;
                    }
                    t++;
                }
            }

        }else
        {
            // Quality 2 pick; a duplicate refunds 500, and this quality ends the stage run in
            // Close1 and PutOn.
            rand = (int)(Random.value * 1000f) % manager.shirtCount[2];
            int t = 0;
            for (int i = 0; i < manager.shirtList.shirts.Length; i++)
            {
                if (manager.shirtList.shirts[i].Quality == 2)
                {
                    if (t == rand)
                    {
                        shirt = manager.shirtList.shirts[i];
                        name.text = shirt.Name;
                        if (manager.gameStatus.Shirts[i] > 1)
                        {
                            imgNew.SetActive(false);
                            manager.gameStatus.Gold += 500;
                            gold.text = "500";
                            gold.gameObject.SetActive(true);
                            btn[0].SetActive(false);
                            btn[1].SetActive(false);
                            btn[2].SetActive(true);
                        }
                        else
                        {
                            manager.gameStatus.Shirts[i] = 2;
                            manager.shirtSpeed += shirt.Speed;
                            manager.shirtStrength += shirt.Strength;
                            imgNew.SetActive(true);
                            gold.gameObject.SetActive(false);
                            btn[0].SetActive(true);
                            btn[1].SetActive(true);
                            btn[2].SetActive(false);
                        }
                        imgShine[0].SetActive(false);
                        imgShine[1].SetActive(false);
                        imgShine[2].SetActive(false);
                        imgShine[3].SetActive(false);
                        imgShine[4].SetActive(true);
                        imgShine[5].SetActive(true);
                        break;
                    }
                    t++;
                }
            }
        }
        // Counted for every draw, new or duplicate.
        manager.gameStatus.OpenBoxPerDay++;
        // Rebuilds the preview model with only the drawn shirt set.
        RoleInfo roleInfo = new RoleInfo();
        roleInfo.Shirt = shirt.ID;
        role.Init(roleInfo, RoleType.Model);
        mote.gameObject.SetActive(true);

        // The result panel opens 2.5 seconds later, while the model is already visible.
        StartCoroutine(DelayShow());
    }


    IEnumerator DelayShow()
    {
        yield return new WaitForSeconds(2.5f);
        panel[2].SetActive(true);

        yield return null;
    }

    /// <summary>
    /// 1 opens the whole panel at the base stage; 2 or 3 (any other value counts as 3) shows the
    /// upgrade panel with its quality 2 odds label, 25% or 55%.
    /// </summary>
    public void Show(int s)
    {
        Init();
        if (s == 1)
        {
            stage = 1;
            // Only stage 1 activates the root and panel[0]; stages 2 and 3 rely on the panel
            // already being open.
            panel[0].SetActive(true);
            panel[1].SetActive(false);
            gameObject.SetActive(true);
        }
        else if(s == 2)
        {
            stage = 2;
            up.text = "25%";
            panel[1].SetActive(true);
        }else
        {
            stage = 3;
            up.text = "55%";
            panel[1].SetActive(true);
        }
        
    }

    /// <summary>
    /// Hides all three sub-panels and the panel itself; Init runs first so the panel references and
    /// listeners exist even if Close comes before Start.
    /// </summary>
    public void Close()
    {
        Init();
        panel[0].SetActive(false);
        panel[1].SetActive(false);
        panel[2].SetActive(false);
        gameObject.SetActive(false);
    }

    // Start is called before the first frame update
    void Start()
    {
        Init();
    }

    /// <summary>
    /// Refreshes the gold label each physics step and pulses both boxes by 0.003 per step. Only box
    /// is checked against the limits, and box1 gets the same change: from 1.0, 34 steps reach 1.102
    /// and the direction flips, about 0.68 s per swing at Unity's default 0.02 s fixed step.
    /// </summary>
    void FixedUpdate()
    {
        jinbi.text = manager.gameStatus.Gold.ToString();

        box.localScale += new Vector3(dirButton, dirButton, dirButton);
        box1.localScale += new Vector3(dirButton, dirButton, dirButton);
        if(box.localScale.x > 1.1f || box.localScale.x < 1.0f)
        {
            dirButton = -dirButton;
        }
    }
    /// <summary>
    /// Result of a rewarded ad for any of the three stage keys. Success draws at the current
    /// stage's odds: stage 1 (85, 95), stage 2 (60, 75), stage 3 (0, 45), which at stage 3 means no
    /// quality 0, about 45% quality 1 and 55% quality 2. Failure shows the manager's tip instead.
    /// </summary>
    private void OnAdRes(string key, bool bRes)
    {
        if (bRes)
        {
            if (stage == 1)
            {
                RandShirt(85, 95);
            }
            else if (stage == 2)
            {
                RandShirt(60, 75);
            }
            else
            {
                RandShirt(0, 45);
            }
            // Hides both box panels so only the model and, after the delay, the result remain.
            panel[0].SetActive(false);
            panel[1].SetActive(false);
        }
        else
        {
            manager.SetTip(true);
        }
    }
    /// <summary>
    /// Removes the three listeners Init added.
    /// </summary>
    private void OnDestroy()
    {
        BaseManager<EventManager>.Instance.RemoveListener<bool>(CmdConst.AD_Dakaimanghe_1, OnAdRes);
        BaseManager<EventManager>.Instance.RemoveListener<bool>(CmdConst.AD_Dakaimanghe_2, OnAdRes);
        BaseManager<EventManager>.Instance.RemoveListener<bool>(CmdConst.AD_Dakaimanghe_3, OnAdRes);
    }
}
