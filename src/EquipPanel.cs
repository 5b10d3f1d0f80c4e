/*
 * Runs the equipment panel with two tabs, balls in Scroll1 and hairs in Scroll2, each filled with
 * one EquipBox tile per catalog entry when Show is called. All tiles share the panel's three
 * detail labels and its select button. The toggle switches tabs together with the matching preview
 * model, mote1 for balls and mote2 for hairs. Close destroys the tiles, hides the models and saves
 * the game, so each Show builds both grids anew.
 */
using UnityEngine;
using UnityEngine.UI;

public class EquipPanel : MonoBehaviour
{
    [SerializeField]
    public GameObject box;
    private GameManager manager;

    private Transform content1;
    private Transform content2;
    private GameObject tab1;
    private GameObject tab2;
    private Toggle toggle;
    private Text[] text;
    private Button btnSelect;
    [SerializeField]
    public GameObject[] ballModels;
    [SerializeField]
    public GameObject mote2;
    [SerializeField]
    public GameObject mote1;
    [SerializeField]
    public Hair bodyHair;
    /// <summary>
    /// Guarded by manager so the setup runs once, whichever of Start, Show or Close comes first.
    /// </summary>
    private void Init()
    {
        if (!manager)
        {
            mote1.SetActive(false);
            mote2.SetActive(false);
            // mote2 starts from a role built on a default RoleInfo in model mode.
            mote2.GetComponent<Role>().Init(new RoleInfo(),RoleType.Model);
            manager = GameObject.Find("GameManager").GetComponent<GameManager>();
            tab1 = transform.Find("Scroll1").gameObject;
            tab2 = transform.Find("Scroll2").gameObject;
            content1 = tab1.transform.Find("Viewport").Find("Content");
            content2 = tab2.transform.Find("Viewport").Find("Content");
            transform.Find("CloseButton").GetComponent<Button>().onClick.AddListener(() => { Close(); });
            toggle = transform.Find("Toggle1").GetComponent<Toggle>();
            toggle.onValueChanged.AddListener((bool b)=> { Tab(b); });
            // text[0] maps to Text2 for the name, text[1] to Text3 for the description, and
            // text[2] to Text1 for the source or in-use label.
            text = new Text[3];
            text[0] = transform.Find("Text2").GetComponent<Text>();
            text[1] = transform.Find("Text3").GetComponent<Text>();
            text[2] = transform.Find("Text1").GetComponent<Text>();
            btnSelect = transform.Find("Button").GetComponent<Button>();
            // Pads the status lists up to the catalog length so every tile has a state to read.
            // New entries start locked (0), except index 0, which starts equipped (3) only when
            // the list was empty. A list of 2 against a catalog of 5 gets three zeros.
            if(manager.gameStatus.Hairs.Count< manager.hairList.hairs.Length){
                for(int i = manager.gameStatus.Hairs.Count;i< manager.hairList.hairs.Length;i++){
                    if(i==0){
                        manager.gameStatus.Hairs.Add(3);
                    }else{
                        manager.gameStatus.Hairs.Add(0);
                    }
                }
            }
            if (manager.gameStatus.Balls.Count < manager.ballList.balls.Length)
            {
                for (int i = manager.gameStatus.Balls.Count; i < manager.ballList.balls.Length; i++)
                {
                    if (i == 0)
                    {
                        manager.gameStatus.Balls.Add(3);
                    }
                    else
                    {
                        manager.gameStatus.Balls.Add(0);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Clicks the first tile of the shown tab so the details and the button match it; that tab
    /// needs at least one tile.
    /// </summary>
    private void Tab(bool b){
        if(b){
            mote1.SetActive(true);
            mote2.SetActive(false);
            tab1.SetActive(true);
            tab2.SetActive(false);
            content1.GetChild(0).GetComponent<EquipBox>().Click();
        }else{
            mote1.SetActive(false);
            mote2.SetActive(true);
            tab1.SetActive(false);
            tab2.SetActive(true);
            content2.GetChild(0).GetComponent<EquipBox>().Click();
        }
    }

    // Start is called before the first frame update
    void Start()
    {
        
        Init();
        // Cells scale with screen width: at 1080 pixels each cell is about 171 pixels wide, with
        // 27 pixels of spacing.
        content1.GetComponent<GridLayoutGroup>().cellSize = new Vector2(Screen.width / 6.3f, Screen.width / 6.3f);
        content1.GetComponent<GridLayoutGroup>().spacing = new Vector2(Screen.width / 40f, Screen.width / 40f);
        content2.GetComponent<GridLayoutGroup>().cellSize = new Vector2(Screen.width / 6.3f, Screen.width / 6.3f);
        content2.GetComponent<GridLayoutGroup>().spacing = new Vector2(Screen.width / 40f, Screen.width / 40f);
    }

    /// <summary>
    /// Init comes first because the panel may be shown before its Start has run.
    /// </summary>
    public void Show()
    {
        Init();
        foreach (EquipStyle item in manager.ballList.balls)
        {
            GameObject obj = GameObject.Instantiate(box, Vector3.zero, Quaternion.identity);
            obj.GetComponent<EquipBox>().SetBox(item, text, btnSelect, ballModels);
            // Assigning parent keeps the world transform, so local position, scale and rotation
            // are reset afterwards; the local position takes the world x and y with z at 0.
            obj.transform.parent = content1;
            obj.transform.localPosition = new Vector3(obj.transform.position.x, obj.transform.position.y, 0);
            obj.transform.localScale = new Vector3(1, 1, 1);
            obj.transform.localRotation = Quaternion.Euler(0, 0, 0);
        }
        foreach (EquipStyle item in manager.hairList.hairs)
        {
            GameObject obj = GameObject.Instantiate(box, Vector3.zero, Quaternion.identity);
            obj.GetComponent<EquipBox>().SetBox(item, text, btnSelect, bodyHair);
            obj.transform.parent = content2;
            obj.transform.localPosition = new Vector3(obj.transform.position.x, obj.transform.position.y, 0);
            obj.transform.localScale = new Vector3(1, 1, 1);
            obj.transform.localRotation = Quaternion.Euler(0, 0, 0);
        }
        // Runs after both grids exist, so the selected tab has tiles to click.
        Tab(toggle.isOn);
        gameObject.SetActive(true);
    }

    /// <summary>
    /// Destroy takes effect at the end of the frame, so childCount stays fixed while the loops run.
    /// Saving comes last, after any status changes made by the tiles.
    /// </summary>
    public void Close()
    {
        Init();
        mote1.SetActive(false);
        mote2.SetActive(false);
        for(int i=0;i<content1.childCount;i++){
            GameObject.Destroy(content1.GetChild(i).gameObject);
        }
        for(int i=0;i<content2.childCount;i++){
            GameObject.Destroy(content2.GetChild(i).gameObject);
        }
        gameObject.SetActive(false);
        manager.SaveGame();
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
