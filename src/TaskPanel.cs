/*
 * Opens the task list. Init runs once to cache the two scroll contents and to seed saved states
 * for tasks new to the save. Show builds a TaskCard for every daily task (Tab 1) and for each
 * other task whose state is 1. It then applies the toggle's tab, activates the panel and plays a
 * scale-up animation. The toggle switches between the two scrolls, and Close destroys every card
 * and hides the panel.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TaskPanel : MonoBehaviour
{
    [SerializeField] public GameObject taskCard;
    GameManager manager;
    Transform content1;
    Transform content2;
    GameObject tab1, tab2;
    Transform root;
    Toggle toggle;
    void Init()
    {
        if (!manager)
        {
            manager = GameObject.Find("GameManager").GetComponent<GameManager>();
            root = transform.Find("Panel");
            tab1 = root.Find("Scroll1").gameObject;
            tab2 = root.Find("Scroll2").gameObject;
            content1 = tab1.transform.Find("Viewport").Find("Content");
            content2 = tab2.transform.Find("Viewport").Find("Content");
            root.Find("close").Find("CloseButton").GetComponent<Button>().onClick.AddListener(Close);
            toggle = root.Find("Toggle1").GetComponent<Toggle>();
            toggle.onValueChanged.AddListener((b) =>
            {
                Tab(b);
            });
            //任务文件初始化
            if (manager.gameStatus.Tasks.Count < manager.taskList.tasks.Length)
            {
                for (int i = manager.gameStatus.Tasks.Count; i < manager.taskList.tasks.Length; i++)
                {
                    Task task = manager.taskList.tasks[i];
                    if (task.Type == 1)
                    {
                        manager.gameStatus.Tasks.Add(1);
                    }
                    else if (task.OpenCondition == 0)
                    {
                        manager.gameStatus.Tasks.Add(1);
                    }
                    else
                        manager.gameStatus.Tasks.Add(0);
                }
            }
        }
    }

    public void Show()
    {
        Init();
        
        foreach (Task task in manager.taskList.tasks)
        {
            if (task.Tab == 1)
            {
                GameObject g = Instantiate(taskCard, Vector3.zero, Quaternion.identity);
                g.GetComponent<TaskCard>().SetTask(task);
                g.transform.parent = content1;
                g.transform.localPosition = new Vector3(g.transform.position.x, g.transform.position.y, 0);
                g.transform.localScale = new Vector3(1, 1, 1);
                g.transform.localRotation = Quaternion.Euler(0, 0, 0);
            }
            else
            {
                // Only the current step of each achievement chain is shown, so tasks in states 0
                // and 2 are skipped.
                if (manager.gameStatus.Tasks[task.ID - 1] == 1)
                {
                    GameObject g = Instantiate(taskCard, Vector3.zero, Quaternion.identity);
                    g.GetComponent<TaskCard>().SetTask(task);
                    g.transform.parent = content2;
                    g.transform.localPosition = new Vector3(g.transform.position.x, g.transform.position.y, 0);
                    g.transform.localScale = new Vector3(1, 1, 1);
                    g.transform.localRotation = Quaternion.Euler(0, 0, 0);
                }
            }
        }
        // Applied directly because the toggle raises its event only when its value changes.
        Tab(toggle.isOn);
        gameObject.SetActive(true);
        //播放弹出动画
        StartCoroutine(Popup());
    }
    public void Close()
    {
        Init();
        // Destroy is deferred to the end of the frame, so counting up through the children removes
        // each card.
        for (int i = 0; i < content1.childCount; i++)
        {
            Destroy(content1.GetChild(i).gameObject);
        }
        for (int i = 0; i < content2.childCount; i++)
        {
            Destroy(content2.GetChild(i).gameObject);
        }
        //隐藏界面
        gameObject.SetActive(false);
    }
    // Start is called before the first frame update
    void Start()
    {
        Init();
    }
    void Tab(bool b)
    {
        if (b)
        {
            tab1.SetActive(true);
            tab2.SetActive(false);
        }
        else
        {
            tab1.SetActive(false);
            tab2.SetActive(true);
        }

    }
    /// <summary>
    /// Grows the panel from scale 0 to 0.9 in ten steps 0.02 seconds apart, about 0.2 seconds, then
    /// snaps it to full size.
    /// </summary>
    IEnumerator Popup()
    {
        for (int i = 0; i < 10; i++)
        {
            root.localScale = new Vector3(1, 1, 1) * i / 10f;
            yield return new WaitForSeconds(0.02f);
        }

        root.localScale = new Vector3(1, 1, 1);
        yield return null;
    }
}
