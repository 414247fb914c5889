/*
 * Spawns a hint prefab on a canvas at a start point and animates it along a path to an answer
 * position. When the animation ends, it destroys the hint and runs a callback. The two Show
 * overloads differ only in the type they read the target position from.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using System;

public class FloatHint : MonoBehaviour
{
    public static void Show(Canvas canvas, Vector2 from, AnswerPosition answerPosition, Action onComplete)
    {
        GameObject hint = GameObject.Instantiate(Resources.Load<GameObject>("Prefabs/Hint/FloatHint"), canvas.transform);
        hint.transform.position = (Vector3)from;

        var script = hint.GetComponent<FloatHint>();
        if (script)
        {
            // If the prefab has no FloatHint component, no animation runs and onComplete is never
            // invoked.
            Vector3 to = answerPosition.Position;
            script.PlayAnim(to, onComplete);
        }
    }

    public static void Show(Canvas canvas, Vector2 from, NewModeAnswerPosition answerPosition, Action onComplete)
    {
        GameObject hint = GameObject.Instantiate(Resources.Load<GameObject>("Prefabs/Hint/FloatHint"), canvas.transform);
        hint.transform.position = (Vector3)from;

        var script = hint.GetComponent<FloatHint>();
        if (script)
        {
            Vector3 to = answerPosition.Position;
            script.PlayAnim(to, onComplete);
        }
    }

    /// <summary>
    /// The whole run takes 2 s: a 1.5 s move with a scale down to 0.8 in parallel, a 0.15 s pause,
    /// then a 0.35 s fade. The Vector3 target drops its z when it is passed in as a Vector2.
    /// </summary>
    public void PlayAnim(Vector2 to, Action onComplete)
    {
        Vector3[] path = GetMovePath.GetDiamondMovePath(transform.position, to, ParticleMoveType.LeftUpSmall).ToArray();
        Image image = GetComponent<Image>();

        Sequence seq = DOTween.Sequence();
        seq.Append(transform.DOPath(path, 1.5f, PathType.Linear, PathMode.Full3D, 10).SetEase(Ease.OutCubic));

        seq.Join(transform.DOScale(0.8f, 1.5f).SetEase(Ease.OutCubic));

        seq.AppendInterval(0.15f);

        seq.Append(image.DOFade(0, 0.35f));

        seq.OnComplete(() =>
        {
            Destroy(gameObject);
            onComplete?.Invoke();
        });
    }
}
