/*
 * Walks a serving helper out, drops a ball and kicks it at the player, then walks back. step holds
 * the state: 0 idle, 1 walking out, 2 returning. GameManager starts it through ServeBall and polls
 * IsWorking.
 */
using UnityEngine;

public class Helper : MonoBehaviour
{
    [HideInInspector] public float shootSpeed;
    private GameManager manager;
    private Vector3 center;
    private int step;
    private float stride;
    private Ball ball;
    // Start is called before the first frame update
    void Start()
    {
        manager = GameObject.Find("GameManager").GetComponent<GameManager>();
        center = transform.position;
        stride = 0.1f;
        step = 0;
    }
    public void Configure()
    {

    }
    public void ServeBall()
    {
        step = 1;
    }
    public bool IsWorking()
    {
        return step != 0;
    }
    private void FixedUpdate()
    {
        switch (step)
        {
            case 1:
                transform.position += transform.forward * stride;
                // Once past x = -2.8 the ball is made and the kick is delayed 0.3 s, so the helper
                // has begun returning when it fires.
                if (transform.position.x > -2.8f)
                {
                    ball = manager.CreateBall(transform.position, BallType.Normal);
                    Invoke("Shoot", 0.3f);
                    step = 2;
                }
                break;
            case 2:
                transform.position -= transform.forward * stride;
                if (transform.position.x <= center.x)
                {
                    step = 0;
                }
                break;
            default:
                break;
        }
    }

    private void Shoot()
    {
        // CreateBall may have returned null at the ball cap, and Unity's check also skips a
        // destroyed ball.
        if (ball)
            ball.SetVelocity(manager.player.transform.position - ball.transform.position, 15, 3, 0);
    }
}
