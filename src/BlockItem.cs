using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The block BlockMode throws onto the picture. Tapped while in flight it calls the click action
/// (the performer ends, the block with it); once it has landed and cracked it stays over the
/// picture until a tap clears it.
/// </summary>
public class BlockItem : MonoBehaviour, IPointerClickHandler
{
    private Action onClick;

    private int blockIdx;

    private bool isCrushed;

    public void Init(Sprite sprite, Action onClick, int blockIdx)
    {
        this.onClick = onClick;
        this.blockIdx = blockIdx;
        isCrushed = false;
        SetSprite(sprite);
    }

    /// <summary>
    /// Shows the cracked sprite at landing.
    /// </summary>
    public void Crush(Sprite sprite)
    {
        isCrushed = true;
        SetSprite(sprite);
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (isCrushed)
        {
            Destroy(gameObject);
            return;
        }
        onClick?.Invoke();
    }

    private void SetSprite(Sprite sprite)
    {
        GetComponent<Image>().sprite = sprite;
    }
}
