/*
 * Plays the win-screen star animations: SetStars places every star at an offset at 1.5 scale and
 * builds a sequence that drops the earned ones into place with sound, particles and a tile shake.
 * CollectStarAnimation then flies the earned star effects along a curve to a target and destroys
 * them; it reads the count stored by SetStars, so SetStars runs first.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

//勝利星星動畫
public class WinDialogAnimation : MonoBehaviour
{
	[SerializeField]
	private Transform tileGroup = default;
	[SerializeField] 
	private Transform proStarPos = default;
	[SerializeField]
	private Image[] stars = default;
	[SerializeField]
	private WinStarAnim[] starAnim = default;
	[SerializeField]
	private GameObject[] lights = default;

	private Sequence starSequence;
	private Vector3 starSourceScale;
	private int star;

	private void OnDestroy()
	{
		starSequence?.Kill();
	}

	public void SetStars(int star)
	{
		this.star = star;
		// Every star shrinks back to star 0's scale, read before the loop enlarges it; reading it
		// afterwards would make the target 1.5 times too big.
		starSourceScale = stars[0].transform.localScale;
		for (var i = 0; i < stars.Length; i++) {
			// Angles run 32, 0, -32 for the first three stars; the second star's offset is
			// unrotated with cos(0) = 1, so it starts half of ScreenHeight straight up.
			var angle = 32 - 32 * i;
			var loc = Mathf.Cos(angle) * (ScreenHeight() / 2);
			stars[i].transform.gameObject.SetActive(false);
			stars[i].transform.localPosition = Quaternion.Euler(new Vector3(0, 0 , angle)) * (new Vector3(0, loc, 0)) + Vector3.zero;
			stars[i].transform.localScale *= 1.5f;
		}

		starSequence = DOTween.Sequence();
		starSequence.AppendInterval(0.5f);
		// Only the first star entries are shown and animated, so star must not exceed the lengths
		// of stars or starAnim; each takes a 0.05 s move, a joined 0.2 s scale, then a 0.3 s
		// pause.
		for (int i = 0; i < star; i++) {
			int starIndex = i;
			stars[i].gameObject.SetActive(true);
			starSequence.AppendCallback(delegate
			{
				SoundManager.WinStar(starIndex);
			});
			starSequence.Append(stars[i].transform.DOLocalMove(Vector3.zero, 0.05f).SetEase(Ease.OutBack));
			starSequence.Join(stars[i].transform.DOScale(starSourceScale, 0.2f).OnComplete(delegate
			{
				starAnim[starIndex].PlayParticle();
				tileGroup.transform.DOShakePosition(0.3f, new Vector3(30f,30f,0), 30, 90f, false, true);
			}));
			starSequence.AppendInterval(0.3f);
		}
	}

	public void CollectStarAnimation(Action onComplete)
	{
		starSequence = DOTween.Sequence();
		starSequence.InsertCallback(0.3f, SoundManager.CollectStar);
		for (var i = 0; i < starAnim.Length; i++) {
			var sa = starAnim[i];
			sa.Clear();
			if (i < star) {
				starSequence.Insert(i * 0.2f, SingleStarCollected(sa.transform, proStarPos.position));
			}
			else {
				sa.gameObject.SetActive(false);
			}
		}
		starSequence.OnComplete(onComplete.Invoke);
	}

	private Sequence SingleStarCollected(Transform image, Vector3 to)
	{
		var fromPos = image.transform.position;
		// The curve bends through a point 2 units left of the start at y 0 and is sampled into 50
		// points for the 0.8 s flight.
		var controlPos = new Vector3(fromPos.x - 2, 0);
		var starPath = GetBeizerList(fromPos, controlPos, to, 50);
		var dur = 0.8f;
		image.transform.DORotate(-Vector3.forward * 80, 0.3f).SetEase(Ease.Linear).SetLoops(-1, LoopType.Incremental);

		var seq = DOTween.Sequence();
		seq.AppendInterval(0.3f);
		seq.Append(image.transform.DOScale(0.3f, dur));
		seq.Join(image.transform.DOPath(starPath, dur, PathType.Linear, PathMode.Full3D, 10));
		seq.OnComplete(() =>
		{
			// Stops the endless spin started above before the object is destroyed.
			image.transform.DOKill();
			Destroy(image.gameObject);
		});
		return seq;
	}

	private float ScreenHeight()
	{
		// For a 1080 by 1920 portrait screen this gives 1080 * 1920 / 1080 = 1920.
		var aspectRatio = Screen.height / (float)Screen.width;
		return 1080 * aspectRatio;
	}

	
	/// <summary>
	/// For t = 0.5 the weights are 0.25, 0.5 and 0.25 on p0, p1 and p2.
	/// </summary>
	private static Vector3 CalculateCubicBezierPoint(float t, Vector3 p0, Vector3 p1, Vector3 p2) {
		//使用二阶贝塞尔当前点计算公式 B(t) = ((1 - t) * (1 - t) * p0 + 2 * (1 - t) * t * p1 + t * t * p2)
		return Mathf.Pow(1 - t, 2) * p0 + 2 * (1 - t) * t * p1 + t * t * p2;
	}
 
	/// <summary>
	/// 获得贝塞尔曲线采样点
	/// </summary>
	/// <param name="startPoint">起始点</param>
	/// <param name="controlPoint">控制点</param>
	/// <param name="endPoint">结束点</param>
	/// <param name="segmentNum">曲线段数</param>
	public static Vector3[] GetBeizerList(Vector3 startPoint, Vector3 controlPoint, Vector3 endPoint, int segmentNum) {
	    //初始化结果数组为曲线采样数量
	    var path = new Vector3[segmentNum];
	    //遍历采样数量
	    for (var i = 1; i <= segmentNum; i++) {
		    //计算i/n时的当前点
		    var t = i / (float)segmentNum;
		    //获得三点t时的当前点
		    var pixel = CalculateCubicBezierPoint(t, startPoint, controlPoint, endPoint);
		    //将i/n时的点存放于第 i-1位数组内
		    path[i - 1] = pixel;
	    }
	        
	    // Samples start at t = 1/n, so the start point is left out and the last entry equals
	    // endPoint; a segmentNum of 0 gives an empty array.
	    return path;
	}
}
