/*
 * Drives the shirt wardrobe panel. A one-time setup caches the child widgets and pads the saved
 * shirt states to the length of the shirt catalogue. It also totals the speed and strength of
 * shirts whose state is above 1 into GameManager. Show spawns one EquipBox tile per catalogue
 * shirt under the scroll content that matches the shirt's Quality, and gives every tile the shared
 * labels, select button and preview model. Toggles switch between the three tabs, and Close
 * destroys the tiles, hides the panel and saves through GameManager.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShirtPanel : MonoBehaviour
{
    private GameManager manager;
    [SerializeField] public GameObject box;
    [SerializeField] public GameObject mote;
    /// <summary>
    /// Grid containers of the three scrolls. The index equals a shirt's Quality, so every Quality
    /// must be 0, 1 or 2.
    /// </summary>
    private Transform[] content;
    [SerializeField] public GameObject[] ballModels;
    public GameObject[] hairModels;

    private GameObject tab1, tab2, tab3;
    private Toggle toggle1, toggle2, toggle3;

    /// <summary>
    /// Eight labels: slots 5 and 6 show the speed and strength totals, and the rest are handed to
    /// each tile in Show. The slot order does not follow the child names.
    /// </summary>
    private Text[] text;
    private Text textDesc;
    private Text textSource;
    private Text textSpeedTotal;
    private Text textSpeed;
    private Text textStrengthTotal;
    private Text textStrength;
    private Button btnSelect;
    /// <summary>
    /// The body runs only once, keyed on manager being unset, so Start, Show and Close can each
    /// call it whichever runs first.
    /// </summary>
    void Init()
    {
        if (!manager)
        {
            //生成动作显示的Mote
            mote.SetActive(false);
            // The preview model starts hidden and is set up with an empty RoleInfo in Model mode;
            // Show and Close switch it on and off.
            mote.GetComponent<Role>().Init(new RoleInfo(), RoleType.Model);
            manager = GameObject.Find("GameManager").GetComponent<GameManager>();
            tab1 = transform.Find("Scroll1").gameObject;
            tab2 = transform.Find("Scroll2").gameObject;
            tab3 = transform.Find("Scroll3").gameObject;
            content = new Transform[3];
            content[0] = tab1.transform.Find("Viewport").Find("Content");
            content[1] = tab2.transform.Find("Viewport").Find("Content");
            content[2] = tab3.transform.Find("Viewport").Find("Content");

            transform.Find("CloseButton").GetComponent<Button>().onClick.AddListener(Close);

            toggle1 = transform.Find("Toggle1").GetComponent<Toggle>();
            toggle1.onValueChanged.AddListener((b) =>
            {
                Tab(b, 0);
            });
            toggle2 = transform.Find("Toggle2").GetComponent<Toggle>();
            toggle2.onValueChanged.AddListener((b) =>
            {
                Tab(b, 1);
            });
            toggle3 = transform.Find("Toggle3").GetComponent<Toggle>();
            toggle3.onValueChanged.AddListener((b) =>
            {
                Tab(b, 2);
            });


            text = new Text[8];
            text[0] = transform.Find("Text2").GetComponent<Text>();
            text[1] = transform.Find("Text3").GetComponent<Text>();
            text[2] = transform.Find("Text1").GetComponent<Text>();

            text[5] = transform.Find("Text4").GetComponent<Text>();
            text[6] = transform.Find("Text5").GetComponent<Text>();

            text[3] = transform.Find("Text6").GetComponent<Text>();
            text[4] = transform.Find("Text7").GetComponent<Text>();
            text[7] = transform.Find("Text8").GetComponent<Text>();

            btnSelect = transform.Find("Button").GetComponent<Button>();

            // Catalogue entries new to the save get a state: the first shirt starts at 3
            // (equipped) and later ones at 0 (hidden), using the codes listed on GameStatus.
            // Existing states are kept.
            if (manager.gameStatus.Shirts.Count < manager.shirtList.shirts.Length)
            {
                for (int i = manager.gameStatus.Shirts.Count; i < manager.shirtList.shirts.Length; i++)
                {
                    if (i == 0)
                        manager.gameStatus.Shirts.Add(3);
                    else
                        manager.gameStatus.Shirts.Add(0);
                }
            }

            // Totals are rebuilt from zero on each Init. Example: states [3,0,2] with Speed 0.01,
            // 0.02, 0.03 give shirtSpeed 0.04, because only states 2 and 3 count. Every shirt,
            // owned or not, is counted in shirtCount by its Quality.
            manager.shirtSpeed = manager.shirtStrength = 0;
            manager.shirtCount = new int[3];
            manager.shirtCount[0] = manager.shirtCount[1] = manager.shirtCount[2] = 0;

            for (int i = 0; i < manager.shirtList.shirts.Length; i++)
            {
                if (manager.gameStatus.Shirts[i] > 1)
                {
                    manager.shirtSpeed += manager.shirtList.shirts[i].Speed;
                    manager.shirtStrength += manager.shirtList.shirts[i].Strength;
                }
                manager.shirtCount[manager.shirtList.shirts[i].Quality]++;
            }
        }
    }
    /// <summary>
    /// Clicks the first tile of tab n, then sets tab n active according to b and hides the other
    /// two. The tab's content must already hold at least one tile.
    /// </summary>
    void Tab(bool b, int n)
    {

        if (n == 0)
        {
            content[0].GetChild(0).GetComponent<EquipBox>().Click();
            tab1.SetActive(b);
            tab2.SetActive(false);
            tab3.SetActive(false);
        }
        else if (n == 1)
        {
            content[1].GetChild(0).GetComponent<EquipBox>().Click();
            tab2.SetActive(b);
            tab1.SetActive(false);
            tab3.SetActive(false);
        }
        else if (n == 2)
        {
            content[2].GetChild(0).GetComponent<EquipBox>().Click();
            tab3.SetActive(b);
            tab2.SetActive(false);
            tab1.SetActive(false);
        }

    }
    void Start()
    {
        Init();
        // Tiles scale with screen width: at 1080 pixels a cell is about 171 pixels square and the
        // spacing is 27.
        content[0].GetComponent<GridLayoutGroup>().cellSize = new Vector2(Screen.width / 6.3f, Screen.width / 6.3f);
        content[0].GetComponent<GridLayoutGroup>().spacing = new Vector2(Screen.width / 40f, Screen.width / 40f);
        content[1].GetComponent<GridLayoutGroup>().cellSize = new Vector2(Screen.width / 6.3f, Screen.width / 6.3f);
        content[1].GetComponent<GridLayoutGroup>().spacing = new Vector2(Screen.width / 40f, Screen.width / 40f);
        content[2].GetComponent<GridLayoutGroup>().cellSize = new Vector2(Screen.width / 6.3f, Screen.width / 6.3f);
        content[2].GetComponent<GridLayoutGroup>().spacing = new Vector2(Screen.width / 40f, Screen.width / 40f);
    }
    public void Show()
    {
        Init();
        mote.SetActive(true);
        for (int i = 0; i < manager.shirtList.shirts.Length; i++)
        {
            GameObject g = Instantiate(box, Vector3.zero, Quaternion.identity);
            g.GetComponent<EquipBox>().SetBox(manager.shirtList.shirts[i], text, btnSelect, mote.GetComponent<Role>());
            // Setting parent keeps the world transform, so the following lines reset local z,
            // scale and rotation to fit the grid.
            g.transform.parent = content[manager.shirtList.shirts[i].Quality];
            g.transform.localPosition = new Vector3(g.transform.position.x, g.transform.position.y, 0);
            g.transform.localScale = new Vector3(1, 1, 1);
            g.transform.localRotation = Quaternion.Euler(0, 0, 0);
        }
        // Set after the tiles exist, since a toggle turned off clicks the first tile of its tab.
        toggle1.isOn = true;
        toggle2.isOn = false;
        toggle3.isOn = false;
        // Totals are shown as rounded-up integers: a shirtSpeed of 0.04 gives +400, and a
        // shirtStrength of 0.25 gives +250.
        text[5].text = "+" + Mathf.Ceil(manager.shirtSpeed * 10000).ToString();
        text[6].text = "+" + Mathf.Ceil(manager.shirtStrength * 1000).ToString();
        gameObject.SetActive(true);
        // Called directly because toggle1 may already be on, and then setting isOn raises no
        // change event.
        Tab(true, 0);
    }
    public void Close()
    {
        Init();
        mote.SetActive(false);
        // Destroy takes effect at the end of the frame, so the indices stay valid while the loop
        // walks the children.
        for (int i = 0; i < content[0].childCount; i++)
        {
            Destroy(content[0].GetChild(i).gameObject);
        }
        for (int i = 0; i < content[1].childCount; i++)
        {
            Destroy(content[1].GetChild(i).gameObject);
        }
        for (int i = 0; i < content[2].childCount; i++)
        {
            Destroy(content[2].GetChild(i).gameObject);
        }
        gameObject.SetActive(false);
        manager.SaveGame();
    }
    // Update is called once per frame
    void Update()
    {

    }
}
