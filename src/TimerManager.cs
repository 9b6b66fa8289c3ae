using UnityEngine;
using UnityEngine.SceneManagement;

public class TimerManager : MonoBehaviour
{
    bool isActive = false;

    public float slowdownFactor = 0.05f;
    public float slowdownLength = 2f;
    public float timeScale = 1f;
    private void Update()
    {
        if (isActive)
        {
            // Raises timeScale toward 1 in real time. E.g. from 0.05 with slowdownLength 2, it
            // takes about 1.9 s.
            Time.timeScale += (1f / slowdownLength) * Time.unscaledDeltaTime;
            Time.timeScale = Mathf.Clamp(Time.timeScale, 0f, 1f);
        }
    }
    private void OnDestroy()
    {
        Time.timeScale = timeScale;
        // Keeps fixedDeltaTime proportional to timeScale, e.g. 1 gives 0.02.
        Time.fixedDeltaTime = timeScale * 0.02f;
    }
}
