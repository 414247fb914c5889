/*
 * Screen for building a custom level in two steps: choosing a photo, then marking differences. The
 * static setStepInfo action lets other code switch steps, and step 1 also reveals the send button.
 * Answer add and remove events swap the send button's sprite. Sending requires at least one answer
 * and a confirmation before photoEditorGameArea.Save runs.
 */
using Facebook.Unity;
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class PhotoEditorController : BaseController
{
    /// <summary>
    /// Static, so any code can switch the step; OnDestroy sets it to null, which drops every
    /// subscriber, not only this one.
    /// </summary>
    public static Action<int> setStepInfo;

    [SerializeField]
    private PhotoEditorGameArea photoEditorGameArea;

    [SerializeField]
    private Button sendBtn;

    [SerializeField]
    private Text stepNum;

    [SerializeField]
    private Text stepInfo;

    [SerializeField]
    private Sprite sendEnableSprite;

    [SerializeField]
    private AnswerBuild answerBuild;

    private string[] stepNums;

    private string[] stepInfos;

    private Sprite sendStartSprite;

    void Start()
    {
        this.stepNums = new string[] { "STEP 1", "STEP 2" };
        this.stepInfos = new string[] { "CHOOSE PHOTO", "MARK THE DIFFERENCES" };
        this.stepNum.text = this.stepNums[0];
        this.stepInfo.text = this.stepInfos[0];
        this.sendBtn.gameObject.SetActive(false);
        // Kept so that RemoveAnswer can restore the button's original look.
        this.sendStartSprite = this.sendBtn.image.sprite;
        sendBtn.onClick.AddListener(OnSendClick);
        PhotoEditorController.setStepInfo += new Action<int>(this.SetStepInfo);
        GameEvents.AnswerBuildEvent.AddListener(new UnityAction<Vector2>(ShowSendBtn));
        GameEvents.AnswerRemoveEvent.AddListener(new UnityAction<int>(RemoveAnswer));
    }

    private void OnDestroy()
    {
        PhotoEditorController.setStepInfo = null;
        // A new UnityAction works for removal because delegates compare equal by target and
        // method.
        GameEvents.AnswerBuildEvent.RemoveListener(new UnityAction<Vector2>(this.ShowSendBtn));
        GameEvents.AnswerRemoveEvent.RemoveListener(new UnityAction<int>(this.RemoveAnswer));
    }

    public void OnSendClick()
    {
        if (this.answerBuild.answers.Count <= 0)
        {
            GeneralDialog.ShowDialog("Please mark the differences before saving levels");
            return;
        }

        AffirmSendDialog.ShowDialog(() =>
        {
            photoEditorGameArea.Save();
        });
    }

    protected override bool HandleBackEvent()
    {
        OnBackClick();
        return true;
    }

    public void OnBackClick()
    {
        SceneNavigator.GotoBattleMain();
    }

    public void OnCompressed(string path)
    {
        GameEvents.ImageCompressedEvent.Invoke(path);
    }

    /// <summary>
    /// The position is ignored; any built answer marks the button as ready.
    /// </summary>
    private void ShowSendBtn(Vector2 anchoredPosition)
    {
        this.sendBtn.image.sprite = this.sendEnableSprite;
    }

    private void RemoveAnswer(int id)
    {
        if (this.answerBuild.answers.Count <= 0)
        {
            this.sendBtn.image.sprite = this.sendStartSprite;
        }
    }

    private void SetStepInfo(int index)
    {
        // Texts change only for an index that InBetween accepts, but index 1 reveals the send
        // button regardless.
        if (CustomUtil.InBetween(index, 0, this.stepInfos.Length))
        {
            this.stepInfo.text = this.stepInfos[index];
            this.stepNum.text = this.stepNums[index];
        }
        if (index == 1)
        {
            this.sendBtn.gameObject.SetActive(true);
        }
    }
}
