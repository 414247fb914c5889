/*
 * Shows a downloaded picture and hands its texture back to the caller. ShowDialog stores the URL
 * and callback in a context. Show starts the loading indicator, and Start requests the picture
 * into the RawImage. OnCompleted then sizes the image and ends loading, and Next closes the dialog
 * and returns the texture.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class CutPicDialogContext : DialogContext
{
    public string picUrl;
    public Action<Texture> onCompleted;
}

public class CutPicDialog : Dialog<CutPicDialogContext>
{
    [SerializeField]
    private RawImage rawImage;

    [SerializeField]
    private Button nextBtn;

    public static void ShowDialog(string picUrl, Action<Texture> onCompleted)
    {
        var param = new CutPicDialogContext()
        {
            picUrl = picUrl,
            onCompleted = onCompleted
        };

        DialogUtil.ShowDialogWithContext("CutPicDialog", param);
    }

    void Start()
    {
        Singleton<LoadAssetManager>.Instance.LoadPicAsset(rawImage, dialogContext.picUrl, this, OnCompleted);
        nextBtn.onClick.AddListener(OnNextClick);
    }

    public override void Show()
    {
        base.Show();
        LoadingDialog.StartLoading();
    }

    void OnNextClick()
    {
        // Close destroys the object only after its close animation, so rawImage.texture is still
        // readable on the next line.
        Close();
        if(dialogContext.onCompleted != null)
        {
            dialogContext.onCompleted(rawImage.texture);
        }
    }

    void OnCompleted(RawImage image)
    {
        image.SetNativeSize();
        PicSizeLimit(image);
        LoadingDialog.EndLoading(false);
    }

    protected override float GetBackgroundAlpha()
    {
        return 0.5f;
    }

    /// <summary>
    /// Fits the native size into bounds. Width and height are first capped at Screen.height,
    /// keeping the aspect ratio, then raised to at least 1024 by 700. E.g. 3000x2000 on a 1920-high
    /// screen becomes 1920x1280; 500x300 becomes 1024x614.4, then 1166.9x700. The minimum steps run
    /// last, so they win over the cap.
    /// </summary>
    private void PicSizeLimit(RawImage image)
    {
        var picsize = image.rectTransform.sizeDelta;
        float rectheight = Screen.height;
        Vector2 rectsize = new Vector2(1024, 700);

        if(picsize.x > rectheight)
        {
            image.rectTransform.sizeDelta = new Vector2(rectheight, picsize.y * rectheight / picsize.x);
            picsize = image.rectTransform.sizeDelta;
        }

        if(picsize.y > rectheight)
        {
            image.rectTransform.sizeDelta = new Vector2(picsize.x * rectheight / picsize.y, rectheight);
            picsize = image.rectTransform.sizeDelta;
        }

        if (picsize.x < rectsize.x)
        {
            image.rectTransform.sizeDelta = new Vector2(rectsize.x, picsize.y * rectsize.x / picsize.x);
            picsize = image.rectTransform.sizeDelta;
        }

        if (picsize.y < rectsize.y)
        {
            image.rectTransform.sizeDelta = new Vector2(picsize.x * rectsize.y / picsize.y, rectsize.y);
            picsize = image.rectTransform.sizeDelta;
        }
    }
}
