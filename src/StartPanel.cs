/*
 * Drives the start screen shown before a match. Start caches the GameManager, finds child controls
 * and sibling panels under "Canvas" by name, and wires each button to open its panel. Show depends
 * on those cached fields, so it only works after Start has run. Show resets the player, closes
 * every sub-panel and fills the board from the current stage, and it starts a match at once while
 * firstOnLine is set. Update mirrors the gold count and FixedUpdate pulses two buttons.
 */
using UnityEngine;
using UnityEngine.UI;

public class StartPanel:MonoBehaviour{
    private Text stageName;			//关卡名名
    private Text opponentTeam;			//对手队伍
    /// <summary>
    /// Show indexes ten entries, so this needs at least ten Images; star needs two sprites
    /// (completed and current).
    /// </summary>
    public Image[] scenes;				//关卡显示
    public Sprite[] star;				//关卡图片
    private  Text jinbi;
    private GameManager manager;		//游戏管理组件
	private Image flag2;				//国旗图片
	private Image flag1;				//国旗图片
	private Slider slider;
	private FreeGoldPanel freeGoldPanel;//每日金币面板
	private TaskPanel taskPanel;  		//任务面板
	private EquipPanel equipPanel;		//装备面板
	private ShirtPanel shirtPanel;		//球衣面板
	private BlindBoxPanel blindBoxPanel;//盲盒面板
	private Transform freeGoldImage;	//每日金币按钮
	private Transform startImage;		//开始按钮
    private Transform upLevel;          //晋级图标
    private float dirButton;            //按钮大小变化参数

    private GoldPanel unique;           //解锁面板

	//初始化
    void Start(){
        manager = GameObject.Find("GameManager").GetComponent<GameManager>();
        transform.Find("StartButton").GetComponent<Button>().onClick.AddListener(OnStartButtonClick);
        transform.Find("SelectBuff").GetComponent<Button>().onClick.AddListener(SelectBuff);

        startImage = transform.Find("StartButton").Find("Image");
        upLevel = transform.Find("UpImage");
        freeGoldImage = transform.Find("FreeGoldButton");
        freeGoldImage.GetComponent<Button>().onClick.AddListener(FreeGold);
        transform.Find("Task").GetComponent<Button>().onClick.AddListener(Task);       
        transform.Find("Equip").GetComponent<Button>().onClick.AddListener(Equip);      
        transform.Find("Shirt").GetComponent<Button>().onClick.AddListener(Shirt);
        transform.Find("Image").GetComponent<Button>().onClick.AddListener(Unique);
        transform.Find("BlindBox").GetComponent<Button>().onClick.AddListener(BlindBox);
       
		taskPanel = GameObject.Find("Canvas").transform.Find("TaskPanel").GetComponent<TaskPanel>();
		equipPanel = GameObject.Find("Canvas").transform.Find("EquipPanel").GetComponent<EquipPanel>();
		shirtPanel = GameObject.Find("Canvas").transform.Find("ShirtPanel").GetComponent<ShirtPanel>();
		blindBoxPanel = GameObject.Find("Canvas").transform.Find("BlindBoxPanel").GetComponent<BlindBoxPanel>();
        jinbi = transform.Find("jinbi").Find("Text").GetComponent<Text>();
        stageName = transform.Find("board").Find("Text").GetComponent<Text>();
        opponentTeam = transform.Find("board").Find("Text2").GetComponent<Text>();
		flag2 = transform.Find("board").Find("flag2").GetComponent<Image>();
		flag1 = transform.Find("board").Find("flag1").GetComponent<Image>();
        slider = transform.Find("board").Find("Slider").GetComponent<Slider>();
		freeGoldPanel = GameObject.Find("Canvas").transform.Find("FreeGoldPanel").GetComponent<FreeGoldPanel>();

        // The unlock panel starts hidden and appears only through the Unique button.
        unique = GameObject.Find("Canvas").transform.Find("Text").GetComponent<GoldPanel>();
        unique.gameObject.SetActive(false);

        // Step added to both button scales on each fixed update; FixedUpdate reverses its sign at
        // the bounds.
        dirButton = 0.003f;
    }

    private void Unique()
    {
        unique.Show(10);

    }

    private void Task()
    {
        taskPanel.Show();
    }

    private void Equip()
    {
        equipPanel.Show();
    }

	private void Shirt()
	{
		shirtPanel.Show();
	}

	private void FreeGold()
	{
		freeGoldPanel.Show();
	}

	private void BlindBox()
	{
		blindBoxPanel.Show(1);
	}

	public void Show(){
        // The player is reset and turned 180 degrees about Y each time the screen opens.
        manager.player.ResetPlayer();
		taskPanel.Close();
		equipPanel.Close();
		shirtPanel.Close();
		blindBoxPanel.Close();
		freeGoldPanel.Close();
        manager.player.transform.rotation = Quaternion.Euler(0, 180, 0);
        this.gameObject.SetActive(true); 
        stageName.text =  manager.currentStage.StageName; 
        opponentTeam.text =  manager.currentStage.Team;
		// Progress bar: SceneID 1 gives 0 and SceneID 5 gives 0.4, so stages 1 to 10 span 0 to
		// 0.9.
		slider.value = (manager.currentStage.SceneID - 1) *0.1f;
		// Stages before the current one get star[0], the current one gets star[1], and later ones
		// are hidden. For SceneID 3, slots 0 and 1 show star[0], slot 2 shows star[1], and slots 3
		// to 9 are disabled.
		for(int i =0;i < 10;i++)
        {
			if(i<manager.currentStage.SceneID-1)
			{
				scenes[i].enabled = true;
				scenes[i].sprite = star[0];
			}
			else if(i ==manager.currentStage.SceneID-1)  			
			{
				scenes[i].enabled = true;
				scenes[i].sprite = star[1];
			}
			else{
				scenes[i].enabled = false;
			}
		}

		// flag1 is always the first flag. flag2 is matched by team name, so allTeamFlags must line
		// up with allTeamNames; if no name matches, flag2 keeps its previous sprite.
		flag1.sprite = manager.allTeamFlags[0];
		for (int i = 0; i < manager.allTeamNames.Length;i++)
		{
			if(manager.allTeamNames[i] == manager.currentStage.Team)
			{
				flag2.sprite = manager.allTeamFlags[i];
				break;
			}
		}
		// On the first Show while online, the screen is skipped and play starts directly; clearing
		// the flag stops this from happening again.
		if (manager.firstOnLine)
		{
            OnStartButtonClick();
            manager.firstOnLine = false;
        }
    }


    public void Close(){
        this.gameObject.SetActive(false);
    }
   
   void Update(){
        // Gold is read every frame, so changes made by the sub-panels show up without extra calls.
        jinbi.text = manager.gameStatus.Gold.ToString();
    }
    void FixedUpdate()
    {
        freeGoldImage.localScale+=new Vector3(dirButton, dirButton, dirButton);
        startImage.localScale+=new Vector3(dirButton, dirButton, dirButton);
        // Only freeGoldImage is checked. startImage gets the same step, so it keeps whatever
        // offset it started with.
        if (freeGoldImage.localScale.x>1.1f || freeGoldImage.localScale.x < 1f)
        {
            dirButton = -dirButton;
        }
    }
    private void SelectBuff() {
        manager.buffListPanel.Show();
    }
    private void OnStartButtonClick(){
        manager.time = 90;
        manager.Play();
    }
}
