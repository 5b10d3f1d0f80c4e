/*
 * Shows a reward popup whose image swings like a pendulum every physics step, and the swing angle
 * sets a gold amount shown on its button. The button plays a reward ad, and a successful ad adds
 * that amount and closes the panel.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class FreeGoldPanel : MonoBehaviour
{
    private GameManager manager;
    private float angle;
    private float dir;
    private Image image;
    private Text text;
    private int value;
    private Transform root;

    // Start is called before the first frame update
    void Start()
    {
        manager = GameObject.Find("GameManager").GetComponent<GameManager>();
        angle = 0;
        dir = 7;
        root = transform.Find("Panel");
        image = root.Find("Image").GetComponent<Image>();
        root.Find("close").GetComponent<Button>().onClick.AddListener(Close);
        root.Find("Button").GetComponent<Button>().onClick.AddListener(Advertising);
        text = root.Find("Button").Find("Text").GetComponent<Text>();
    }

    void Advertising()
    {
        BaseManager<ADSManager>.Instance.ShowRewardAd(CmdConst.AD_Mianfeijinbi, OnAdRes);
    }

    IEnumerator Popup()
    {
        for (int i = 0; i < 10; i++)
        {
            // The scale runs 0 to 0.9 in tenths, 0.02 s apart, and is then set to full size.
            root.localScale = new Vector3(1, 1, 1) * i / 10f;
            yield return new WaitForSeconds(0.02f);
        }
        root.localScale = new Vector3(1, 1, 1);
        yield return null;
    }

    void FixedUpdate()
    {
        // A pull back toward zero in proportion to the angle, with no damping: from dir 7 at angle
        // 0 the image swings out, slows, and returns, indefinitely.
        dir -= angle * 0.007f;

        // The tier is chosen from the angle before this step's move, so the label lags one step.
        if (Mathf.Abs(angle) < 36)
        {
            value = 800;
        }
        else if (Mathf.Abs(angle) < 65)
        {
            value = 500;
        }
        else
        {
            value = 300;
        }
        text.text = value.ToString();
        angle += dir;
        Debug.Log(angle.ToString());
        image.transform.localRotation = Quaternion.Euler(0, 0, angle);
    }

    public void Show()
    {
        gameObject.SetActive(true);
        StartCoroutine(Popup());
    }

    public void Close()
    {
        gameObject.SetActive(false);
    }

    void OnAdRes(bool bRes)
    {
        if (bRes)
        {
            // Grants whatever amount the swing shows when the callback runs.
            manager.AddGold(value);
            Close();
        }
        else
        {
            manager.SetTip(true);
        }
    }
}
