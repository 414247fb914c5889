using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 图片大战图片区域
/// </summary>
public class PhotoPictureArea : PictureArea
{
	public void SetPicture(Texture picture, PictureAnswer[] answers)
	{
		rawImage.texture = picture;
		SetProportion(rawImage);
		this.answers = answers;
	}
        
	/// <summary>
	/// Wide pictures take the area height, others the area width, each with its own aspect ratio.
	/// </summary>
	private void SetProportion(RawImage rawImage)
	{
		var canvasSize = GetComponent<RectTransform>().sizeDelta;
		rawImage.SetNativeSize();
		var rectTransform = rawImage.GetComponent<RectTransform>();
		if(rectTransform.sizeDelta.x > rectTransform.sizeDelta.y)
		{
			rectTransform.sizeDelta = new Vector2(canvasSize.y / (rectTransform.sizeDelta.y / rectTransform.sizeDelta.x), canvasSize.y);
		}
		else 
		{
			rectTransform.sizeDelta = new Vector2(canvasSize.x, rectTransform.sizeDelta.y / rectTransform.sizeDelta.x * canvasSize.x);
		}
	}
}
