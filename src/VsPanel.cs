/*
 * Shows a pre-match panel with two team names, a description and a goal number, then fades it out
 * on Close. Show fills the texts and picks each flag by finding the name in manager.allTeamNames
 * and taking the sprite at the same index of allTeamFlags. While the panel is active, FixedUpdate
 * pulses the inner board's scale.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class VsPanel : MonoBehaviour
{
    GameManager manager;

    Text text1;
    Text text2;
    Text text3;
    Text text4;
    Image flag1;
    Image flag2;

    float dirButton;
    Transform board;
    void Start()
    {

    }

    /// <summary>
    /// Lazily caches references, guarded by manager being unset, because Show can run on an
    /// inactive panel whose Start has not run; every entry point calls it first.
    /// </summary>
    void Init()
    {
        if (!manager)
        {
            manager = GameObject.Find("GameManager").GetComponent<GameManager>();
            text1 = transform.Find("Text1").GetComponent<Text>();
            text2 = transform.Find("Text2").GetComponent<Text>();
            text3 = transform.Find("Text3").GetComponent<Text>();
            text4 = transform.Find("Image").Find("Text4").GetComponent<Text>();
            flag1 = transform.Find("flag1").GetComponent<Image>();
            flag2 = transform.Find("flag2").GetComponent<Image>();
            board = transform.Find("Image");
            dirButton = 0.003f;
        }
    }

    //进入比赛
    public void Show(string name1, string name2, int goal, string des)
    {
        Init();
        gameObject.SetActive(true);
        //设置为半透明
        GetComponent<Image>().color = new Color(GetComponent<Image>().color.r, GetComponent<Image>().color.g, GetComponent<Image>().color.b, 0.7f);
        text1.text = name1;
        text2.text = name2;
        text3.text = des;
        text4.text = goal + "";
        //根据队名设置旗帜
        for(int i = 0; i < manager.allTeamNames.Length; i++)
        {
            if (manager.allTeamNames[i] == name1)
            {
                flag1.sprite = manager.allTeamFlags[i];
            }

            if (manager.allTeamNames[i] == name2)
            {
                flag2.sprite = manager.allTeamFlags[i];
            }
        }
    }

    private void FixedUpdate()
    {
        Init();
        // Grows by 0.003 per fixed step and reverses past 1.1 or below 1, so one swing from 1 to
        // 1.1 takes about 34 steps.
        board.localScale += new Vector3(dirButton, dirButton, dirButton);
        if (board.localScale.x > 1.1f || board.localScale.x < 1f)
        {
            dirButton = -dirButton;
        }
    }

    public void Close()
    {
        Init();
        StartCoroutine(DelayClose());
    }

    IEnumerator DelayClose()
    {
        //渐渐淡出
        for (int i = 0; i < 10; i++)
        {
            // Multiplies alpha by 0.9, 0.8 and so on down to 0: from 0.7 it goes to 0.63, then
            // 0.504, and the last step makes it fully transparent, over about 0.4 seconds.
            transform.GetComponent<Image>().color = transform.GetComponent<Image>().color * new Color(1, 1, 1, 0.9f - 0.1f * i);
            yield return new WaitForSeconds(0.04f);
        }
        yield return null;
        gameObject.SetActive(false);
    }

}
