using UnityEngine;

/// <summary>
/// A ball in play. Its speed starts at the shot's max and falls by decline every physics step down
/// to min; a ball nobody has shot yet has speed 0. A Gun ball flies straight at the goal by itself,
/// a ball that leaves the field is destroyed, and a ball entering a role's BallDetector becomes that
/// role's target.
/// </summary>
public class Ball : MonoBehaviour
{
    [HideInInspector] public BallType type;
    [HideInInspector] public float speed;//当前速度

    private float minSpeed;
    private float declineSpeed;
    private Vector3 dir;
    private Rigidbody rb;

    public Vector3 velocity
    {
        get { return Body().velocity; }
    }

    private Rigidbody Body()
    {
        if (!rb)
        {
            rb = GetComponent<Rigidbody>();
        }
        return rb;
    }

    /// <summary>
    /// Shoots along d on the ground plane.
    /// </summary>
    public void SetVelocity(Vector3 d, float max, float min, float decline)
    {
        dir = new Vector3(d.x, 0, d.z).normalized;
        speed = max;
        minSpeed = min;
        declineSpeed = decline;
        Body().velocity = dir * speed;
    }

    /// <summary>
    /// The player's kick towards the goal (+z), turned a little to the side the player runs:
    /// status 1 and 4 to the left, 2 and 5 to the right.
    /// </summary>
    public void PlayerShoot(int status, float max, float min, float decline)
    {
        float side = 0;
        if (status == 1 || status == 4)
        {
            side = -0.2f;
        }
        else if (status == 2 || status == 5)
        {
            side = 0.2f;
        }
        SetVelocity(new Vector3(side, 0, 1), max, min, decline);
    }

    /// <summary>
    /// The player, who faces +z, can kick a ball that is not moving away from him.
    /// </summary>
    public bool IsReady()
    {
        return velocity.z <= 0;
    }

    public void DelayDestroy()
    {
        Destroy(gameObject, 0.2f);
    }

    void FixedUpdate()
    {
        if (type == BallType.Gun && speed == 0)
        {
            SetVelocity(new Vector3(0, 0, 1), 20, 20, 0);
        }
        if (speed > 0)
        {
            speed = Mathf.Max(speed - declineSpeed, minSpeed);
            Body().velocity = dir * speed;
        }
        //出界的球销毁
        Vector3 p = transform.position;
        if (p.z < -4 || p.z > 30 || Mathf.Abs(p.x) > 8)
        {
            Destroy(gameObject);
        }
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.name == "BallDetector")
        {
            other.transform.parent.GetComponent<Role>().target = this;
        }
    }
}
