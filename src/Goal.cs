/*
 * Counts a goal when a ball enters the goal trigger, and draws a growing image rising above the
 * goal for each recent goal.
 */
using System.Collections.Generic;
using UnityEngine;

public class Goal : MonoBehaviour
{

    [SerializeField] public Texture2D img;
    private GameManager gameManager;//游戏控制器

    private List<float> imgPos;
    void Start()
    {
        gameManager = GameObject.Find("GameManager").GetComponent<GameManager>();
        imgPos = new List<float>();
    }
    private void OnTriggerEnter(Collider other)
    {
        if (other.GetComponent<Ball>())
        {
            other.GetComponent<Ball>().DelayDestroy();
            gameManager.Goal();
            // Each popup is a progress value starting at 0; with more than 8, the entry at index 5
            // is dropped to bound the list.
            imgPos.Add(0f);
            if (imgPos.Count > 8)
            {
                imgPos.RemoveAt(5);
            }
        }
    }
    private void OnGUI()
    {
        for (int i = 0; i < imgPos.Count; i++)
        {
            Vector2 tarPos = Camera.main.WorldToScreenPoint(transform.position + new Vector3(0f, imgPos[i] + 2f, -5f));
            tarPos = new Vector2(tarPos.x, Screen.height - tarPos.y);
            // Size grows with progress up to full size at 1, which is 0.3 × 0.1 of screen width
            // centred on the projected point; GUI y is flipped from screen y.
            float Biase = Mathf.Min(imgPos[i], 1);
            GUI.DrawTexture(new Rect(tarPos.x - Screen.width * 0.15f * Biase, tarPos.y - Screen.width * 0.05f * Biase, Screen.width * 0.3f * Biase, Screen.width * 0.1f * Biase), img);
            // Advances 0.008 per OnGUI call, so a popup reaches full size after 125 calls and is
            // removed once past 1.5, at call 188.
            imgPos[i] += 0.008f;
        }
        for (int i = imgPos.Count - 1; i >= 0; i--)
        {
            if (imgPos[i] > 1.5)
            {
                imgPos.RemoveAt(i);//处理越界的文字
            }
        }
    }
}
