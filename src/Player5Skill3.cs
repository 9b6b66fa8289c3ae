/*
 * Moves its object once, linearly and relative to where it stands, along an angle mirrored
 * horizontally by sign.
 */
using @extension;
using DG.Tweening;
using UnityEngine;

public class Player5Skill3 : MonoBehaviour
{
    public void Move(int sign, float angle, float timeMove, float distance)
    {
        Vector3 vector3 = angle.AngleToVector();
        transform.DOMove(new Vector3(sign * vector3.x, vector3.y)*distance, timeMove).SetRelative().SetEase(Ease.Linear);
    }
}
