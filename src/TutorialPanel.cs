/*
 * Shows one tutorial overlay at a time, with a pointing hand, a mask shaped like a target button
 * and a click catcher that runs a chosen action. The static entry points destroy any previous
 * overlay, load a fresh one from Resources into a static field, position the hand and mask, and
 * then wire clickBtn. A separate shield prefab is created at most once while its static reference
 * is alive, and is removed by HideShield.
 */
using DG.Tweening;
using System;
using UnityEngine;
using UnityEngine.UI;

public class TutorialPanel : MonoBehaviour
{
    [SerializeField]
    private GameObject hand;
    [SerializeField]
    private Image mask;
    [SerializeField]
    private Image background;
    [SerializeField]
    private Button clickBtn;

    private bool isSetMask;
    private bool isSetClickHand;

    private Vector3 maskPosition;
    private Vector3 handClickPosition;
    private Vector3 handTarget;
    private bool handIsMove;

    #region 接口
    /// <summary>
    /// Static so that Hide and GetTutorPanel can find the current overlay, which keeps at most one
    /// overlay tracked at a time.
    /// </summary>
    static TutorialPanel tutorialPanel;
    static GameObject tutorialShield;

    public bool OnClickHide { get; set; } = false;

    public static TutorialPanel GetTutorPanel()
    {
        // Destroys the previous overlay before loading the next one, so only the newest overlay
        // stays referenced.
        Hide();
        tutorialPanel = Instantiate(Resources.Load<TutorialPanel>("Prefabs/TutorialPanel"));
        return tutorialPanel;
    }

    public static void TutorialShield()
    {
        if (null == tutorialShield)
        {
            tutorialShield = Instantiate(Resources.Load<GameObject>("Prefabs/TutorialShield"));
            Canvas canvas = tutorialShield.GetComponent<Canvas>();
            if (canvas != null)
            {
                // The shield uses order 110 on "UI", while the panel in Awake uses order 111 on
                // "Dialog".
                canvas.worldCamera = Camera.main;
                canvas.sortingLayerName = "UI";
                canvas.sortingOrder = 110;
            }
        }
    }
    public static void HideShield()
    {
        if (tutorialShield)
            Destroy(tutorialShield.gameObject);
    }

    public static TutorialPanel ButtonTutorial(Button btn, Action callback = null, bool applyShape = true)
    {
        if (btn == null)
            return null;

        TutorialPanel panel = GetTutorPanel();

        // Places the hand and the mask centre at the button's world position.
        panel.SetClickHand(btn.transform.position);

        if (applyShape)
            panel.SetMaskShape(btn.image);

        // The overlay's catcher fires the real button's listeners, then removes the overlay, then
        // runs the caller's callback, in that order.
        panel.SetClickCallBack(btn, ()=> {
            btn.onClick?.Invoke();
            Hide();
            callback?.Invoke();
        });
        // Same object as panel, because GetTutorPanel has just stored it in the static field.
        return tutorialPanel;
    }

    public static TutorialPanel EventTutorial(Vector3 pos, Action callback = null)
    {
        TutorialPanel panel = GetTutorPanel();

        panel.SetClickHand(pos);
        // The overlay is not removed here; the callback or a later Hide must do it.
        panel.SetClickCallBack(callback);
        return tutorialPanel;
    }

    public static void Hide()
    {
        if (tutorialPanel)
            Destroy(tutorialPanel.gameObject);
    }

    #endregion

    public void Mirroring()
    {
        // Flips the hand horizontally by negating its x scale.
        hand.transform.localScale = new Vector3(-1, 1, 1);
    }

    public void SetMaskAlpha(float alpha = 0)
    {
        UnityUtil.SetAlpha(background, alpha);
    }

    public void SetMaskShape(Image image)
    {
        mask.sprite = image.sprite;
        //遮罩先设置为一样大 后续可调
        mask.rectTransform.sizeDelta = image.rectTransform.rect.size;
    }

    public void SetClickHand(Vector3 position)
    {
        hand.transform.position = position;
        mask.transform.position = position;
        isSetClickHand = true;
    }

    protected void Awake()
    {
        Canvas canvas = GetComponent<Canvas>();
        if (canvas != null)
        {
            canvas.worldCamera = Camera.main;
            canvas.sortingLayerName = "Dialog";
            canvas.sortingOrder = 111;
        }
    }

    void Update()
    {
        // When OnClickHide is set, any left click anywhere destroys this overlay, with or without
        // the catcher being hit.
        if (Input.GetMouseButtonDown(0) && OnClickHide)
        {
            Destroy(gameObject);
        }
    }

    #region 私有方法
    void SetClickCallBack(Button btn, Action callBack, bool needDestroy = false)
    {
        if (btn && btn.image)
        {
            // Resizes the click catcher to the target's rect so that taps land on the same area
            // the mask exposes.
            clickBtn.image.rectTransform.sizeDelta = btn.image.rectTransform.rect.size;
        }
        SetClickCallBack(callBack);
    }
    void SetClickCallBack(Action callBack, bool needDestroy = false)
    {
        // Clears earlier listeners so that reconfiguring the panel does not run an old callback as
        // well.
        clickBtn.onClick.RemoveAllListeners();
        clickBtn.onClick.AddListener(() => {
            callBack?.Invoke();
            if (needDestroy)
            {
                Hide();
            }
        });
    }

    #endregion
}
