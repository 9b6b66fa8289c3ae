/*
 * Moves its object around a rectangle forever at constant speed: right by x, down by y, left by x,
 * then up by y. Each relative step starts the next from its OnComplete. Disabling pauses the
 * tweens and enabling resumes them rather than starting a second loop.
 */
using UnityEngine;
using DG.Tweening;

public class EffectMove : MonoBehaviour
{
    public float x = 153;
    public float y = 46;
    public float speedMove = 306;
    private void OnEnable()
    {
        transform.DOPlay();
    }
    void Start()
    {
        MoveRight();
    }
    void OnDisable()
    {
        transform.DOPause();
    }
    void MoveRight()
    {
        // Duration is distance over speed, so the defaults give 153 / 306 = 0.5 s across and 46 /
        // 306 ≈ 0.15 s vertically.
        transform.DOLocalMoveX(x, x / speedMove).SetRelative().OnComplete(MoveDown).SetEase(Ease.Linear);
    }
    void MoveLeft()
    {
        transform.DOLocalMoveX(-x, x / speedMove).SetRelative().OnComplete(MoveUp).SetEase(Ease.Linear);
    }
    void MoveUp()
    {
        transform.DOLocalMoveY(y, y / speedMove).SetRelative().OnComplete(MoveRight).SetEase(Ease.Linear);
    }
    void MoveDown()
    {
        transform.DOLocalMoveY(-y, y / speedMove).SetRelative().OnComplete(MoveLeft).SetEase(Ease.Linear);
    }
}
