/*
 * Drives one tile in an equipment grid for a ball, hair or shirt entry, chosen by which SetBox
 * overload fills it. Each entry's state lives in the manager's status lists: 0 shows the black
 * overlay, 1 the video overlay, 2 neither, and 3 the used overlay. Update re-reads that state
 * every frame, so all tiles follow changes made by any one of them. Clicking a tile clears
 * selection on every sibling, fills the shared detail texts, previews the item, and either starts
 * a reward ad or wires the shared select button to PutOn. A successful ad moves state 1 to 2;
 * PutOn moves the previously equipped entry from 3 to 2 and this one to 3.
 */
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;


public class EquipBox : MonoBehaviour
{
    /// <summary>
    /// Selects which status list, ID offset and preview every later method uses; only the SetBox
    /// overloads set it.
    /// </summary>
    private int mode = 0;// 0 ball, 1 hair, 2 shirt
    private int ID = 0;
    private GameObject used;
    private GameObject video;
    private GameObject black;
    private GameObject selected;
    /// <summary>
    /// Ball icons are indexed by ball ID minus 2000, hair icons by ID minus 1000, and shirt icons
    /// by the shirt ID itself.
    /// </summary>
    [SerializeField]
    public Sprite[] ballIcon;
    [SerializeField]
    public Sprite[] shirtIcon;
    [SerializeField]
    public Sprite[] hairIcon;
    /// <summary>
    /// Preview objects, one per ball index, supplied by SetBox; the tile only toggles their
    /// visibility.
    /// </summary>
    [HideInInspector]
    public GameObject[] ballModels;
    private Hair bodyHair;
    
    private GameManager manager;
    /// <summary>
    /// Background variants: shirt quality 0, 1 or 2 picks which one is shown, while ball and hair
    /// tiles always show the first.
    /// </summary>
    [SerializeField]
    public GameObject[] back;

    private Image icon;

    private EquipStyle equip;
    private ShirtInfo shirtInfo;

    /// <summary>
    /// Detail labels shared by all tiles of a panel. Ball and hair tiles use entries 0 to 2, while
    /// shirt tiles also write entries 3 to 7, so the array they get needs at least eight entries.
    /// </summary>
    private Text[] text;
    private Button btnSelect;

    private GameObject star;
    private Role role;

    /// <summary>
    /// Fills the tile for a ball whose ID starts at 2000, so ID 2003 reads status index 3. Init
    /// runs first because the tile is configured right after instantiation, before its Start has
    /// run. The ball's preview model is made visible only when the ball is already equipped (state
    /// 3).
    /// </summary>
    public void SetBox(EquipStyle q, Text[] t, Button btn, GameObject[]o)
    {
        Init();
        ballModels = o;
        text = t;
        btnSelect = btn;
        mode = 0;
        equip = q;
        int state = manager.gameStatus.Balls[equip.ID-2000];
        icon.sprite = ballIcon[equip.ID-2000];
        ballModels[equip.ID-2000].SetActive(state == 3);
        star.SetActive(false);
        back[0].SetActive(true);
        back[1].SetActive(false);
        back[2].SetActive(false);
        selected.SetActive(false);
        // Overlay choice by state; Update repeats the same mapping each frame to keep it current.
        if (state == 0)
        {
            used.SetActive(false);
            video.SetActive(false);
            black.SetActive(true);
        }
        else if (state == 1)
        {
            used.SetActive(false);
            video.SetActive(true);
            black.SetActive(false);
        }
        else if (state == 2)
        {
            used.SetActive(false);
            video.SetActive(false);
            black.SetActive(false);
        }
        else
        {
            
            ballModels[equip.ID - 2000].SetActive(true);
            used.SetActive(true);
            video.SetActive(false);
            black.SetActive(false);
        }
    }

    /// <summary>
    /// Works like the ball overload but for hair IDs starting at 1000. An equipped hair (state 3)
    /// is applied to the preview body right away.
    /// </summary>
    public void SetBox(EquipStyle q, Text[] t, Button btn,Hair o)
    {
        Init();
        bodyHair = o;
        text = t;
        equip = q;
        icon.sprite = hairIcon[equip.ID - 1000];
        btnSelect = btn;
        mode = 1;
        int state = manager.gameStatus.Hairs[equip.ID-1000];
        
        star.SetActive(false);
        back[0].SetActive(true);
        back[1].SetActive(false);
        back[2].SetActive(false);
        selected.SetActive(false);
        if (state == 0)
        {
            used.SetActive(false);
            video.SetActive(false);
            black.SetActive(true);
        }
        else if (state == 1)
        {
            used.SetActive(false);
            video.SetActive(true);
            black.SetActive(false);
        }
        else if (state == 2)
        {
            used.SetActive(false);
            video.SetActive(false);
            black.SetActive(false);
        }
        else
        {
            bodyHair.SetHair(equip.ID);
            used.SetActive(true);
            video.SetActive(false);
            black.SetActive(false);
        }
    }

    /// <summary>
    /// Shirt IDs index the status list and icons directly. Only shirt tiles show the star, and the
    /// background follows the shirt's quality; a quality outside 0 to 2 leaves the backgrounds as
    /// they were.
    /// </summary>
    public void SetBox(ShirtInfo q, Text[] t, Button btn,Role r)
    {
        Init();
        role = r;
        text = t;
        btnSelect = btn;
        mode = 2;
        shirtInfo = q;
        icon.sprite = shirtIcon[shirtInfo.ID];
        int state = manager.gameStatus.Shirts[shirtInfo.ID];
        star.SetActive(true);
        if(shirtInfo.Quality == 0)
        {
            back[0].SetActive(true);
            back[1].SetActive(false);
            back[2].SetActive(false);
        }else if(shirtInfo.Quality == 1)
        {
            back[0].SetActive(false);
            back[1].SetActive(true);
            back[2].SetActive(false);
        }
        else if (shirtInfo.Quality == 2)
        {
            back[0].SetActive(false);
            back[1].SetActive(false);
            back[2].SetActive(true);
        }
        selected.SetActive(false);
        if (state == 0)
        {
            used.SetActive(false);
            video.SetActive(false);
            black.SetActive(true);
        }
        else if (state == 1)
        {
            used.SetActive(false);
            video.SetActive(true);
            black.SetActive(false);
        }
        else if (state == 2)
        {
            used.SetActive(false);
            video.SetActive(false);
            black.SetActive(false);
        }
        else
        {
            used.SetActive(true);
            video.SetActive(false);
            black.SetActive(false);
        }
    }

    void Start()
    {
        Init();
    }


    /// <summary>
    /// Does its lookups only while manager is unset, so repeated calls from SetBox and Start do not
    /// add a second click listener. It expects children named used, video, black, selected, Icon
    /// and 1/Image, and an object named GameManager in the scene.
    /// </summary>
    private void Init()
    {
        if (!manager)
        {
            manager = GameObject.Find("GameManager").GetComponent<GameManager>();
            used = transform.Find("used").gameObject;
            video = transform.Find("video").gameObject;
            black = transform.Find("black").gameObject;
            selected = transform.Find("selected").gameObject;
            icon = transform.Find("Icon").GetComponent<Image>();
            transform.GetComponent<Button>().onClick.AddListener(() => { Click(); });
            star = transform.Find("1").Find("Image").gameObject;
        }
    }

    /// <summary>
    /// Called on every sibling before a click. In ball mode it also hides this ball's model, so
    /// only the clicked ball's preview stays visible.
    /// </summary>
    public void Unselect()
    {
        selected.SetActive(false);
        if (mode == 0)
        {
            ballModels[equip.ID - 2000].SetActive(false);
        }
    }

    /// <summary>
    /// Every sibling under the same parent must carry an EquipBox, since each one is unselected
    /// first.
    /// </summary>
    public void Click()
    {
        Transform boxParent = transform.parent;
        for(int i=0;i< boxParent.childCount; i++)
        {
            boxParent.GetChild(i).GetComponent<EquipBox>().Unselect();
        }

        if (mode == 0)
        {
            ballModels[equip.ID - 2000].SetActive(true);
            text[0].text = equip.Name;
            text[1].text = equip.Desc;
            text[2].text = equip.Source;
        }
        else if(mode==1)
        {
            bodyHair.SetHair(equip.ID);
            text[0].text = equip.Name;
            text[1].text = equip.Desc;
            text[2].text = equip.Source;
        }
        else
        {
            // The shirt preview rebuilds the model role from a fresh RoleInfo that carries only
            // this shirt ID.
            RoleInfo r = new RoleInfo();
            r.Shirt = shirtInfo.ID;
            role.Init(r,RoleType.Model);
            text[0].text = shirtInfo.Name;
            text[1].text = "说明："+shirtInfo.Desc;
            text[2].text = shirtInfo.Source;
            text[7].text = "所属国家："+shirtInfo.TeamName;
            // Stats are scaled and rounded up, so a speed of 0.00123 shows +13 and a strength of
            // 0.05 shows +50.
            text[3].text = "+"+Mathf.Ceil(shirtInfo.Speed * 10000).ToString();
            text[4].text = "+"+Mathf.Ceil(shirtInfo.Strength * 1000).ToString();
        }
        selected.SetActive(true);
        // The overlays set by SetBox or Update decide the outcome: black means locked, so only the
        // source text is shown, and video starts an ad at once.
        if (black.activeSelf)
        {
            btnSelect.gameObject.SetActive(false);
            text[2].gameObject.SetActive(true);
        }
        else if (video.activeSelf)
        {
            text[2].gameObject.SetActive(false);
            btnSelect.gameObject.SetActive(false);
            Advertising();
        }
        else
        {
            // Listeners are cleared first because every tile shares the select button; otherwise
            // one press would run PutOn for each tile clicked earlier.
            btnSelect.onClick.RemoveAllListeners();
            if (mode == 0)
            {
                if (manager.gameStatus.Balls[equip.ID-2000] == 3)
                {
                    text[2].gameObject.SetActive(true);
                    text[2].text = "使用中";
                    btnSelect.gameObject.SetActive(false);
                }
                else
                {
                    text[2].gameObject.SetActive(false);
                    btnSelect.gameObject.SetActive(true);
                    btnSelect.onClick.AddListener(() => { PutOn(); });
                }

            }else if(mode==1){
                if (manager.gameStatus.Hairs[equip.ID-1000] == 3)
                {
                    text[2].gameObject.SetActive(true);
                    text[2].text = "使用中";
                    btnSelect.gameObject.SetActive(false);
                }
                else
                {
                    text[2].gameObject.SetActive(false);
                    btnSelect.gameObject.SetActive(true);
                    btnSelect.onClick.AddListener(() => { PutOn(); });
                }
            }
            else
            {
                if (manager.gameStatus.Shirts[shirtInfo.ID] == 3)
                {
                    text[2].gameObject.SetActive(true);
                    text[2].text = "使用中";
                    btnSelect.gameObject.SetActive(false);
                }
                else
                {
                    text[2].gameObject.SetActive(false);
                    btnSelect.gameObject.SetActive(true);
                    btnSelect.onClick.AddListener(() => { PutOn(); });
                }
            }
        }
    }

    /// <summary>
    /// Demotes every entry in the current list that sits at 3 down to 2, then sets this entry to 3,
    /// keeping one equipped item per list. Hair and shirt changes are also passed to the player; a
    /// ball change only updates the status list.
    /// </summary>
    private void PutOn()
    {
        if (mode == 0)
        {
            for (int i = 0; i < manager.gameStatus.Balls.Count; i++)
            {
                if(manager.gameStatus.Balls[i]==3)
                {
                    manager.gameStatus.Balls[i] -= 1;
                }
            }
            manager.gameStatus.Balls[equip.ID-2000] = 3;
            
        }else if(mode==1)
        {
            for (int i = 0; i < manager.gameStatus.Hairs.Count; i++)
            {
                if (manager.gameStatus.Hairs[i] == 3)
                {
                    manager.gameStatus.Hairs[i] -= 1;
                }
            }
            manager.gameStatus.Hairs[equip.ID - 1000] = 3;
            manager.player.ChangePlayerHair(equip.ID);
        }
        else
        {
            for (int i = 0; i < manager.gameStatus.Shirts.Count; i++)
            {
                if (manager.gameStatus.Shirts[i] == 3)
                {
                    manager.gameStatus.Shirts[i] -= 1;
                }
            }
            manager.gameStatus.Shirts[shirtInfo.ID] = 3;
            manager.player.ChangePlayerShirt(shirtInfo.ID);

        }
        btnSelect.gameObject.SetActive(false);
        text[2].text = "使用中";
        text[2].gameObject.SetActive(true);
        used.SetActive(true);
    }

    private void Advertising()
    {
        BaseManager<ADSManager>.Instance.ShowRewardAd(CmdConst.AD_Jiesuozhuangban, OnAdRes);
    }

    /// <summary>
    /// Reward ad callback. On success the entry moves to state 2 (owned) and the select button is
    /// rewired to PutOn. On failure the button stays hidden and the state is unchanged.
    /// </summary>
    void OnAdRes(bool bRes)
    {
        if (bRes)
        {
            if(mode==0)
            manager.gameStatus.Balls[equip.ID-2000] = 2;
            else if(mode==1)
            manager.gameStatus.Hairs[equip.ID - 1000] = 2;
            else
            {
                manager.gameStatus.Shirts[shirtInfo.ID] = 2;
                // Unlocking a shirt adds its speed and strength to the manager's running totals.
                // Labels 5 and 6 show those totals with the same scaling Click uses.
                manager.shirtSpeed += manager.shirtList.shirts[shirtInfo.ID].Speed;
                manager.shirtStrength += manager.shirtList.shirts[shirtInfo.ID].Strength;
                text[5].text = "+" + Mathf.Ceil(manager.shirtSpeed * 10000).ToString();
                text[6].text = "+" + Mathf.Ceil(manager.shirtStrength * 1000).ToString();
            }
            video.SetActive(false);
            btnSelect.gameObject.SetActive(true);
            btnSelect.onClick.RemoveAllListeners();
            btnSelect.onClick.AddListener(() => { PutOn(); });
        }
        else
        {
            btnSelect.gameObject.SetActive(false);
        }
    }

    void UpdateShirt(float min1, float min2, float max1, float max2)
    {
        
    }

    /// <summary>
    /// Reads this tile's state every frame, so after PutOn on one tile, the tile demoted from 3 to
    /// 2 loses its used overlay on the next frame. It relies on SetBox having set equip or
    /// shirtInfo for the current mode.
    /// </summary>
    void Update()
    {
        int state = 0;
        if (mode == 0)
        {
            state = manager.gameStatus.Balls[equip.ID-2000];
        }
        else if (mode == 1)
        {
            state = manager.gameStatus.Hairs[equip.ID-1000];
        }
        else
        {
            state = manager.gameStatus.Shirts[shirtInfo.ID];
        }
        
        if (state == 0)
        {
            used.SetActive(false);
            video.SetActive(false);
            black.SetActive(true);
        }
        else if (state == 1)
        {
            used.SetActive(false);
            video.SetActive(true);
            black.SetActive(false);
        }
        else if (state == 2)
        {
            used.SetActive(false);
            video.SetActive(false);
            black.SetActive(false);
        }
        else
        {
            used.SetActive(true);
            video.SetActive(false);
            black.SetActive(false);
        }
        
    }
}
