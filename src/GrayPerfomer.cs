/*
 * Plays a timed special event with one arm. Play starts a coroutine that drifts the arm each frame
 * while a second sequence moves the animator sequence object to a random spot in the given area
 * every 0.25 seconds. After 1.75 seconds the coroutine and animator stop, and the arm's
 * CanvasGroup fades out over 0.35 seconds. Then nextStep runs, and onComplete runs when the main
 * sequence finishes. Init must set referenceRect before randomPos is read, so Play calls it first.
 */
using System;
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class GrayPerfomer : SpecialEventPerformer
{
    [SerializeField]
    private RectTransform arm;

    [SerializeField]
    private float width = 10f;
    [SerializeField]
    private float height = 7f;
    [SerializeField]
    private float speed = 7f;
    [SerializeField]
    private AnimatorSequence animationSeq;

    private float timeCounter;
    private Coroutine cor;
    private RectTransform referenceRect;
    private Sequence seqTween;

    private Vector3 randomPos
    {
        get
        {
            // x is drawn between -rect.x/2 and rect.x/2, and y is drawn between -rect.y and 0,
            // then raised by 250.
            return new Vector3(Random.Range(-referenceRect.rect.x / 2, referenceRect.rect.x / 2),
                Random.Range(-referenceRect.rect.y, 0) + 250);
        }
    }
    
    
    private void Init(RectTransform areaContainer)
    {
        referenceRect = areaContainer;
    }

    public void Play(Action nextStep, Action onComplete, RectTransform areaContainer)
    {
        Init(areaContainer);

        levelClown.SinisterSmile(this);
        var duration = 1.75f;

        mainTween = DOTween.Sequence();
        mainTween.AppendCallback(() =>
        {
            cor = StartCoroutine(Shuffle());
        });
        mainTween.AppendInterval(duration);
        mainTween.AppendCallback(() =>
        {
            if (cor != null)
                StopCoroutine(cor);
            animationSeq.Stop(true);
        });
        // The fade is appended after the stop callback, so the arm stops drifting before it
        // disappears.
        mainTween.Append(arm.GetComponent<CanvasGroup>().DOFade(0, 0.35f)); 
        mainTween.AppendCallback(() =>
        {
            nextStep?.Invoke();
        });
        mainTween.OnComplete(() =>
        {
            onComplete?.Invoke(); 
        });
        
        //осциляций
        seqTween = DOTween.Sequence();
        var step = 0.25f;
        // duration / step is 1.75 / 0.25 = 7, so i runs 0 to 6, giving seven jumps that span the
        // same 1.75 seconds as the main sequence.
        for (int i = 0; i < duration / step; i++)
        {
            seqTween.AppendCallback(() =>
            {
                animationSeq.transform.localPosition = randomPos;
            });
            seqTween.AppendInterval(0.25f);
        }
    }

    protected override void OnDestroy()
    {
        // Completing with callbacks makes nextStep and onComplete still fire if the object is
        // destroyed mid-event.
        mainTween?.Complete(true);
        seqTween?.Kill();
        base.OnDestroy();
    }

    private IEnumerator Shuffle()
    {
        while (true)
        {
            // timeCounter is never reset, so a later Play continues from the previous phase.
            timeCounter += speed * Time.deltaTime;
            var x = Mathf.Cos(timeCounter) * width;
            var y = Mathf.Sin(timeCounter) * height;
            // The offset is added to the current position rather than assigned, so the arm's path
            // accumulates. Sine goes into x and cosine into y.
            arm.anchoredPosition += new Vector2(y, x);

            yield return 0;
        }
    }
}
