/*
 * Shows the chapter's buffs as up to ten cards and lets the player replace one. Tapping a card
 * rolls three candidates from the matching stage's allowed buffs and then plays a reward ad. If
 * the ad succeeds, the picker opens, and choosing a candidate writes it into that slot and saves
 * the game. Init wires every button once, Show fills the cards and runs a scale-up animation, and
 * srcBuff carries the tapped slot from ReselectBuff to SelectedBuff.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class  BuffList : MonoBehaviour {

    [SerializeField]
    public BuffCard[] cards;

    [SerializeField]
	public UnityEngine.UI.Button close;

    [SerializeField]
	public GameObject selectBuff;

    [SerializeField]
    public BuffCard[] buffCard;

    private GameObject text;

    private Transform root;
    private GameManager manager;

    /// <summary>
    /// Set by ReselectBuff and read later by SelectedBuff, so the picker always writes into the
    /// slot tapped last.
    /// </summary>
    private int srcBuff;     // 카드 선택하는 버프
    private int targetBuff;  // 카드를 대체할 버프

    void Start () {
        Init();
    }

    private void Init()
    {
        // The null check lets both Start and Show call Init without adding the listeners twice; it
        // needs at least ten cards and three buffCard entries.
        if( manager == null ) {
            manager = GameObject.Find("GameManager").GetComponent<GameManager>();
            close.onClick.AddListener( Close);
            root = transform.Find("Panel");

            cards[0].transform.Find("Panel").Find("Button").GetComponent<UnityEngine.UI.Button>().onClick.AddListener(delegate { ReselectBuff(0); });
            cards[1].transform.Find("Panel").Find("Button").GetComponent<UnityEngine.UI.Button>().onClick.AddListener(delegate { ReselectBuff(1); });
            cards[2].transform.Find("Panel").Find("Button").GetComponent<UnityEngine.UI.Button>().onClick.AddListener(delegate { ReselectBuff(2); });
            cards[3].transform.Find("Panel").Find("Button").GetComponent<UnityEngine.UI.Button>().onClick.AddListener(delegate { ReselectBuff(3); });
            cards[4].transform.Find("Panel").Find("Button").GetComponent<UnityEngine.UI.Button>().onClick.AddListener(delegate { ReselectBuff(4); });
            cards[5].transform.Find("Panel").Find("Button").GetComponent<UnityEngine.UI.Button>().onClick.AddListener(delegate { ReselectBuff(5); });
            cards[6].transform.Find("Panel").Find("Button").GetComponent<UnityEngine.UI.Button>().onClick.AddListener(delegate { ReselectBuff(6); });
            cards[7].transform.Find("Panel").Find("Button").GetComponent<UnityEngine.UI.Button>().onClick.AddListener(delegate { ReselectBuff(7); });
            cards[8].transform.Find("Panel").Find("Button").GetComponent<UnityEngine.UI.Button>().onClick.AddListener(delegate { ReselectBuff(8); });
            cards[9].transform.Find("Panel").Find("Button").GetComponent<UnityEngine.UI.Button>().onClick.AddListener(delegate { ReselectBuff(9); });
            buffCard[0].GetComponent<Button>().onClick.AddListener( delegate { SelectedBuff(0); });
            buffCard[1].GetComponent<Button>().onClick.AddListener( delegate { SelectedBuff(1); });
            buffCard[2].GetComponent<Button>().onClick.AddListener( delegate { SelectedBuff(2); });

            text = root.Find("Text1").gameObject;
        }
    }

    private void SelectedBuff( int n) {
        // n picks one of the three candidates; the chosen type overwrites slot srcBuff, and the
        // game is saved before the picker hides.
        manager.gameStatus.ChapterBuffs[srcBuff] = buffCard[n].type;
        cards[srcBuff].SetBuff( buffCard[n].type);
        manager.SaveGame();
        selectBuff.SetActive(false);
    }

    private void ReselectBuff(int num) {
        // When the current stage has SceneID 1, tapping does nothing and no candidates or ad are
        // produced.
        if ( manager.currentStage.SceneID == 1)
            return;
        srcBuff = num;
        // Slot num reads the buff table of stage num+1 in the current chapter, so slot 0 uses
        // stage 1; buffs[t] > 0 marks type t as allowed.
        int[] buffs = (int[]) manager.GetStage(manager.currentStage.ChapterID, num+1).buffs.Clone();

        // 버프 카운트 체크
        int[] count = new int[manager.buffs.buffList.Length];
        for( int i=0; i < count.Length; i++ ) {
            count[i] = manager.buffs.buffList[i].BuffParam2;
        }

        for( int i=0; i < manager.gameStatus.ChapterBuffs.Count; i++) {
            count[ (int) manager.gameStatus.ChapterBuffs[i]]--;
        }


        // With five buff entries and Random.value 0.37, start is 37 % 5 = 2; the loop then steps
        // cyclically through at most every index. If none fits, the card keeps its previous type.
        int start = (int)(Random.value*100) % buffs.Length;

        // 첫번째 카드
        for( int i=0; i < buffs.Length; i++) {
            if( buffs[start] > 0 && count[start] > 0) {
                buffCard[0].SetBuff( (BuffType) start);
                break;
            } else 
                start = (start+1)%buffs.Length;
        }

        // 두번째 카드
        start= (int)(Random.value*200) % buffs.Length;
        for( int i=0; i < buffs.Length; i++) {
            // Compares against card 0's current type, which is the previous one if card 0 found no
            // match in this call.
            if( buffs[start] > 0 && ( (int)buffCard[0].type != start) && count[start] > 0) {
                buffCard[1].SetBuff( (BuffType) start);
                break;
            } else 
                start = (start+1)%buffs.Length;
        }

        // 세번째 카드
        start= (int)(Random.value*300) % buffs.Length;
        for( int i=0; i < buffs.Length; i++) {
            if( buffs[start] > 0 && ( (int)buffCard[0].type != start) && 
                ( (int)buffCard[1].type != start) && count[start] > 0) {
                buffCard[2].SetBuff( (BuffType) start);
                break;
            } else 
                start = (start+1)%buffs.Length;
        }
        // The candidates are set before the ad, but the picker opens only through OnAdRes.
        BaseManager<ADSManager>.Instance.ShowRewardAd(CmdConst.AD_BuffReRoll, OnAdRes );
    }

    void OnAdRes( bool bRes) {
        // A failed ad leaves the picker hidden and shows a tip instead.
        if ( bRes) {
            selectBuff.SetActive(true);
        } else {
            manager.SetTip(true);
        }
    }

    public void Close()
    {
        gameObject.SetActive(false);
    }

    public void Show()
    {
        Init();
        gameObject.SetActive(true);
        if( manager == null) {
            manager = GameObject.Find("GameManager").GetComponent<GameManager>();
        }

        // Text1 stays visible only when the chapter has no buffs; the first filled slot hides it.
        text.SetActive(true);

        // Ten fixed slots; slots beyond ChapterBuffs.Count are hidden.
        for( int i=0; i < 10; i++ ) {
            if ( i < manager.gameStatus.ChapterBuffs.Count) {
                cards[i].gameObject.SetActive(true);
                cards[i].SetBuff( manager.gameStatus.ChapterBuffs[i]);
                text.SetActive(false);
            } else {
                cards[i].gameObject.SetActive(false);
          }
        }
        StartCoroutine(Popup());
    }

    IEnumerator Popup()
    {
        // Scales the panel from 0 to 0.9 in steps of 0.1 every 0.02 seconds, then sets it to full
        // size.
        for (int i = 0; i < 10; i++)
        {
            root.localScale = new Vector3(1, 1, 1) * i / 10;
            yield return new WaitForSeconds(0.02F);
        }
        root.localScale = new Vector3(1, 1, 1);
        yield return null;
    }
}
