/*
 * Loads a picture stored as raw bytes under Resources into this object's RawImage, picking the
 * file from the object name, then removes itself.
 */
using System.Collections.Generic;
using UnityEngine;

using UnityEngine.UI;



[ExecuteInEditMode]
public class GetBytesPicture : MonoBehaviour
{
    private RawImage rawImage;

    private void Start()
    {
        GetPicture();
    }

    public void GetPicture()
    {
        rawImage = this.gameObject.GetComponent<RawImage>();

        // Drops the first six characters of the name and parses the rest. For example, "Level_7"
        // gives path "Pictures/Pic_007". A non-numeric remainder throws.
        int level = int.Parse(this.name.Remove(0, 6));
        string path = $"Pictures/Pic_{level:000}";

        rawImage.texture = LoadTexture2D(path, false);

        DestroyImmediate(this);
    }

    private Texture2D LoadTexture2D(string path, bool hasAlpha = true)
    {
        var textAsset = Resources.Load<TextAsset>(path);

        if (textAsset == null)
        {
            return null;
        }
        
        // LoadImage replaces the 2x2 size with the decoded image size.
        var texture = new Texture2D(2, 2, hasAlpha ? TextureFormat.RGBA32 : TextureFormat.RGB24, false);
        texture.LoadImage(textAsset.bytes);

        return texture;
    }
}
