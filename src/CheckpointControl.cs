/*
 * In the editor, places each checkpoint along x at i * offsetTwoCheckpoint, keeping its y, and
 * positions its right and mid objects from its left one.
 */
using UnityEngine;

public class CheckpointControl : MonoBehaviour
{
    public Checkpoint[] checkpoints;

    public float offsetTwoCheckpoint = 16f;

    public float distanceInCheckpoint = 19.2f;

    public float distanceCheckLeft = 1f;

    private void OnValidate()
    {
        for (int i = 0; i < checkpoints.Length; i++)
        {
            Checkpoint checkpoint = checkpoints[i];
            // With the default offset of 16, checkpoint 2 goes to x 32.
            checkpoint.transform.position = new Vector3(i * offsetTwoCheckpoint, checkpoint.transform.position.y, 0f);
            // Both checkRight and checkMid are measured from checkLeft's current x, so checkLeft
            // anchors the layout.
            checkpoint.checkRight.transform.position = new Vector3(checkpoint.checkLeft.transform.position.x + distanceInCheckpoint, checkpoint.checkRight.transform.position.y);
            checkpoint.checkMid.transform.position = new Vector3(checkpoint.checkLeft.transform.position.x + distanceCheckLeft, checkpoint.checkMid.transform.position.y);
        }
    }
}
