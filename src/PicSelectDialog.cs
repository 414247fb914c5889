/*
 * Lets the player pick a picture with the camera or from the gallery through NativeCamera and
 * NativeGallery. A non-null path is broadcast on GameEvents.PicSelectionEvent and the dialog
 * closes. A camera shot is first renamed in its own folder with a server timestamp added to its
 * name.
 */
using System.IO;
using Utils;
using UnityEngine;
using UnityEngine.UI;

public class PicSelectDialogContext : DialogContext {
    public int Test { get; set; }
}

public class PicSelectDialog : Dialog<PicSelectDialogContext> {
    // 测试用的路径
    private string TEST_PIC = "1.png";
    private string TEST_PIC2 = "2.png";

    public static void ShowDialog() {
        DialogUtil.ShowDialogWithContext<PicSelectDialogContext>("PicSelectDialog",new PicSelectDialogContext());
    }

    public static void ShowDialog(int test) {
        DialogUtil.ShowDialogWithContext<PicSelectDialogContext>("PicSelectDialog", new PicSelectDialogContext {Test = test});
    }

    protected override void Awake() {
        base.Awake();
        // Both paths are made absolute under the persistent data folder once, in Awake.
        TEST_PIC = Application.persistentDataPath + "/" + TEST_PIC;
        TEST_PIC2 = Application.persistentDataPath + "/" + TEST_PIC2;
    }

    public override void Show() {
        base.Show();
    }

    private void OnDestroy() {
    }


    /// <summary>
    /// Dims the background to 60% alpha.
    /// </summary>
    protected override float GetBackgroundAlpha() {
        return 0.6f;
    }

    public void OnCloseClick() {
        Close(() => {
        });
    }


    public void OnCamBtnClick() {
        TakePicture();
    }


    public void OnGalleryBtnClick() {
        PickImage();
    }

    /// <summary>
    /// Every successful pick ends here: listeners get the path first, then the dialog closes.
    /// </summary>
    private void OnPicSelected(string path) {
        Debug.Log("SelectPic>>>>>>>>>>>>: OnPicSelected");
        GameEvents.PicSelectionEvent.Invoke(path);
        Close();
    }

    private void TakePicture(int maxSize = -1) {
        NativeCamera.Permission permission = NativeCamera.TakePicture((path) => {
            Debug.Log("SelectPic>>>>>>>>>>>>: TakePicture return");
            Debug.Log("Image path: " + path);
            // A null path leaves the dialog open and broadcasts nothing.
            if (path != null) {
                // 移动图片并重命名
                var oriFile = new FileInfo(path);
                // startTime only feeds the log of how long the move took.
                var startTime = TimeUtil.GetCurrentServerUnixTimeStamp();
                // Keeps the name up to its first dot and appends a fresh timestamp before the
                // extension: with timestamp T, "IMG.jpg" becomes "IMG" + T + ".jpg" in the same
                // folder.
                var currFile = oriFile.DirectoryName + "/" + oriFile.Name.Split('.')[0] + TimeUtil.GetCurrentServerUnixTimeStamp() + oriFile.Extension; 
                oriFile.MoveTo(currFile);
                Debug.Log($"Move file time:{TimeUtil.GetCurrentServerUnixTimeStamp() - startTime}");

                OnPicSelected(currFile);
            }
        }, maxSize);

        Debug.Log("Permission result: " + permission);
    }

    private void PickImage(int maxSize = -1) {
        // The same path check applies here, but the gallery file is passed on without being moved.
        NativeGallery.Permission permission = NativeGallery.GetImageFromGallery((path) => {
            Debug.Log("Image path: " + path);
            if (path != null) {
                OnPicSelected(path);
            }
        },"Select an image", "image/*", maxSize);

        Debug.Log("Permission result: " + permission);
    }
}
