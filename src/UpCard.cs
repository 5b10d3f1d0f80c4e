/*
 * Drives one upgrade card in the shop UI, where type selects which of three stats it raises. Each
 * frame, Update reads gold and the stat's level from the shared GameManager and switches child
 * images and texts into one of four states: maxed, affordable, affordable with an ad, or too
 * expensive. Click walks the same cases: it pays gold and raises the level, asks ADSManager for a
 * rewarded ad with OnAdResult as callback, or opens FreeGoldPanel. A successful upgrade sets
 * imgPos to 0, which starts the floating image that OnGUI draws rising above the player.
 */
using UnityEngine;
using UnityEngine.UI;

public class UpCard : MonoBehaviour
{

    //0力度 1速度 2必杀
    [SerializeField]
    public int type;

    /// <summary>
    /// Looked up by object name in Start; every cost, level and gold value is read through its
    /// gameStatus and growthList.
    /// </summary>
    GameManager manager;
    /// <summary>
    /// Label under Button/Text; Update rewrites it every frame with the stat name and current
    /// level.
    /// </summary>
    Text title;

    /// <summary>
    /// Floating images drawn by OnGUI, indexed by type, so the array needs at least type + 1
    /// entries.
    /// </summary>
    public Texture2D[] img;

    /// <summary>
    /// Needs a scene object named GameManager and a child Button holding a Text child; Find returns
    /// null otherwise and the chained GetComponent calls then throw.
    /// </summary>
    void Start()
    {
        manager = GameObject.Find("GameManager").GetComponent<GameManager>();
        title = transform.Find("Button").Find("Text").GetComponent<Text>();
        transform.Find("Button").GetComponent<Button>().onClick.AddListener(Click);
    }

    /// <summary>
    /// Refreshed at the start of every Click so the reward ad is requested with the key for this
    /// card's type.
    /// </summary>
    private string _adKey;

    /// <summary>
    /// Callback from the rewarded ad. On success it raises the stat picked by type (any value other
    /// than 0 or 1 goes to the unique skill), refreshes the player and starts the floating image;
    /// unlike the paid path it takes no gold and leaves UpNumPerDay unchanged. On failure it asks
    /// the manager to show its tip.
    /// </summary>
    private void OnAdResult(bool bRes)
    {
        if (bRes)
        {
            if (type == 0)
            {
                manager.gameStatus.ShootSpeedUpLevel++;
            }
            else if (type == 1)
            {
                manager.gameStatus.MoveSpeedUpLevel++;
            }
            else
            {
                manager.gameStatus.UniqueSkillLevel++;
            }
            manager.player.UpLevel();
            // Restarts the floating image from the player's position even if one is already
            // rising.
            imgPos = 0f;
        }
        else
        {
            manager.SetTip(true);
        }
    }

    /// <summary>
    /// Maps type to its ad key constant; a type outside 0 to 2 keeps the initial AD_LiLiang value.
    /// </summary>
    private string GetAdKeyWithType()
    {
        string adKey = CmdConst.AD_LiLiang;
        switch (type)
        {
            case 0:
                adKey = CmdConst.AD_LiLiang;
                break;
            case 1:
                adKey = CmdConst.AD_SuDu;
                break;
            case 2:
                adKey = CmdConst.AD_DaZhao; 
                break;
        }
        return adKey;
    }

    /// <summary>
    /// Each branch reads the cost from growth[level - 1], so level 1 uses growth[0] and a level of
    /// 0 would index -1 and throw. With enough gold the cost is paid and the level raised at once;
    /// if gold falls short by at most 1000 a reward ad is offered; otherwise the free-gold panel
    /// opens. Example: cost 1500 and gold 600 give 1600 &gt;= 1500, so the ad branch runs.
    /// </summary>
    void Click()
    {
        _adKey = GetAdKeyWithType();
        if (type == 0)
        {
            // The deduction reads the same growth entry as this check, before the level is
            // incremented, so the price paid is the one Update shows.
            if (manager.gameStatus.Gold >= manager.growthList.growth[manager.gameStatus.ShootSpeedUpLevel - 1].ShootSpeedUpCost)  //money是否足够.
            {
                manager.AddGold(-manager.growthList.growth[manager.gameStatus.ShootSpeedUpLevel - 1].ShootSpeedUpCost);
                manager.gameStatus.ShootSpeedUpLevel += 1;
                // Counts upgrades bought with gold; the ad path in OnAdResult does not change it.
                manager.gameStatus.UpNumPerDay += 1;
                // UpLevel lets the player pick up the new level; setting imgPos to 0 then starts
                // the floating image in OnGUI.
                manager.player.UpLevel();
                imgPos = 0.0f;
            }
            else if (manager.gameStatus.Gold + 1000 >= manager.growthList.growth[manager.gameStatus.ShootSpeedUpLevel - 1].ShootSpeedUpCost)
            {
                // The level is only raised later, in OnAdResult, when the ad reports success.
                BaseManager<ADSManager>.Instance.ShowRewardAd(_adKey, OnAdResult);
            }
            else
            {
                // Needs Canvas/FreeGoldPanel in the scene; reached when gold plus 1000 is still
                // below the cost.
                GameObject.Find("Canvas").transform.Find("FreeGoldPanel").GetComponent<FreeGoldPanel>().Show();
            }
        }
        else if (type == 1)
        {
            if (manager.gameStatus.Gold >= manager.growthList.growth[manager.gameStatus.MoveSpeedUpLevel - 1].MoveSpeedUpCost)  //money是否足够.
            {
                manager.AddGold(-manager.growthList.growth[manager.gameStatus.MoveSpeedUpLevel - 1].MoveSpeedUpCost);
                manager.gameStatus.MoveSpeedUpLevel += 1;
                manager.gameStatus.UpNumPerDay += 1;
                manager.player.UpLevel();
                imgPos = 0.0f;
            }
            else if (manager.gameStatus.Gold + 1000 >= manager.growthList.growth[manager.gameStatus.MoveSpeedUpLevel - 1].MoveSpeedUpCost)
            {
                BaseManager<ADSManager>.Instance.ShowRewardAd(_adKey, OnAdResult);
            }
            else
            {
                GameObject.Find("Canvas").transform.Find("FreeGoldPanel").GetComponent<FreeGoldPanel>().Show();
            }
        }
        else if (type == 2)
        {
            // Sets the title and icons right away for this card; Update overwrites the title with
            // its own text on the next frame.
            title.text = "大招等级 LV:" + manager.gameStatus.UniqueSkillLevel;
            transform.Find("Button").Find("Image1").gameObject.SetActive(false);
            transform.Find("Button").Find("Image3").gameObject.SetActive(false);
            transform.Find("Button").Find("Image5").gameObject.SetActive(true);
            if (manager.gameStatus.Gold >= manager.growthList.growth[manager.gameStatus.UniqueSkillLevel - 1].UniqueSkillCost)  //money是否足够.
            {
                manager.AddGold(-manager.growthList.growth[manager.gameStatus.UniqueSkillLevel - 1].UniqueSkillCost);
                manager.gameStatus.UniqueSkillLevel += 1;
                manager.gameStatus.UpNumPerDay += 1;
                manager.player.UpLevel();
                imgPos = 0.0f;
            }
            else if (manager.gameStatus.Gold + 1000 >= manager.growthList.growth[manager.gameStatus.UniqueSkillLevel - 1].UniqueSkillCost)
            {
                BaseManager<ADSManager>.Instance.ShowRewardAd(_adKey, OnAdResult);
            }
            else
            {
                GameObject.Find("Canvas").transform.Find("FreeGoldPanel").GetComponent<FreeGoldPanel>().Show();
            }
        }

        // Saves after every click, whichever branch ran, including the ad and panel branches where
        // no level has changed yet.
        manager.SaveGame();
    }


    /// <summary>
    /// Progress of the floating image in world units above the player: -1 means idle, 0 starts it,
    /// and OnGUI stops drawing once it reaches 2.
    /// </summary>
    float imgPos = -1;

    /// <summary>
    /// Unity can call OnGUI several times per frame, once per GUI event, and each call adds 0.006,
    /// so the rise speed follows the event count rather than time; going from 0 to 2 takes 334
    /// calls.
    /// </summary>
    private void OnGUI()
    {
        if (imgPos >= 0 && imgPos < 2)
        {

            // WorldToScreenPoint puts the origin at the bottom left while GUI uses the top left,
            // hence the y flip on the next line.
            Vector2 posi = Camera.main.WorldToScreenPoint(manager.player.transform.position + new Vector3(0, imgPos, 0));
            posi = new Vector2(posi.x, Screen.height - posi.y);
            // The rect is 30% of screen width wide and 10% of it tall, centred on the point: on a
            // 1000-pixel-wide screen it is 300 by 100, starting 150 left of and 50 above the
            // point.
            GUI.DrawTexture(new Rect(posi.x - Screen.width * 0.15f, posi.y - Screen.width  *0.05f, Screen.width * 0.3f, Screen.width * 0.1f), img[type]);
            imgPos += 0.006f;
        }
    }


    /// <summary>
    /// Every frame, the icon (Image1, Image3 or Image5) is chosen by type, then one of four states
    /// is checked in this order: level 30 or more shows only Text3 and disables the button; gold
    /// covering the cost shows the price in black; gold within 1000 of the cost shows Image4 and
    /// Text2; otherwise the price is shown.
    /// </summary>
    void Update()
    {
        if (type == 0)
        {
            transform.Find("Button").Find("Image1").gameObject.SetActive(true);
            transform.Find("Button").Find("Image3").gameObject.SetActive(false);
            transform.Find("Button").Find("Image5").gameObject.SetActive(false);
            title.text = "踢球力度 LV:" + manager.gameStatus.ShootSpeedUpLevel;
            // The max check comes before any growth lookup, so levels of 30 and above never index
            // the table in Update.
            if (manager.gameStatus.ShootSpeedUpLevel >= 30)
            {
                transform.Find("Button").Find("Image2").gameObject.SetActive(false);
                transform.Find("Button").Find("Text1").gameObject.SetActive(false);
                transform.Find("Button").Find("Image4").gameObject.SetActive(false);
                transform.Find("Button").Find("Text2").gameObject.SetActive(false);
                transform.Find("Button").Find("Text3").gameObject.SetActive(true);
                // The return leaves the other children as set above; nothing in this class turns
                // the button back on.
                transform.Find("Button").GetComponent<Button>().enabled = false;
                return;
            }
            else if (manager.gameStatus.Gold >= manager.growthList.growth[manager.gameStatus.ShootSpeedUpLevel - 1].ShootSpeedUpCost)
            {
                transform.Find("Button").Find("Image2").gameObject.SetActive(true);
                transform.Find("Button").Find("Text1").gameObject.SetActive(true);
                transform.Find("Button").Find("Text1").GetComponent<Text>().text = manager.growthList.growth[manager.gameStatus.ShootSpeedUpLevel - 1].ShootSpeedUpCost + "";
                transform.Find("Button").Find("Text1").GetComponent<Text>().color = Color.black;
                transform.Find("Button").Find("Image4").gameObject.SetActive(false);
                transform.Find("Button").Find("Text2").gameObject.SetActive(false);
                transform.Find("Button").Find("Text3").gameObject.SetActive(false);
            }
            else if (manager.gameStatus.Gold + 1000 >= manager.growthList.growth[manager.gameStatus.ShootSpeedUpLevel - 1].ShootSpeedUpCost)
            {
                // Ad state: the price is hidden and Image4 with Text2 are shown, matching Click's
                // ad branch.
                transform.Find("Button").Find("Image2").gameObject.SetActive(false);
                transform.Find("Button").Find("Text1").gameObject.SetActive(false);
                transform.Find("Button").Find("Image4").gameObject.SetActive(true);
                transform.Find("Button").Find("Text2").gameObject.SetActive(true);
                transform.Find("Button").Find("Text3").gameObject.SetActive(false);
            }
            else  //钱不够，变红色.
            {
                transform.Find("Button").Find("Image2").gameObject.SetActive(true);
                transform.Find("Button").Find("Text1").gameObject.SetActive(true);
                transform.Find("Button").Find("Text1").GetComponent<Text>().text = manager.growthList.growth[manager.gameStatus.ShootSpeedUpLevel - 1].ShootSpeedUpCost + "";
                transform.Find("Button").Find("Text1").GetComponent<Text>().color = Color.red;
                transform.Find("Button").Find("Image4").gameObject.SetActive(false);
                transform.Find("Button").Find("Text2").gameObject.SetActive(false);
                transform.Find("Button").Find("Text3").gameObject.SetActive(false);
            }
        }
        else if (type == 1)
        {
            // Same four-state layout as type 0, reading MoveSpeedUpLevel and MoveSpeedUpCost with
            // Image3 as the icon.
            title.text = "跑动速度 LV:" + manager.gameStatus.MoveSpeedUpLevel;
            transform.Find("Button").Find("Image1").gameObject.SetActive(false);
            transform.Find("Button").Find("Image3").gameObject.SetActive(true);
            transform.Find("Button").Find("Image5").gameObject.SetActive(false);
            if (manager.gameStatus.MoveSpeedUpLevel >= 30)
            {
                transform.Find("Button").Find("Image2").gameObject.SetActive(false);
                transform.Find("Button").Find("Text1").gameObject.SetActive(false);
                transform.Find("Button").Find("Image4").gameObject.SetActive(false);
                transform.Find("Button").Find("Text2").gameObject.SetActive(false);
                transform.Find("Button").Find("Text3").gameObject.SetActive(true);
                transform.Find("Button").GetComponent<Button>().enabled = false;
                return;
            }
            else if (manager.gameStatus.Gold >= manager.growthList.growth[manager.gameStatus.MoveSpeedUpLevel - 1].MoveSpeedUpCost)
            {
                transform.Find("Button").Find("Image2").gameObject.SetActive(true);
                transform.Find("Button").Find("Text1").gameObject.SetActive(true);
                transform.Find("Button").Find("Text1").GetComponent<Text>().text = manager.growthList.growth[manager.gameStatus.MoveSpeedUpLevel - 1].MoveSpeedUpCost + "";
                transform.Find("Button").Find("Text1").GetComponent<Text>().color = Color.black;
                transform.Find("Button").Find("Image4").gameObject.SetActive(false);
                transform.Find("Button").Find("Text2").gameObject.SetActive(false);
                transform.Find("Button").Find("Text3").gameObject.SetActive(false);
            }
            else if (manager.gameStatus.Gold + 1000 >= manager.growthList.growth[manager.gameStatus.MoveSpeedUpLevel - 1].MoveSpeedUpCost)
            {
                transform.Find("Button").Find("Image2").gameObject.SetActive(false);
                transform.Find("Button").Find("Text1").gameObject.SetActive(false);
                transform.Find("Button").Find("Image4").gameObject.SetActive(true);
                transform.Find("Button").Find("Text2").gameObject.SetActive(true);
                transform.Find("Button").Find("Text3").gameObject.SetActive(false);
            }
            else  //钱不够，变红色.
            {
                transform.Find("Button").Find("Image2").gameObject.SetActive(true);
                transform.Find("Button").Find("Text1").gameObject.SetActive(true);
                transform.Find("Button").Find("Text1").GetComponent<Text>().text = manager.growthList.growth[manager.gameStatus.MoveSpeedUpLevel - 1].MoveSpeedUpCost + "";
                transform.Find("Button").Find("Text1").GetComponent<Text>().color = Color.red;
                transform.Find("Button").Find("Image4").gameObject.SetActive(false);
                transform.Find("Button").Find("Text2").gameObject.SetActive(false);
                transform.Find("Button").Find("Text3").gameObject.SetActive(false);
            }
        }
        else if (type == 2)
        {
            // Same layout again for the unique skill, reading UniqueSkillLevel and UniqueSkillCost
            // with Image5 as the icon.
            title.text = "必杀射门 LV:" + manager.gameStatus.UniqueSkillLevel;
            transform.Find("Button").Find("Image1").gameObject.SetActive(false);
            transform.Find("Button").Find("Image3").gameObject.SetActive(false);
            transform.Find("Button").Find("Image5").gameObject.SetActive(true);
            if (manager.gameStatus.UniqueSkillLevel >= 30)
            {
                transform.Find("Button").Find("Image2").gameObject.SetActive(false);
                transform.Find("Button").Find("Text1").gameObject.SetActive(false);
                transform.Find("Button").Find("Image4").gameObject.SetActive(false);
                transform.Find("Button").Find("Text2").gameObject.SetActive(false);
                transform.Find("Button").Find("Text3").gameObject.SetActive(true);
                transform.Find("Button").GetComponent<Button>().enabled = false;
                return;
            }
            else if (manager.gameStatus.Gold >= manager.growthList.growth[manager.gameStatus.UniqueSkillLevel - 1].UniqueSkillCost)
            {
                transform.Find("Button").Find("Image2").gameObject.SetActive(true);
                transform.Find("Button").Find("Text1").gameObject.SetActive(true);
                transform.Find("Button").Find("Text1").GetComponent<Text>().text = manager.growthList.growth[manager.gameStatus.UniqueSkillLevel - 1].UniqueSkillCost + "";
                transform.Find("Button").Find("Text1").GetComponent<Text>().color = Color.black;
                transform.Find("Button").Find("Image4").gameObject.SetActive(false);
                transform.Find("Button").Find("Text2").gameObject.SetActive(false);
                transform.Find("Button").Find("Text3").gameObject.SetActive(false);
            }
            else if (manager.gameStatus.Gold + 1000 >= manager.growthList.growth[manager.gameStatus.UniqueSkillLevel - 1].UniqueSkillCost)
            {
                transform.Find("Button").Find("Image2").gameObject.SetActive(false);
                transform.Find("Button").Find("Text1").gameObject.SetActive(false);
                transform.Find("Button").Find("Image4").gameObject.SetActive(true);
                transform.Find("Button").Find("Text2").gameObject.SetActive(true);
                transform.Find("Button").Find("Text3").gameObject.SetActive(false);
            }
            else  //钱不够，变红色.
            {
                transform.Find("Button").Find("Image2").gameObject.SetActive(true);
                transform.Find("Button").Find("Text1").gameObject.SetActive(true);
                transform.Find("Button").Find("Text1").GetComponent<Text>().text = manager.growthList.growth[manager.gameStatus.UniqueSkillLevel - 1].UniqueSkillCost + "";
                transform.Find("Button").Find("Text1").GetComponent<Text>().color = Color.red;
                transform.Find("Button").Find("Image4").gameObject.SetActive(false);
                transform.Find("Button").Find("Text2").gameObject.SetActive(false);
                transform.Find("Button").Find("Text3").gameObject.SetActive(false);
            }
        }
    }

}
