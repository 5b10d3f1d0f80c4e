/*
 * Shows one buff as a card: SetBuff fills its icon, two quality frames, short name and long
 * description from the manager's buff table, indexed by the BuffType value. The mode field decides
 * whether the card is a clickable choice or a non-clickable card that shows a reselect control.
 */
using UnityEngine;
using UnityEngine.UI;

public class BuffCard : MonoBehaviour
{
    [SerializeField]
    public Sprite[] images;
    [SerializeField]
    public Sprite[] qualities1;
    [SerializeField]
    public Sprite[] qualities2;
    [SerializeField]
    public Image image;
    [SerializeField]
    public Image quality1;
    [SerializeField]
    public Image quality2;
    [SerializeField]
    public GameObject reselect;
    [SerializeField]
    public Text description;
    /// <summary>
    /// 0 makes the card a clickable pick with reselect hidden; any other value disables the button.
    /// </summary>
    [SerializeField]
    public int mode;
    [HideInInspector]
    public BuffType type;

    Text shortName;
    GameManager manager;


    // Start is called before the first frame update
    void Start()
    {
        manager = GameObject.Find("GameManager").GetComponent<GameManager>();
        shortName = transform.Find("Panel").Find("Text").GetComponent<Text>();

        if (mode == 0)
        {
            transform.GetComponent<Button>().enabled = true;
            reselect.gameObject.SetActive(false);
        }
        else
        {
            transform.GetComponent<Button>().enabled = false;
        }
    }

    // Update is called once per frame
    void Update()
    {
    }

    /// <summary>
    /// Fetches its own references because it can be called before Start; BuffType.Normal is ignored
    /// and leaves the card unchanged.
    /// </summary>
    public void SetBuff(BuffType t)
    {
        if (!manager)
        {
            manager = GameObject.Find("GameManager").GetComponent<GameManager>();
            shortName = transform.Find("Panel").Find("Text").GetComponent<Text>();
        }
        if (t != BuffType.Normal)
        {
            type = t;
            if (mode == 0)
            {
                transform.GetComponent<Button>().enabled = true;
                reselect.gameObject.SetActive(false);
            }
            else
            {
                transform.GetComponent<Button>().enabled = false;
                reselect.SetActive(true);
            }
            image.sprite = images[(int)t];
            // Quality is 1-based here: quality 3 selects qualities1[2] and qualities2[2].
            quality1.sprite = qualities1[manager.buffs.buffList[(int)t].Quality - 1];
            quality2.sprite = qualities2[manager.buffs.buffList[(int)t].Quality - 1];
            shortName.text = manager.buffs.buffList[(int)t].ShortDesc;
            this.description.text = manager.buffs.buffList[(int)t].LongDesc;
        }
    }

}
