using UnityEngine;

/// <summary>
/// Records its spawn position as center and caches the player, manager and Rigidbody on start.
/// </summary>
public class Enemy : MonoBehaviour
{
    public float speed;
    public float flySpeed;
    public Enemy[] enemies;
    public Vector3 center;

    Role player;
    Rigidbody rb;
    GameManager manager;
    // Start is called before the first frame update
    void Start()
    {
        center = this.transform.position;
        player = GameObject.Find("Player").GetComponent<Role>();
        manager = GameObject.Find("GameManager").GetComponent<GameManager>();
        rb = this.GetComponent<Rigidbody>();
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
