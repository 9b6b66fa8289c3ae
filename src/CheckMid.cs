/*
 * Each frame, checks a sizeBox area at its own position on layerPlayer, and on any hit closes the
 * parent Checkpoint's wave.
 */
using UnityEngine;

public class CheckMid : MonoBehaviour
{
    public Vector2 sizeBox;

    public LayerMask layerPlayer;

    private void Update()
    {
        Collider2D player = Physics2D.OverlapBox(base.transform.position, sizeBox, 0f, layerPlayer);
        if (player != null)
        {
            GetComponentInParent<Checkpoint>().CloseWave();
        }
    }
}
