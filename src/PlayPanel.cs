using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Match HUD: counts GameManager.time down while the game is not frozen, shows the time, the goals
/// against the stage's target and the power bar, fires the special shot, holds the picked-up buff
/// icons, and ends the match through GameManager.Over when the time is up.
/// </summary>
public class PlayPanel : MonoBehaviour
{
    [SerializeField] public GameObject buffImage;//buff图标
    private GameManager manager;
    private Text timeText;
    private Text goalText;
    private Slider power;
    private GameObject tip;
    private Transform buffs;

    void Init()
    {
        if (!manager)
        {
            manager = GameObject.Find("GameManager").GetComponent<GameManager>();
            timeText = transform.Find("Time").GetComponent<Text>();
            goalText = transform.Find("GoalText").GetComponent<Text>();
            power = transform.Find("Power").GetComponent<Slider>();
            tip = transform.Find("Tip").gameObject;
            buffs = transform.Find("BuffIcons");
            transform.Find("FireButton").GetComponent<Button>().onClick.AddListener(Fire);
        }
    }

    void Start()
    {
        Init();
    }

    public void Play()
    {
        Init();
        gameObject.SetActive(true);
        for (int i = 0; i < buffs.childCount; i++)
        {
            Destroy(buffs.GetChild(i).gameObject);
        }
    }

    public void Close()
    {
        gameObject.SetActive(false);
    }

    public void SetTip(bool b)
    {
        Init();
        tip.SetActive(b);
    }

    /// <summary>
    /// A buff already shown counts up on its icon; a new one gets its own icon.
    /// </summary>
    public void AddBuff(BuffType type)
    {
        Init();
        for (int i = 0; i < buffs.childCount; i++)
        {
            BuffImage image = buffs.GetChild(i).GetComponent<BuffImage>();
            if (image.type == type)
            {
                image.AddBuff();
                return;
            }
        }
        GameObject g = Instantiate(buffImage);
        g.transform.parent = buffs;
        g.GetComponent<BuffImage>().SetBuff(type, 1);
    }

    void Fire()
    {
        manager.player.Fire();
    }

    void Update()
    {
        if (!manager.freeze)
        {
            manager.time -= Time.deltaTime;
        }
        timeText.text = Mathf.Ceil(Mathf.Max(manager.time, 0)).ToString();
        goalText.text = manager.goalNumber + "/" + manager.currentStage.Goal;
        power.value = manager.player.GetPower() / 100f;
        //时间到 比赛结束
        if (manager.time <= 0)
        {
            manager.Over();
        }
    }
}
