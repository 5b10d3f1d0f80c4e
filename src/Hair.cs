/*
 * Shows one hairstyle object by index and hides the rest.
 */
using UnityEngine;

public class Hair : MonoBehaviour
{
    public GameObject[] hairs;
    public void SetHair(int n)
    {
        // IDs from 1000 up map to the same styles as 0 upward; an index outside the array hides
        // all.
        if (n >= 1000) n -= 1000;
        for (int i = 0; i < hairs.Length; i++)
        {
            if (n == i)
            {
                hairs[i].SetActive(true);
            }
            else
            {
                hairs[i].SetActive(false);
            }
        }
    }
}
