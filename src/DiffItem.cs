/*
 * Switches an item to its alternate look: with anotherSprite set, true swaps in that sprite and
 * shows the object and false changes nothing; without one, true hides it and false shows it.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 不同点item
/// </summary>
[ExecuteInEditMode]
public class DiffItem:MonoBehaviour
{
    public Image image;
    public Sprite anotherSprite;

    protected void Awake()
    {
        if (image == null)
        {
            image = GetComponent<Image>();
        }
    }

    public void SetIsAnother(bool isAnother)
    {
        if (anotherSprite != null)
        {
            if (isAnother)
            {
                image.sprite = anotherSprite;
                gameObject.SetActive(true);
            }
        }
        else
        {
            gameObject.SetActive(!isAnother);
        }
    }
}
