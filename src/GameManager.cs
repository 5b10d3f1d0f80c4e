/*
 * Runs the match scene and owns the player's saved progress. Awake loads the JSON tables from
 * Resources and the save file. Start looks up the scene objects, builds the player's team, shows
 * the start panel and only then marks the manager ready for pause saves. A match flows from Play
 * through the DelayPlay intro to the play panel, with Update asking the helper to serve whenever
 * no ball is on the field, Goal counting scores, and Over and CleanField ending it. Gold changes,
 * restarts and pauses write GameStatus to a JSON file, and daily counters reset at 05:00 local
 * time.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using System.IO;
using System.Text;

public class GameManager : MonoBehaviour
{
    /// <summary>
    /// Length in seconds of each FPS sampling window; GetFPS averages frames over at least this
    /// much time.
    /// </summary>
    private float fpsByDeltatime = 1.5f; //fps 更新速度  值越小越快 显示越精确

    public Camera cam;
    [HideInInspector] public Role player;//玩家
    [HideInInspector] public float playerShootBias; //玩家 射门偏差

    [HideInInspector] public bool freeze;//冻结 玩家跟 对手 不能动 射门
    [HideInInspector] public Goal goal;//球门
    [HideInInspector] public Animator camAnimator;//摄像头动画
    [HideInInspector] public GameObject buffObjects;//场上的buff们
    [HideInInspector] public GameObject buffCanvas;//计数专用
    [HideInInspector] public Text text;//fps 文本 用来调试
    [HideInInspector] public List<Role> playerTeammates;

    [HideInInspector] public StageInfo currentStage;//当前关卡
    [HideInInspector] public StageInfo preStage;//挑战失败 使用的变量

    [HideInInspector] public int goalNumber;//得分
    [HideInInspector] public int[] carriedBuffs;//拥有的buff
    [HideInInspector] public List<BuffType> sceneBuffs;//当前关卡buff
    [HideInInspector] public Buffs buffs;//所有buff信息
    [HideInInspector] public GameStatus gameStatus;//玩家游戏数据

    [HideInInspector] public PlayPanel playPanel;//图形界面
    [HideInInspector] public GrowthList growthList;//成长信息
    [HideInInspector] public TaskList taskList;//任务列表
    [HideInInspector] public BallList ballList;//球列表
    [HideInInspector] public HairList hairList;//发型列表
    [HideInInspector] public ShirtList shirtList;//头巾列表
    [HideInInspector] public BuffList buffListPanel;//buff列表

    [SerializeField] public string[] allTeamNames;//所有球队名字
    [SerializeField] public Sprite[] allTeamFlags;//所有球队国旗
    [SerializeField] public Texture2D[] allBuffText;//buff的字符贴图

    [HideInInspector] public float time;//计时器，比赛用到
    

    [HideInInspector] public float shirtSpeed;//当前头巾提供的速度
    [HideInInspector] public float shirtStrength;//当前头巾提供的力量
    [HideInInspector] public int[] shirtCount;//每种特效球拥有的数量

    /// <summary>
    /// True only when LoadGame had to create a new save.
    /// </summary>
    [HideInInspector] public bool firstOnLine;//是否第一次进游戏 第二天开始任务完成数要减半

    private OfflinePrizePanel offlinePrizePanel;//离线奖励界面

    private float Power;//玩家 射门力度
    
    #region 控件
    private StartPanel startPanel;//开始界面 左下角 暂停界面 右上角 结束界面
    private ResultPanel resultPanel;

    private GameObject balls;//比赛中的球们
    private Helper helper;//玩家 当中守门员
    private RoleInfoList roles;//所有角色信息
    private GameObject opponents;//对手们
    private Stages stages;//关卡群
    #endregion 

    /// <summary>
    /// Set at the end of Start; OnApplicationPause ignores events before then, while the scene
    /// references are still unset.
    /// </summary>
    private bool init;//初始化完成了没
    private GoldPanel goldPanel;//得分动画
    private VsPanel vsPanel;//开始比赛动画
    /// <summary>
    /// 初始化
    /// </summary>
    private void Start()
    {
        buffObjects = GameObject.Find("Buffs");
        buffCanvas = GameObject.Find("BuffCanvas");
        goldPanel = GameObject.Find("Canvas").transform.Find("GoldPanel").GetComponent<GoldPanel>();
        vsPanel = GameObject.Find("Canvas").transform.Find("VsPanel").GetComponent<VsPanel>();
        vsPanel.gameObject.SetActive(false);
        goal = GameObject.Find("Goal").GetComponent<Goal>();
        opponents = GameObject.Find("Opponents");//创建对手
        startPanel = GameObject.Find("StartPanel").GetComponent<StartPanel>();
        resultPanel = GameObject.Find("ResultPanel").GetComponent<ResultPanel>();
        playPanel = GameObject.Find("PlayPanel").GetComponent<PlayPanel>();
        buffListPanel = GameObject.Find("BuffListPanel").GetComponent<BuffList>();
        offlinePrizePanel = GameObject.Find("Canvas").transform.Find("OfflinePrizePanel").GetComponent<OfflinePrizePanel>();
        balls = GameObject.Find("Balls");//获取球们
        helper = GameObject.Find("Helper").GetComponent<Helper>();//获取助手
        player = GameObject.Find("Player").GetComponent<Role>();//获取玩家
        // Relies on roles, which Awake has already read from the Roles table.
        player.Init(roles.player, RoleType.Player);
        camAnimator = cam.GetComponent<Animator>();
        CreateTeammate();
        Restart();
        offlinePrizePanel.Show();
        init = true;
        // Hands this instance to the ad manager so a verified ad close can update gameStatus.
        BaseManager<ADSManager>.Instance.SetGameManager(this);//初始化广告
    }
    /// <summary>
    /// 初始化
    /// </summary>
    private void Awake()
    {
        BaseManager<AppLogManager>.Instance.Init();
        // Starting the ad manager here, in Awake, begins SDK setup before Start has given it this
        // GameManager.
        BaseManager<ADSManager>.Instance.Init();
        BaseManager<AppLogManager>.Instance.BILogin();
        shirtSpeed = 0;
        shirtStrength = 0;
        #region 读取JSON
        taskList = JsonUtility.FromJson<TaskList>(Resources.Load<TextAsset>("Task").text);
        roles = JsonUtility.FromJson<RoleInfoList>(Resources.Load<TextAsset>("Roles").text);
        buffs = JsonUtility.FromJson<Buffs>(Resources.Load<TextAsset>("Buffs").text);
        growthList = JsonUtility.FromJson<GrowthList>(Resources.Load<TextAsset>("Growth").text);
        ballList = JsonUtility.FromJson<BallList>(Resources.Load<TextAsset>("Ball").text);
        hairList = JsonUtility.FromJson<HairList>(Resources.Load<TextAsset>("Hair").text);
        shirtList = JsonUtility.FromJson<ShirtList>(Resources.Load<TextAsset>("Shirt").text);
        #endregion
        // Sized to the number of buffs in the Buffs table.
        carriedBuffs = new int[buffs.buffList.Length];
        sceneBuffs = new List<BuffType>();
        stages = JsonUtility.FromJson<Stages>(Resources.Load<TextAsset>("Stage").text);//获取关卡
        preStage = currentStage;
        time = 90;
        // Scales the field of view with the aspect ratio: a 1920×1080 screen gives 30 / 1920 ×
        // 1080 = 16.875 degrees.
        cam.fieldOfView = 30f / Screen.width * Screen.height;
        // Loaded last because LoadGame looks up currentStage through GetStage, which needs stages.
        LoadGame();
    }

    private void OnApplicationPause(bool pause)
    {
        // Saves on pause and reloads on resume, so returning after 05:00 also applies the daily
        // reset in LoadGame.
        if (init)
        {
            if (pause)
            {
                SaveGame();
            }
            else
            {
                LoadGame();
            }
        }
    }

    /// <summary>
    /// A negative value is a spend: AddGold(-50) adds 50 to UsedGoldTotal and lowers Gold by 50
    /// with no animation. A positive value plays the gold popup. Every call saves.
    /// </summary>
    public void AddGold(int value)
    {
        if (value < 0)
        {
            gameStatus.UsedGoldTotal -= value;
        }
        else
        {
            goldPanel.Show(value);
        }
        gameStatus.Gold += value;
        SaveGame();
    }//增加得分

    /// <summary>
    /// Linear search by chapter and scene; returns null when no stage matches.
    /// </summary>
    public StageInfo GetStage(int chapterID, int sceneID)
    {
        for (int i = 0; i < stages.stageList.Length; i++)
            if (stages.stageList[i].ChapterID == chapterID && stages.stageList[i].SceneID == sceneID)
                return stages.stageList[i];
        return null;
    }
    /// <summary>
    /// 摄像头震动，本关重新尝试时使用。
    /// </summary>
    public void ShakeCamera()
    {
        StartCoroutine(Shake());
    }
    /// <summary>
    /// 文本DEBUG 显示
    /// </summary>
    /// <param name="str"></param>

    public void DebugLog(string str)
    {
        text.text = str;
    }//调试用的 log

    private IEnumerator Shake()
    {
        // Five random viewport offsets of up to ±0.025, each held 0.02 s of real time, so the
        // shake runs even if timeScale is zero.
        float shakeDelta = 0.025f;
        for (int i = 0; i < 5; i++)
        {
            cam.rect = new Rect(shakeDelta * (-1 + 2 * UnityEngine.Random.value), shakeDelta * (-1 + 2 * UnityEngine.Random.value), 1, 1);
            yield return new WaitForSecondsRealtime(0.02f);
        }
        cam.rect = new Rect(0, 0, 1, 1);
        // Restores normal time speed after the shake.
        Time.timeScale = 1f;
        yield return null;
    }//震动协程


    /// <summary>
    /// 得分事件，目前得分和GoalNumber必定相同，gameStatus加一是为了之后关卡可能更改得分了？
    /// </summary>
    public void Goal()
    {
        gameStatus.GoalNumPerDay++;
        gameStatus.GoalNumTotal++;
        // goalNumber counts this match only and is reset in Play; the gameStatus counters persist.
        goalNumber++;
        Handheld.Vibrate();

    }

    public void Play() //开始比赛
    {
        // The player starts at the origin facing 180 degrees, which DelayPlay then turns back to
        // 0.
        player.CleanPower();
        player.transform.position = Vector3.zero;
        player.transform.rotation = Quaternion.Euler(0f, 180f, 0f);
        CreateOpponentTeam(currentStage.Team);
        camAnimator.SetTrigger("Play");

        StartCoroutine(DelayPlay());
        goalNumber = 0;
        startPanel.Close();
        resultPanel.Show(false);
        BaseManager<AppLogManager>.Instance.BILevelup(currentStage.Team);
    }

    private IEnumerator DelayPlay()
    {
        // Rotates 5 degrees per physics step from 180 down past 0, 37 steps in all. It then snaps
        // to exactly 0 because the loop ends at -5.
        int i = 180;
        while (i >= 0)
        {
            i -= 5;
            player.transform.rotation = Quaternion.Euler(0f, i, 0f);
            yield return new WaitForFixedUpdate();
        }
        player.transform.rotation = Quaternion.Euler(0f, 0f, 0f);
        vsPanel.Show(player.roleInfo.Team, currentStage.Team, currentStage.Goal, currentStage.StageName);
        // The VS panel stays up for 3 seconds of scaled time before play begins and buffs are
        // applied.
        yield return new WaitForSeconds(3f);
        vsPanel.Close();
        playPanel.Play();
        player.InitBuff();
    }//开始比赛协程

    /// <summary>
    /// 每次比赛结束，清理关卡内容。
    /// </summary>
    public void CleanField()
    {
        // Destroy is deferred to the end of the frame, so childCount stays fixed and indexing
        // through the children reaches every one.
        for (int i = 0; i < balls.transform.childCount; i++)
        {
            Destroy(balls.transform.GetChild(i).gameObject);
        }
        for (int i = 0; i < opponents.transform.childCount; i++)
        {
            Destroy(opponents.transform.GetChild(i).gameObject);
        }
        for (int i = 0; i < buffObjects.transform.childCount; i++)
        {
            Destroy(buffObjects.transform.GetChild(i).gameObject);
        }
        for (int i = 0; i < buffCanvas.transform.childCount; i++)
        {
            Destroy(buffCanvas.transform.GetChild(i).gameObject);
        }
        freeze = false;
    }
    /// <summary>
    /// 关卡结束，弹出结束painel
    /// </summary>
    public void Over()
    {
        // Freezes both the manager and the player so no movement or shots happen while the result
        // panel is up.
        freeze = true;
        player.playerProperty.freeze = true;
        startPanel.Close();
        playPanel.Close();
        resultPanel.Show(true);
    }

    /// <summary>
    /// 创建球
    /// </summary>
    /// <param name="pos">创建的位置</param>
    /// <param name="type">种类，影响之后运动轨迹</param>
    /// <returns></returns>
    public Ball CreateBall(Vector3 pos, BallType type)
    {
        // Past 100 balls only Gun balls are still made; other types return null, which callers
        // such as Helper.Shoot must allow for.
        if (balls.transform.childCount > 100 && type != BallType.Gun)
        {
            return null;
        }
        // The running count gives each ball a unique name.
        ballNumber++;
        GameObject ball = Instantiate(Resources.Load<GameObject>("Ball"));
        ball.transform.parent = balls.transform;
        ball.transform.position = pos;
        // Ball size follows the player's bigBall property on all three axes.
        ball.transform.localScale = new Vector3(player.playerProperty.bigBall, player.playerProperty.bigBall, player.playerProperty.bigBall);
        ball.GetComponent<Rigidbody>().velocity = new Vector3(0, 0, -1);
        ball.name = ballNumber.ToString();
        ball.layer = 6;//自己射出的球才会算是新球
        ball.GetComponent<Ball>().type = type;
        return ball.GetComponent<Ball>();
    }
    private int ballNumber = 0;

    /// <summary>
    /// Returns to the start panel with the player reset and facing 180 degrees, and saves progress.
    /// </summary>
    public void Restart()
    {
        buffListPanel.Close();
        player.ResetPlayer();
        player.CleanPower();
        player.transform.position = Vector3.zero;
        player.transform.rotation = Quaternion.Euler(0f, 180f, 0f);
        startPanel.Show();
        playPanel.Close();
        resultPanel.Show(false);
        SaveGame();
    }


    private float passedTime = 0;        //一段时间内经过的时间，当经过的时间大于等于指定的时间差期间就会计算一次fps. 
    private int frameCount = 0;          //一段时间内帧的数量,与passedTime加起来才是一次计算fps的时间段. 
    private float realtimeFPS;

    private void GetFPS()
    {
        // Sampling only runs when a debug text is assigned.
        if (text == null)
        {
            return;
        }
        frameCount++;  //帧数  
        passedTime += Time.deltaTime; //增加时间，是判断循环中的时间条件的 
        if (passedTime >= fpsByDeltatime)
        {
            // Average over the window: 90 frames in 1.5 s gives 60.0.
            realtimeFPS = frameCount / passedTime; //计算公式 
            DebugLog("FPS:  " + realtimeFPS.ToString("f1"));
            passedTime = 0;
            frameCount = 0;
        }
    }//显示fps函数
    private void Update()
    {
        var tNow = System.DateTime.Now;
        // The daily reset fires on every frame from 05:00:00 to 05:00:03 local time, and repeating
        // it in that window gives the same result. It clears the per-day counters and sets the
        // first five task entries to 1, and it is not saved until the next SaveGame.
        if (tNow.Hour == 5 && tNow.Minute == 0 && tNow.Second < 4)
        {
            gameStatus.PassScenePerDay = 0;
            gameStatus.GoalNumPerDay = 0;
            gameStatus.OpenBoxPerDay = 0;
            gameStatus.UpNumPerDay = 0;
            gameStatus.VideoNumPerDay = 0;
            gameStatus.Tasks[0] = 1;
            gameStatus.Tasks[1] = 1;
            gameStatus.Tasks[2] = 1;
            gameStatus.Tasks[3] = 1;
            gameStatus.Tasks[4] = 1;
        }
        GetFPS();
        // Auto-serve happens only during play, when the field has no balls and the helper is idle;
        // ServeBall starts the helper's walk out.
        if (playPanel.gameObject.activeSelf && balls.transform.childCount == 0 && !helper.IsWorking())
            helper.ServeBall();
    }//每次帧更新

    /// <summary>
    /// 读取对手球队
    /// </summary>
    /// <param name="team"></param>
    private void CreateOpponentTeam(string team)
    {
        // teammatesIndex[i] keeps the roles table index of teammates[i], so the second pass can
        // read that role's Teammates list.
        List<int> teammatesIndex = new List<int>();
        List<Role> teammates = new List<Role>();
        for (int i = 0; i < roles.roles.Length; i++)
        {
            RoleInfo roleInfo = roles.roles[i];
            if (roleInfo.Team == team)
            {
                GameObject obj = Instantiate(Resources.Load<GameObject>("Role"));
                obj.transform.parent = opponents.transform;
                Role roleComponent = obj.GetComponent<Role>();
                roleComponent.Init(roleInfo, RoleType.Opponent);
                teammatesIndex.Add(i);
                teammates.Add(roleComponent);
            }
        }
        // Links each role to the others in the same team whose Role name appears in its Teammates
        // list. i != k keeps a role from linking to itself, and a name listed twice is added
        // twice.
        for (int i = 0; i < teammates.Count; i++)
        {
            for (int j = 0; j < roles.roles[teammatesIndex[i]].Teammates.Length; j++)
            {
                for (int k = 0; k < teammates.Count; k++)
                {
                    if (i != k && roles.roles[teammatesIndex[i]].Teammates[j] == teammates[k].name)
                    {
                        teammates[i].teammates.Add(teammates[k]);
                    }
                }
            }
        }
    }

    private void CreateTeammate()
    {
        List<int> teammatesIndex = new List<int>();
        List<Role> teammates = new List<Role>();
        for (int i = 0; i < roles.roles.Length; i++)
        {
            RoleInfo roleInfo = roles.roles[i];
            // Only roles of the player's fixed team string are built. They stay inactive, are not
            // parented, and each is also added to playerTeammates.
            if (roleInfo.Team == "玩家队")
            {
                GameObject obj = Instantiate(Resources.Load<GameObject>("Role"));
                obj.SetActive(false);
                Role roleComponent = obj.GetComponent<Role>();
                roleComponent.Init(roleInfo, RoleType.Teammate);
                teammatesIndex.Add(i);
                teammates.Add(roleComponent);
                playerTeammates.Add(roleComponent);
            }
        }
        // Same linking pass as CreateOpponentTeam.
        for (int i = 0; i < teammates.Count; i++)
        {
            for (int j = 0; j < roles.roles[teammatesIndex[i]].Teammates.Length; j++)
            {
                for (int k = 0; k < teammates.Count; k++)
                {
                    if (i != k && roles.roles[teammatesIndex[i]].Teammates[j] == teammates[k].name)
                    {
                        teammates[i].teammates.Add(teammates[k]);
                    }
                }
            }
        }
    }

    public void LoadGame()
    {
        // An existing save file is read whole; currentStage is taken from the saved chapter and
        // scene IDs.
        if (File.Exists(Application.persistentDataPath + "/GameStatus.json"))//如果有 加载玩家数据
        {
            firstOnLine = false;
            gameStatus = new GameStatus();
            gameStatus.ChapterBuffs = new List<BuffType>();
            using (StreamReader sr = new StreamReader(Application.persistentDataPath + "/GameStatus.json"))
            {
                gameStatus = JsonUtility.FromJson<GameStatus>(sr.ReadToEnd());
                currentStage = GetStage(gameStatus.ChapterID, gameStatus.SceneID);
                sr.Close();
            }
            // Finds the latest 05:00 boundary: at 03:30 on the 10th it is 05:00 on the 9th, and at
            // 07:00 on the 10th it is 05:00 on the 10th.
            System.DateTime tNow = System.DateTime.Now;
            if (tNow.Hour < 5)
            {
                tNow = tNow.AddDays(-1);
            }
            tNow = new System.DateTime(tNow.Year, tNow.Month, tNow.Day, 5, 0, 0);
            System.DateTime tLast = new System.DateTime(gameStatus.Year, gameStatus.Month, gameStatus.Day, gameStatus.Hour, gameStatus.Minute, gameStatus.Second);
            // A save stamped before that boundary belongs to an earlier day, so the per-day
            // counters and the first five tasks are reset and saved.
            if (tLast < tNow)
            {
                gameStatus.PassScenePerDay = 0;
                gameStatus.GoalNumPerDay = 0;
                gameStatus.OpenBoxPerDay = 0;
                gameStatus.UpNumPerDay = 0;
                gameStatus.VideoNumPerDay = 0;
                gameStatus.Tasks[0] = 1;
                gameStatus.Tasks[1] = 1;
                gameStatus.Tasks[2] = 1;
                gameStatus.Tasks[3] = 1;
                gameStatus.Tasks[4] = 1;
                SaveGame();
            }
        }
        else//否则 创建新存档
        {
            // A new save starts at chapter 1, scene 1, with upgrade levels of 1 and the Gun skill.
            firstOnLine = true;
            gameStatus = new GameStatus();
            gameStatus.ChapterBuffs = new List<BuffType>();
            sceneBuffs = new List<BuffType>();
            gameStatus.ShootSpeedUpLevel = gameStatus.MoveSpeedUpLevel = gameStatus.UniqueSkillLevel = 1;
            gameStatus.Name = "中国队勇夺世界杯";
            gameStatus.Team = "中国";
            gameStatus.ChapterID = 1;
            gameStatus.SceneID = 1;
            gameStatus.Skill = UniqueSkill.Gun;
            currentStage = GetStage(1, 1);
            string json = JsonUtility.ToJson(gameStatus);
            using (FileStream fsw = new FileStream(Application.persistentDataPath + "/GameStatus.json", FileMode.OpenOrCreate, FileAccess.Write))
            {
                byte[] buff = Encoding.UTF8.GetBytes(json);
                fsw.Write(buff, 0, buff.Length);
                fsw.Close();
            }
            // The timestamp and empty lists are set after the first write, and SaveGame below
            // rewrites the file with them.
            gameStatus.Year = System.DateTime.Now.Year;
            gameStatus.Month = System.DateTime.Now.Month;
            gameStatus.Day = System.DateTime.Now.Day;
            gameStatus.Hour = System.DateTime.Now.Hour;
            gameStatus.Minute = System.DateTime.Now.Minute;
            gameStatus.Second = System.DateTime.Now.Second;
            gameStatus.Tasks = new List<int>();
            gameStatus.Balls = new List<int>();
            gameStatus.Hairs = new List<int>();
            gameStatus.Shirts = new List<int>();
            SaveGame();
        }
    }


    public void SetTip(bool b)
    {
        playPanel.SetTip(b);
    }

    public void SaveGame()
    {
        // The save time is stamped on every write; LoadGame compares it with the 05:00 boundary.
        gameStatus.Year = System.DateTime.Now.Year;
        gameStatus.Month = System.DateTime.Now.Month;
        gameStatus.Day = System.DateTime.Now.Day;
        gameStatus.Hour = System.DateTime.Now.Hour;
        gameStatus.Minute = System.DateTime.Now.Minute;
        gameStatus.Second = System.DateTime.Now.Second;
        string json = JsonUtility.ToJson(gameStatus);
        // FileMode.Create truncates the old file, so a shorter JSON leaves no stale bytes.
        using (FileStream fsw = new FileStream(Application.persistentDataPath + "/GameStatus.json", FileMode.Create, FileAccess.Write))
        {
            byte[] buff = Encoding.UTF8.GetBytes(json);
            fsw.Write(buff, 0, buff.Length);
            fsw.Close();
        }
    }
}
