/*
 * Shows an active buff as an icon with a quality frame and a stack counter; SetBuff shows and
 * counts it, AddBuff raises the count, and Clear hides it and resets the count.
 */
using UnityEngine;
using UnityEngine.UI;

public class BuffImage : MonoBehaviour
{
    [SerializeField]
    public Sprite[] images;
    [SerializeField]
    public Sprite[] qualities;
    [SerializeField]
    public Sprite[] number;
    [SerializeField]
    public Image image;
    [SerializeField]
    public Image quality;
    [SerializeField]
    public Image mul;
    [SerializeField]
    public Image num;
    [SerializeField]
    public Image brightness;
    [SerializeField]
    public BuffType type;

    GameManager manager;
    int mode;
    /// <summary>
    /// Stack count shown as number[count - 1], so a third stack uses number[2], and number needs as
    /// many sprites as the highest count.
    /// </summary>
    int count;

    // Start is called before the first frame update
    void Start()
    {
        manager = GameObject.Find("GameManager").GetComponent<GameManager>();
    }

    public void Clear()
    {
        this.gameObject.SetActive(false);
        count = 0;
    }

    public void AddBuff()
    {
        count++;
        num.sprite = number[count - 1];
    }

    /// <summary>
    /// Each call also adds one stack. Tag 1 shows the multiplier sign and the count; any other tag
    /// hides them and turns on the brightness image. Normal is ignored.
    /// </summary>
    public void SetBuff(BuffType t, int tag)
    {
        if (!manager)
        {
            manager = GameObject.Find("GameManager").GetComponent<GameManager>();
        }
        if (t != BuffType.Normal)
        {
            this.gameObject.SetActive(true);
            count++;
            type = t;
            if (tag == 1)
            {
                brightness.enabled = false;
                mul.enabled = true;
                num.enabled = true;
                num.sprite = number[count - 1];
            }
            else
            {
                brightness.enabled = true;
                mul.enabled = false;
                num.enabled = false;
            }
            image.sprite = images[(int)t];
            quality.sprite = qualities[manager.buffs.buffList[(int)t].Quality - 1];
        }
    }
}
