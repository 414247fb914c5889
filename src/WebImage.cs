using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows a picture from a URL as the sprite of the Image of its object. Shares WebRawImage's
/// memory cache of downloaded textures.
/// </summary>
public class WebImage : MonoBehaviour
{
    private string url;

    public void SetWebSprite(string url)
    {
        this.url = url;
        Image image = GetComponent<Image>();
        StartCoroutine(WebRawImage.LoadTexture(url, texture =>
        {
            if (this.url == url)
            {
                image.sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
            }
        }));
    }
}
