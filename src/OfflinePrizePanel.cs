/*
 * Offers a gold prize: Show copies the current stage's OfflinePrize into value and the label,
 * Button pays that value through AddGold and hides the panel, and close only hides it.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Offline prize offered at launch: the current stage's OfflinePrize in gold.
/// </summary>
public class OfflinePrizePanel : MonoBehaviour
{
    private GameManager manager;
    private Text text;
    private int value;

    void Init()
    {
        if (!manager)
        {
            manager = GameObject.Find("GameManager").GetComponent<GameManager>();
            text = transform.Find("Text").GetComponent<Text>();
            transform.Find("Button").GetComponent<Button>().onClick.AddListener(GetPrize);
            transform.Find("close").GetComponent<Button>().onClick.AddListener(Close);
        }
    }

    void Start()
    {
        Init();
    }

    public void Show()
    {
        // The scene builds this panel hidden, so Start may not have run yet, and Init is called
        // here as well.
        Init();
        value = manager.currentStage.OfflinePrize;
        text.text = value.ToString();
        gameObject.SetActive(true);
    }

    void GetPrize()
    {
        manager.AddGold(value);
        Close();
    }

    public void Close()
    {
        gameObject.SetActive(false);
    }
}
