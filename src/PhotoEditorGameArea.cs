/*
 * Editor for building a level from two photos. A container button stores the slot index and target
 * image, then opens PicSelectDialog. PicSelectionEvent brings back a path, which is stored in that
 * slot and shown in CutPicDialog, and the cut texture fills the image. Once both slots hold paths,
 * the pictures go to LevelGen, both answer builders get permission 1 and step 1 is announced. Save
 * crops both images; ImageCompressedEvent then drives compression and, after the second result,
 * the upload of the marked answer pairs. index and selectPicture hold the last tapped container,
 * and the later callbacks act on it.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using SimpleJSON;
using Utils;

/// <summary>
/// 图片编辑的逻辑
/// </summary>
public class PhotoEditorGameArea : MonoBehaviour
{
    [SerializeField] private RawImage upPictureArea;
    [SerializeField] private RawImage downPictureArea;
    [SerializeField] private AnswerBuild upAnswerBuild;
    [SerializeField] private AnswerBuild downAnswerBuild;
    [SerializeField] private Button upContainerButton;
    [SerializeField] private Button downContainerButton;


    private RawImage selectPicture;
    private LevelGen levelGen;
    private string[] paths;

    private Button[] buttons;

    private int index;

    private int compressedCount = 0;
    private string picPath1;
    private string picPath2;

    protected void Start()
    {
        paths = new string[2];
        levelGen = new LevelGen();
        buttons = new[] { upContainerButton, downContainerButton };
        upContainerButton.onClick.AddListener(OnUpLoadUpContainer);
        downContainerButton.onClick.AddListener(OnUpLoadDownContainer);
        GameEvents.PicSelectionEvent.AddListener(GetPicturePath);
        GameEvents.ImageCompressedEvent.AddListener(OnCompress);
    }

    private void OnDestroy()
    {
        GameEvents.PicSelectionEvent.RemoveListener(GetPicturePath);
        GameEvents.ImageCompressedEvent.RemoveListener(OnCompress);
    }
    //加载图片
    private void GetPicturePath(string path)
    {
        Debug.Log("SelectPic>>>>>>>>>>>>: GetPicturePath start....");
        var startTime = TimeUtil.GetCurrentServerUnixTimeStamp();
          
        // No container tapped yet means no target image, so the selection is ignored.
        if (null != selectPicture)
        {
            paths[index] = path;
            CutPicDialog.ShowDialog(path, CutCallBack);
        }
        Debug.Log("Set pic time:" + (TimeUtil.GetCurrentServerUnixTimeStamp() - startTime));
    }

    private void CutCallBack(Texture texture)
    {
        // Hides the tapped button's parent once its picture is set.
        buttons[index].transform.parent.gameObject.SetActive(false);
        selectPicture.texture = texture;

        SetProportion(selectPicture);

        // paths starts as two nulls, so this passes only after both slots have a picture.
        if (paths.All(p => !string.IsNullOrEmpty(p)))
        {
            levelGen.SetPictures(paths[0], paths[1]);
            upAnswerBuild.SetPermission(1);
            downAnswerBuild.SetPermission(1);
            PhotoEditorController.setStepInfo?.Invoke(1);
        }
    }
    public void OnUpLoadUpContainer()
    {
        index = 0;
        selectPicture = upPictureArea;
        PicSelectDialog.ShowDialog(1);
    }

    public void OnUpLoadDownContainer()
    {
        index = 1;
        selectPicture = downPictureArea;

        PicSelectDialog.ShowDialog(2);
    }

    /// <summary>
    /// 保存按钮
    /// </summary>
    public void Save()
    {
        LevelTransitionDialog.StartLoading("Saving Level…");
        CropImage(path =>
        {
            PlatformUtils.CompressImage(path);
        }, path =>
        {
            // The down picture is compressed once the up one comes back (OnCompress).
            picPath2 = path;
        });
    }

    private void OnUploadSuccess(string data)
    {
        Debug.Log("Upload response:" + data);
        LevelTransitionDialog.EndLoading(true);
        var jsonObject = JSONNode.Parse(data);
        // The new level's id is read from data.id of the reply.
        UploadResultDialog.ShowResult(jsonObject["data"]["id"], null, null);
    }

    private void OnUploadFail(string error)
    {
        Debug.Log("Upload error:" + error);
        LevelTransitionDialog.EndLoading(true);
        // A retry reruns the whole Save, cropping and compressing both pictures again.
        UploadResultDialog.ShowResult(null, error, () => { Save(); });
    }



    /// <summary>
    /// A compressed path tells not which picture it came from, so the two are compressed in turn:
    /// the first is the up picture's, the second the down one's.
    /// </summary>
    public void OnCompress(string path)
    {
        compressedCount+=1;
        Debug.Log("compressedCount:" + compressedCount + " - :"+path);
        if (compressedCount == 1)
        {
            picPath1 = path;
            PlatformUtils.CompressImage(picPath2);
        }
        else if (compressedCount == 2)
            picPath2 = path;
        if (compressedCount == 2)
        {
            // A retry (Save again) counts its two pictures and takes the marks afresh.
            compressedCount = 0;
            var upAnswers = upAnswerBuild.getAnswers();
            var downAnswers = downAnswerBuild.getAnswers();
            var items = new System.Collections.Generic.List<LevelItemPos>();
            // Marks are paired by list position, the i-th up with the i-th down, so the down
            // builder must hold at least as many as the up one.
            for (int i = 0; i < upAnswers.Count; i++)
            {
                items.Add(levelGen.AddItem(upAnswers[i].rect.anchoredPosition, downAnswers[i].rect.anchoredPosition));
            }
            var uploadConfig = levelGen.GetUploadConfig();
            // The items are handed back to RemoveItem once the config is built, leaving the next
            // Save to add the current marks again.
            items.ForEach(item => levelGen.RemoveItem(item));
            var api = new ApiUploadLevel(gameObject, uploadConfig);
            api.AddPics(picPath1,picPath2);

            api.OnSuccess = OnUploadSuccess;
            api.OnError = OnUploadFail;
            api.Request();
        }
    }

    protected void SetProportion(RawImage rawImage)
    {
        // Read before SetNativeSize, which overwrites sizeDelta; the width is kept and the height
        // follows the texture: width 600 and a 1000x800 texture give 480.
        var canvasSize = rawImage.GetComponent<RectTransform>().sizeDelta;
        rawImage.SetNativeSize();
        var rectTransform = rawImage.GetComponent<RectTransform>();
        rectTransform.sizeDelta = new Vector2(canvasSize.x, rectTransform.sizeDelta.y / rectTransform.sizeDelta.x * canvasSize.x);
    }

    public void CropImage(Action<string> onCropComplete1,Action<string> onCropComplete2)
    {
        var fileInfo = new FileInfo(paths[0]);
        var fileInfo2 = new FileInfo(paths[1]);
        // Crops are written beside the source with a crop_ prefix, so /pics/a.jpg becomes
        // /pics/crop_a.jpg.
        var newFilePath = new FileInfo(fileInfo.DirectoryName + "/crop_" + fileInfo.Name).FullName;
        var newFilePath2 = new FileInfo(fileInfo2.DirectoryName + "/crop_" + fileInfo2.Name).FullName;
        upPictureArea.GetComponent<ImageCrop>().Crop(newFilePath, newPath =>
         {
             onCropComplete1(newPath);
             Debug.Log("Crop complete1:"+newPath);

         });

        // Both crops start at once; which one finishes first is up to ImageCrop.
        downPictureArea.GetComponent<ImageCrop>().Crop(newFilePath2, newPath =>
        {
            onCropComplete2(newPath);
            Debug.Log("Crop complete2:"+newPath);
        });
    }
}
