/*
 * Moves this object around a rectangle forever: each half-second linear tween starts the next one
 * through OnComplete, going right, down, left, up and back to right. Enabling the object resumes
 * these tweens and disabling it pauses them.
 */
using DG.Tweening;
using UnityEngine;

public class GiftMove : MonoBehaviour
{
    private void OnEnable()
    {
       transform.DOPlay();
    }

    private void Start()
    {
        MoveRight();
    }
    private void OnDisable()
    {
        transform.DOPause();
    }
    void MoveRight()
    {
        // SetRelative makes 82.6 an offset from the current x, so the four legs cancel out and
        // each lap ends where it began.
        transform.DOLocalMoveX(82.6f, 0.5f).OnComplete(() => MoveDown()).SetRelative().SetEase(Ease.Linear);
    }
    void MoveLeft()
    {
        transform.DOLocalMoveX(-82.6f, 0.5f).OnComplete(() => MoveUp()).SetRelative().SetEase(Ease.Linear);
    }
    void MoveUp()
    {
        transform.DOLocalMoveY(100.6f, 0.5f).OnComplete(() => MoveRight()).SetRelative().SetEase(Ease.Linear);
    }
    void MoveDown()
    {
        transform.DOLocalMoveY(-100.6f, 0.5f).OnComplete(() => MoveLeft()).SetRelative().SetEase(Ease.Linear);
    }
   
}
