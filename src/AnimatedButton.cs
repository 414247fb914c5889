/*
 * Turns pointer input on a UI object into a button press with a squash-and-release scale animation
 * and a darker tint while it is held. A press needs a left-button down followed by a click on this
 * object. After each press, further input is ignored for half a second of real time. The tint
 * reset on release is delayed so that the pressed look stays visible for at least minInterval
 * seconds after the down event.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class AnimatedButton : UIBehaviour, IPointerClickHandler, IPointerDownHandler, IPointerUpHandler
{
    [System.Serializable]
    public class ButtonClickedEvent : UnityEngine.Events.UnityEvent { }

    [SerializeField]
    public bool interactable = true;

    [SerializeField]
    public bool isClose = false;

    [SerializeField]
    private ButtonClickedEvent m_onClick = new ButtonClickedEvent();

    [SerializeField]
    public bool isSound = true;

    [SerializeField]
    public bool hasAnim = true;

    /// <summary>
    /// Shortest time, in real seconds, that the pressed tint stays on before it is reset.
    /// </summary>
    private const float minInterval = 0.075f;

    /// <summary>
    /// Set by a press and cleared by a timer or by OnEnable; while set, IsActiveAndEnabled rejects
    /// all pointer events.
    /// </summary>
    private bool blockInput = false;

    private float realtimeSinceStartup;

    /// <summary>
    /// Requires a down on this object before a click counts; it is cleared once the click is
    /// handled.
    /// </summary>
    private bool isDown;

    private Sprite commonSprite;
    private Sprite clickSprite;
    public Image btnImg { get; private set; }

    public ButtonClickedEvent onClick => m_onClick;

    protected override void Start()
    {
        base.Start();
        InitClickSprite();
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        // If the object was disabled before the unblock timer ran, or no timer was scheduled, this
        // keeps the button from staying locked.
        blockInput = false;
    }

    void InitClickSprite()
    {
        btnImg = GetComponent<Image>();
        if (btnImg)
        {
            commonSprite = btnImg.sprite;
        }
    }

    public virtual void OnPointerClick(PointerEventData eventData)
    {
        if (!IsActiveAndEnabled(eventData) || !isDown)
        {
            return;
        }

        // Clearing the flag before Press means a second click without a new down is ignored.
        isDown = false;
        blockInput = true;
        Press();
        if (IsActive())
        {
            // Scheduled only while active, since handlers run by Press may have disabled the
            // object.
            Timer.ScheduleRealtime(0.5f, () => blockInput = false, this);
        }
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        // Set before the filter so a down is remembered even when hasAnim turns off the visual
        // response.
        isDown = true;
        if (!IsActiveAndEnabled(eventData) || !hasAnim)
        {
            return;
        }
        ChangeBtnSprite(1);
        ChangeBtnColor(1);
        // Completing any running tween first makes the new scale start from a settled state, so
        // fast repeated presses do not stack.
        transform.DOKill(true);
        transform.DOScale(new Vector3(0.9f, 0.85f, 1), 0.1f).SetEase(Ease.OutCubic);
        // Start time read by OnPointerUpResetSprite, recorded only on the animated path that also
        // resets it.
        realtimeSinceStartup = Time.realtimeSinceStartup;
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        if (!IsActiveAndEnabled(eventData) || !hasAnim)
        {
            return;
        }
        OnPointerUpResetSprite();
        transform.DOKill(true);
        transform.DOScale(Vector3.one, 1 / 6f).SetEase(Ease.OutBack, 5f).OnComplete(() => { });
    }

    void OnPointerUpResetSprite()
    {
        // For example, a down at 1.000 s and an up at 1.030 s give 0.030 s, so the reset waits
        // another 0.045 s, which totals 0.075 s.
        float interval = Time.realtimeSinceStartup - realtimeSinceStartup;
        if (interval < minInterval)
        {
            Timer.ScheduleRealtime(minInterval - interval, () => {
                ChangeBtnColor(0);
                ChangeBtnSprite(0);
            }, this);
            return;
        }
        ChangeBtnColor(0);
        ChangeBtnSprite(0);
    }

    bool IsActiveAndEnabled(PointerEventData eventData)
    {
        return eventData.button == PointerEventData.InputButton.Left && interactable && !blockInput;
    }

    void Press()
    {
        if (!IsActive())
        {
            return;
        }

        onClick.Invoke();
    }

    void ChangeBtnSprite(int clickId)
    {
        // Swaps the sprite only when both an Image and a pressed sprite exist; the tint is handled
        // separately.
        if (btnImg && clickSprite)
        {
            btnImg.sprite = clickId == 1 ? clickSprite : commonSprite;
        }
    }

    void ChangeBtnColor(int clickId)
    {
        if (btnImg)
        {
            btnImg.color = clickId == 1 ? new Color(0.78f, 0.78f, 0.78f) : Color.white;
        }
    }
}
