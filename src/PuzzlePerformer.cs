/*
 * Plays the two-arm puzzle event on the same timeline as the one-arm performer. Both arms drift
 * for 1.75 seconds while the animator sequence object jumps to a random spot every 0.25 seconds.
 * Then the coroutine and animator stop, both arm Images fade together over 0.35 seconds, and
 * nextStep and then onComplete run. Init must run before randomPos is read, and Play calls it
 * first.
 */
using System;
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class PuzzlePerformer : SpecialEventPerformer
{
    [SerializeField]
    private RectTransform leftArm, rightArm;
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
            // Unlike the one-arm variant, y is drawn between 0 and rect.y with no offset.
            return new Vector3(Random.Range(-referenceRect.rect.x / 2, referenceRect.rect.x / 2),
                Random.Range(0, referenceRect.rect.y));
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
        mainTween.Append(leftArm.GetComponent<Image>().DOFade(0, 0.35f));
        // Join makes the right arm's fade run alongside the left arm's instead of after it.
        mainTween.Join(rightArm.GetComponent<Image>().DOFade(0, 0.35f));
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
        // The loop runs seven times (1.75 / 0.25), covering the whole drift window.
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
        // Completing with callbacks still delivers nextStep and onComplete if the object is
        // destroyed early.
        mainTween?.Complete(true);
        seqTween?.Kill();
        base.OnDestroy();
    }

    private IEnumerator Shuffle()
    {
        while (true)
        {
            timeCounter += speed * Time.deltaTime;
            var x = Mathf.Cos(timeCounter) * width;
            var y = Mathf.Sin(timeCounter) * height;
            leftArm.anchoredPosition += new Vector2(y, x);
            // The right arm gets (x, y) while the left arm gets (y, x), so the two arms trace
            // transposed paths from one shared phase.
            rightArm.anchoredPosition += new Vector2(x, y);

            yield return 0;
        }
    }
}
