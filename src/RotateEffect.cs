/*
 * Turns the object a full -360 * dir degrees about its local Z every duration seconds, linearly
 * and forever; Incremental loops add each turn onto the last.
 */
using DG.Tweening;
using UnityEngine;

public class RotateEffect : MonoBehaviour
{

    [SerializeField] private int dir = 1;
    [SerializeField] private int duration = 12;

    void Start()
    {
        transform.DORotate(new Vector3(0, 0, -360 * dir), duration, RotateMode.LocalAxisAdd)
            .SetEase(Ease.Linear).SetLoops(-1, LoopType.Incremental);
    }
}
