/*
 * Shows a gold amount that floats up from just below the screen centre and then hides itself.
 */
using UnityEngine;
using UnityEngine.UI;

public class GoldPanel : MonoBehaviour
{
    private Vector3 center;
    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void FixedUpdate()
    {
        float ScreenBiase = Screen.height / 100f;
        // Rises 0.5% of screen height per physics step and hides after climbing 40% (from -10% to
        // +30%), about 80 steps.
        transform.localPosition += new Vector3(0, ScreenBiase * 0.5f, 0);
        if (transform.localPosition.y > center.y + ScreenBiase * 30f)
            gameObject.SetActive(false);
    }

    public void Show(int v)
    {
        transform.Find("Text").GetComponent<Text>().text = v.ToString();
        float ScreenBiase = Screen.height / 100f;
        gameObject.SetActive(true);
        center = new Vector3(0, -ScreenBiase * 10f, 0);
        transform.localPosition = center;
        center.z = 0;
    }

}
