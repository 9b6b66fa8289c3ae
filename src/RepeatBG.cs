using UnityEngine;

/// <summary>
/// A background that scrolls endlessly: it moves speed units a second along x and steps back by
/// width (one tile of its repeating picture) each time it has gone that far. It scrolls until
/// Pause, and again after Play.
/// </summary>
public class RepeatBG : MonoBehaviour
{
    public float speed = 1f;
    public float width = 12.8f;
    bool isPaused;
    float startX;

    void Awake()
    {
        startX = transform.localPosition.x;
    }

    void Update()
    {
        if (isPaused)
        {
            return;
        }
        Vector3 position = transform.localPosition;
        position.x -= speed * Time.deltaTime;
        if (Mathf.Abs(position.x - startX) >= width)
        {
            position.x += Mathf.Sign(startX - position.x) * width;
        }
        transform.localPosition = position;
    }

    public void Pause()
    {
        isPaused = true;
    }

    public void Play()
    {
        isPaused = false;
    }
}
