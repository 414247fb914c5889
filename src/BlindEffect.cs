using System;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class BlindEffect : MonoBehaviour
{
    [SerializeField] private RectTransform selfRect;
    [SerializeField] private RectTransform container;

    [SerializeField] private float cellSize = 200f;
    [SerializeField] private float rotation;
    [SerializeField] private Image cellPrefab;
    
    private Image[] cellList;
    private Sequence tweener;

    /// <summary>
    /// Shows a blind effect on the target rect transform
    /// </summary>
    /// <param name="enterComplete">Invoked when the blind effect showing is complete</param>
    /// <param name="exitComplete">Invoke when the blind effect has completed but before it is removed from the scene</param>
    public static void Show(RectTransform targetRect, Vector2 offsetV2, Action enterComplete = null, Action exitComplete = null)
    {
        var blindEffectPrefab = Resources.Load<BlindEffect>("Prefabs/BlindEffect");
        var effect = Instantiate(blindEffectPrefab, targetRect.transform);
        effect.selfRect.sizeDelta = targetRect.sizeDelta - offsetV2;
        effect.selfRect.anchoredPosition = Vector2.zero;
        effect.onEnterComplete = enterComplete;
        effect.onExitComplete = exitComplete;

        Timer.Schedule(0.5f, () =>
        {
            effect.Initialize();
            effect.OnEnter();
        }, effect);
    }

    /// <summary>
    /// Invoked when the blind effect showing is complete.
    /// </summary>
    public Action onEnterComplete { get; private set; }

    /// <summary>
    /// Invoke when the blind effect has completed but before it is removed from the scene
    /// </summary>
    public Action onExitComplete { get; private set; }

    /// <summary>
    /// Stops the active tween animation if there's one
    /// </summary>
    private void KillTween()
    {
        if (tweener == null) return;

        tweener.Kill();
        tweener = null;
    }

    /// <summary>
    /// Enables or disables the gameobject this script is attached to
    /// </summary>
    /// <param name="active"></param>
    private void SetActive(bool active)
    {
        gameObject.SetActive(active);
    }

    /// <summary>
    /// Create UI blocks to be shown
    /// </summary>
    private void Initialize()
    {
        var containerSize = container.rect.size;
        // The diagonal is used so the strips still cover every corner once the container is
        // tilted. A 1920x1080 container gives about 2203, so with cellSize 200 that makes 12
        // strips. cellSize must be above zero.
        var containerSizeLength = containerSize.magnitude;
        var count = Mathf.CeilToInt(containerSizeLength / cellSize);
        // This centres the row on the container. With 12 strips of 200 the row spans -1200 to
        // 1200.
        var offset = count * cellSize * -0.5f;

        cellList = new Image[count];

        // Create blocks to be shown in a group
        for (var i = 0; i < count; i++)
        {
            var cell = Instantiate(cellPrefab);
            cell.rectTransform.SetParent(container, false);
            cell.rectTransform.sizeDelta = new Vector2(cellSize, containerSizeLength);
            // Each strip is placed at its own centre, so strip 0 sits at -1200 + 0.5 * 200 =
            // -1100.
            cell.rectTransform.anchoredPosition = new Vector2(offset + (i + 0.5f) * cellSize, 0);
            cellList[i] = cell;
        }

        // Rotate blocks to make the effect look like tilted
        container.localEulerAngles = Vector3.forward * rotation;
    }

    /// <summary>
    /// Shows all cells one by one
    /// </summary>
    private void OnEnter()
    {
        KillTween();
        
        SetActive(true);
        
        tweener = DOTween.Sequence();

        for (int i = 0, len = cellList.Length; i < len; i++)
        {
            // A strip turned 90 degrees about Y is edge-on and cannot be seen, so every strip
            // starts hidden.
            cellList[i].rectTransform.localEulerAngles = Vector3.up * 90;
            // Each strip starts 0.02 s after the one before. With 12 strips the whole flip lasts
            // 0.5 + 11 * 0.02 = 0.72 s.
            tweener.Insert(i * 0.02f, cellList[i].rectTransform.DOLocalRotate(Vector3.zero, 0.5f, RotateMode.FastBeyond360));
        }

        tweener.OnComplete(OnEnterComplete);
    }

    /// <summary>
    /// Hides all cells one by one
    /// </summary>
    private void OnExit()
    {
        KillTween();
        
        tweener = DOTween.Sequence();

        var count = cellList.Length;

        // i counts up while j counts down, so the last strip flips away first and the enter order
        // is reversed.
        for (int i = 0, j = count - 1; j >= 0; j--)
        {
            cellList[j].rectTransform.localEulerAngles = Vector3.zero;
            tweener.Insert(i * 0.02f, cellList[j].rectTransform.DOLocalRotate(Vector3.up * 90, 0.5f, RotateMode.FastBeyond360));
            i++;
        }

        tweener.OnComplete(OnExitComplete);
    }

    /// <summary>
    /// Invokes OnEnterComplete event
    /// </summary>
    private void OnEnterComplete()
    {
        onEnterComplete?.Invoke();
        // The enter callback runs while the panel is fully covered, before the strips flip away.
        OnExit();
    }

    /// <summary>
    /// Invokes OnExitComplete event
    /// </summary>
    private void OnExitComplete()
    {
        onExitComplete?.Invoke();
        Destroy(gameObject);
    }
}
