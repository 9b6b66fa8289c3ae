using UnityEngine;

/// <summary>
/// Curved flight of a projectile: from Init until StopMove (on landing) gravity bends its path.
/// Init() bends the velocity its shooter gives its Rigidbody2D (aimed with Utils.BallisticVel, which
/// counts on the same gravity), the body's own gravity turned off; Init(direction, start) launches
/// it from start, direction -1 left or 1 right, at launchSpeed.
/// </summary>
public class MovementCurve : MonoBehaviour
{
    public float gravity = 9.81f;
    public Vector2 launchSpeed = new Vector2(4f, 6f);
    bool isMoving;
    Vector2 velocity;
    Rigidbody2D body;

    public void Init()
    {
        body = GetComponent<Rigidbody2D>();
        body.gravityScale = 0f;
        isMoving = true;
    }

    public void Init(int direction, Vector3 start)
    {
        body = null;
        transform.position = start;
        velocity = new Vector2(direction * launchSpeed.x, launchSpeed.y);
        isMoving = true;
    }

    public void StopMove()
    {
        isMoving = false;
    }

    void OnDisable()
    {
        isMoving = false;
    }

    void FixedUpdate()
    {
        if (!isMoving)
        {
            return;
        }
        if (body != null)
        {
            body.velocity += Vector2.down * gravity * Time.deltaTime;
        }
        else
        {
            velocity += Vector2.down * gravity * Time.deltaTime;
            transform.position += (Vector3)(velocity * Time.deltaTime);
        }
    }
}
