using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Replaces a Button's built-in sprite swap with a manual switch between its normal and pressed
/// sprites, driven from outside through ChangeBtnBg.
/// </summary>
public class DialogLinkButton : MonoBehaviour
{
    private Image btnBg;
    private Button button;
    private Sprite normalSprite;
    private Sprite pressedSprite;
    
    private bool isAvailable;

    private void Awake()
    {
        btnBg = GetComponent<Image>();
        button = GetComponent<Button>();
        if (btnBg && button)
        {
            normalSprite = btnBg.sprite;
            if (button.transition == Selectable.Transition.SpriteSwap)
            {
                pressedSprite = button.spriteState.pressedSprite;
            }
            // Manual swapping is enabled only when both an Image and a Button exist, the button
            // uses SpriteSwap and both sprites are set. In that case the built-in transition is
            // turned off so it can't fight the manual one. Otherwise ChangeBtnBg does nothing.
            if (normalSprite && pressedSprite)
            {
                button.transition = Selectable.Transition.None;
                isAvailable = true;
            }
        }
    }

    public void ChangeBtnBg(bool isTrigger)
    {
        if (isAvailable)
        {
            btnBg.sprite = isTrigger ? pressedSprite : normalSprite;
        }
    }
}
