/*
 * Coroutine wait that ends once real time passes the deadline fixed at construction, whatever
 * Time.timeScale is.
 */
using UnityEngine;

public class WaitForSecondsRealtime : CustomYieldInstruction
{
    float waitTime;
    public WaitForSecondsRealtime(float time)
    {
        waitTime = Time.realtimeSinceStartup + time;
    }

    public override bool keepWaiting
    {
        get { return Time.realtimeSinceStartup < waitTime; }
    }
}
