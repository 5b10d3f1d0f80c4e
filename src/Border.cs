using UnityEngine;

/// <summary>
/// Caches its BoxCollider on start.
/// </summary>
public class Border : MonoBehaviour
{
    BoxCollider co;
    // Start is called before the first frame update
    void Start()
    {
        co = this.GetComponent<BoxCollider>();
    }
}
