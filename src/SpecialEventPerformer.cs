/*
 * Base for the event performers. It holds the shared LevelClown and the main sequence that each
 * Play builds, and kills that sequence on destroy.
 */
using DG.Tweening;
using UnityEngine;

public class SpecialEventPerformer : MonoBehaviour
{
    [SerializeField]
    protected LevelClown levelClown;
    protected Sequence mainTween;

    protected virtual void OnDestroy()
    {
        mainTween?.Kill();
    }
}
