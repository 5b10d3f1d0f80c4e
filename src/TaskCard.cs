/*
 * Shows one task's progress and reward, recomputing it every frame from GameManager's counters.
 * The panel must call SetTask before the first Update, and Start caches the child widgets and
 * hides the status images and buttons. Progress is chosen by the task's Tab and Type and clamped
 * to Aim. It selects between an in-progress marker, a claimed marker and the two claim buttons.
 * Claiming pays gold and sets the task's saved state to 2; for achievements, the card then moves
 * on to the task that this one unlocks.
 */
using UnityEngine;
using UnityEngine.UI;

public class TaskCard : MonoBehaviour
{
    public int mode = 1;
    GameManager manager;
    [SerializeField] public Sprite jindutiao;
    Image fill;
    Task task;
    Text textAim;
    Text textGoldNum;
    Text textTitle;
    GameObject image1, image2, btn1, btn2;
    Slider slider;
    void Start()
    {
        manager = GameObject.Find("GameManager").GetComponent<GameManager>();
        fill = transform.Find("Slider").Find("Background").Find("Fill Area")
            .Find("Fill").Find("Image").GetComponent<Image>();
        slider = transform.Find("Slider").GetComponent<Slider>();
        btn1 = transform.Find("Button").gameObject;
        btn2 = transform.Find("Button1").gameObject;
        btn1.GetComponent<Button>().onClick.AddListener(Advertising);
        btn2.GetComponent<Button>().onClick.AddListener(GetPrize);

        textAim = transform.Find("Text").GetComponent<Text>();
        textGoldNum = transform.Find("GoldNum").GetComponent<Text>();
        textTitle = transform.Find("Title").GetComponent<Text>();
        image1 = transform.Find("Image1").gameObject;
        image2 = transform.Find("Image2").gameObject;
        image1.SetActive(false);
        image2.SetActive(false);
        btn1.SetActive(false);
        btn2.SetActive(false);
    }

    void Advertising()
    {
        // The ad result comes back through OnAdRes.
        ADSManager.Instance.ShowRewardAd(CmdConst.AD_Renwufanbei, OnAdRes);
    }
    void OnAdRes(bool bRes)
    {
        // A watched ad pays twice RewardAmount. A failed ad changes nothing except showing the
        // failure tip.
        if(bRes)
        {
            manager.AddGold(task.RewardAmount * 2);
            // Saved states are indexed by ID - 1, so task IDs must be 1-based and match their
            // order in taskList.
            manager.gameStatus.Tasks[task.ID - 1] = 2;
            // Achievement chain: the first task whose OpenCondition equals this ID becomes the
            // card's task and is set to 1 (waiting). If no task matches, the card keeps the task
            // it just claimed.
            if (task.Tab == 2)
            {
                foreach (var t in manager.taskList.tasks)
                {
                    if (t.OpenCondition == task.ID)
                    {
                        task = t;
                        manager.gameStatus.Tasks[task.ID - 1] = 1;
                        break;
                    }
                }
            }
            Close();
        }
        else
        {
            //播放广告失败的提示
            manager.SetTip(true);
        }
    }
    void GetPrize()
    {
        manager.AddGold(task.RewardAmount);
        manager.gameStatus.Tasks[task.ID - 1] = 2;
        if (task.Tab == 2)
        {
            foreach (var t in manager.taskList.tasks)
            {
                if (t.OpenCondition == task.ID)
                {
                    task = t;
                    manager.gameStatus.Tasks[task.ID - 1] = 1;
                    break;
                }
            }
        }
        Close();
    }
    void Close()
    {

    }
    void Update()
    {
        textTitle.text = task.Desc;
        textGoldNum.text = task.RewardAmount.ToString();
        int value = 0;
        // Tab 2 reads lifetime totals, and any other Tab reads per-day counters. A Type not listed
        // leaves value at 0.
        if (task.Tab == 2)
        {
            fill.sprite = jindutiao;
            if (task.Type == 5)
            {
                value = manager.gameStatus.GoalNumTotal;
            }
            else if (task.Type == 6)
            {
                // Counts the chapters before the currently open ChapterID.
                value = manager.gameStatus.ChapterID - 1;
            }
            else if (task.Type == 7)
            {
                // Counts entries whose state is above 1, which means unlocked or equipped.
                for (int i = 0; i < manager.gameStatus.Shirts.Count; i++)
                {
                    if (manager.gameStatus.Shirts[i] > 1)
                        value++;
                }
            }
            else if (task.Type == 8)
            {
                for (int i = 0; i < manager.gameStatus.Hairs.Count; i++)
                {
                    if (manager.gameStatus.Hairs[i] > 1)
                        value++;
                }
            }
            else if (task.Type == 9)
            {
                for (int i = 0; i < manager.gameStatus.Balls.Count; i++)
                {
                    if (manager.gameStatus.Balls[i] > 1)
                        value++;
                }
            }
            else if (task.Type == 10)
            {
                value = manager.gameStatus.KillTotal;
            }
            else if (task.Type == 11)
            {
                value = manager.gameStatus.UsedGoldTotal;
            }
        }
        else
        {
            if (task.Type == 1)
            {
                value = manager.gameStatus.PassScenePerDay;
            }
            else if (task.Type == 2)
            {
                value = manager.gameStatus.UpNumPerDay;
            }
            else if (task.Type == 3)
            {
                value = manager.gameStatus.OpenBoxPerDay;
            }
            else if (task.Type == 4)
            {
                value = manager.gameStatus.VideoNumPerDay;
            }
            else if (task.Type == 5)
            {
                value = manager.gameStatus.GoalNumPerDay;
            }
        }
        // Below Aim shows image1. At or above Aim, it shows image2 if the task is already claimed,
        // otherwise both claim buttons.
        if (value < task.Aim)
        {
            image1.SetActive(true);
            image2.SetActive(false);
            btn1.SetActive(false);
            btn2.SetActive(false);
        }
        else
        {
            if (manager.gameStatus.Tasks[task.ID - 1] == 2)
            {
                image1.SetActive(false);
                image2.SetActive(true);
                btn1.SetActive(false);
                btn2.SetActive(false);
            }
            else
            {
                image1.SetActive(false);
                image2.SetActive(false);
                btn1.SetActive(true);
                btn2.SetActive(true);
            }

            // Clamping keeps the bar full and the label at Aim: with Aim 10 and 7 goals the card
            // shows 7/10 and 0.7, and with 12 goals it shows 10/10 and 1.
            value = task.Aim;
        }
        slider.value = (float)value / task.Aim;
        textAim.text = value.ToString() + "/" + task.Aim.ToString();
    }
    public void SetTask(Task t)
    {
        task = t;
    }
}
