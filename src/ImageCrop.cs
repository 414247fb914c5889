/*
 * Captures the texture shown by a RawImage on this object, crops and resamples it to a target
 * size, writes it as a PNG file and reports the path through a callback. Crop starts a coroutine
 * that waits one frame and copies the texture through a RenderTexture into a readable Texture2D.
 * It then centre-crops and bilinearly resamples that copy with ResampleAndCrop, encodes it and
 * writes the bytes. rawImage is looked up in Start, so Crop has to run after Start.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.IO;
using System.Security.Cryptography;
using UnityEngine.UI;

public class ImageCrop : MonoBehaviour
{
    /// <summary>
    /// Default output size, used until the four-argument Crop overload replaces it.
    /// </summary>
    public const int W = 1024;
    public const int H = 700;
    
    RawImage rawImage;

    void Start()
    {
        rawImage = GetComponent<RawImage>();
    }

    public void Crop(string savePath, System.Action<string> onCropComplete)
    {
        StartCoroutine(CropAndSave(savePath, onCropComplete));
    }

    /// <summary>
    /// These values persist between calls: after a Crop with an explicit size, later two-argument
    /// calls reuse that size rather than W by H.
    /// </summary>
    private int width = W;
    private int height = H;
    
    public void Crop(string savePath, int width, int height, System.Action<string> onCropComplete)
    {
        this.width = width;
        this.height = height;
        StartCoroutine(CropAndSave(savePath, onCropComplete));
    }

    IEnumerator CropAndSave(string savePath, System.Action<string> onCropComplete)
    {
        Debug.Log("CropAndSave staring...");
        for (int i = 0; i < 1; i++)
        {
            Debug.Log("CropAndSave yield return null ------- ");
            // Waits one frame before the texture is read.
            yield return null;
            Texture2D readableTexture = MakeTextureReadable(rawImage.texture as Texture2D);
            Texture2D cropped = ResampleAndCrop(readableTexture, width, height);

            byte[] bytes = cropped.EncodeToPNG();
            Destroy(readableTexture);
            Destroy(cropped);

            File.WriteAllBytes(savePath, bytes);
            Debug.Log("CropAndSave Complete!");
            // The callback receives the same savePath that was written, and is skipped when null.
            onCropComplete?.Invoke(savePath);
        }
    }

    /// <summary>
    /// Returns a new targetWidth by targetHeight texture cut from the middle of source. The side
    /// that is too long for the target aspect ratio is trimmed equally at both ends, and the rest
    /// is scaled to fit. The caller owns the result.
    /// </summary>
    public static Texture2D ResampleAndCrop(Texture2D source, int targetWidth, int targetHeight)
    {
        int sourceWidth = source.width;
        int sourceHeight = source.height;
        float sourceAspect = (float) sourceWidth / sourceHeight;
        float targetAspect = (float) targetWidth / targetHeight;
        int xOffset = 0;
        int yOffset = 0;
        float factor = 1;
        // Example: a 2048x1024 source cropped to 1024x700 gives aspects 2.0 and about 1.463, so
        // the source is wider. Then factor = 700/1024 ≈ 0.684 and xOffset = (2048 - 1024 * 1.463)
        // / 2 ≈ 275, which keeps source columns 275 to about 1772.
        if (sourceAspect > targetAspect)
        {
            factor = (float) targetHeight / sourceHeight;
            xOffset = (int) ((sourceWidth - sourceHeight * targetAspect) * 0.5f);
        }
        else
        {
            factor = (float) targetWidth / sourceWidth;
            yOffset = (int) ((sourceHeight - sourceWidth / targetAspect) * 0.5f);
        }

        Color32[] sourcePixels = source.GetPixels32();
        Color32[] targetPixels = new Color32[targetWidth * targetHeight];
        for (int y = 0; y < targetHeight; y++)
        {
            for (int x = 0; x < targetWidth; x++)
            {
                // Maps the target pixel back into source space and clamps it, so the Ceil lookups
                // below stay inside the array.
                var p = new Vector2(Mathf.Clamp(xOffset + x / factor, 0, sourceWidth - 1),
                    Mathf.Clamp(yOffset + y / factor, 0, sourceHeight - 1));
                var c11 = sourcePixels[Mathf.FloorToInt(p.x) + sourceWidth * (Mathf.FloorToInt(p.y))];
                var c12 = sourcePixels[Mathf.FloorToInt(p.x) + sourceWidth * (Mathf.CeilToInt(p.y))];
                var c21 = sourcePixels[Mathf.CeilToInt(p.x) + sourceWidth * (Mathf.FloorToInt(p.y))];
                var c22 = sourcePixels[Mathf.CeilToInt(p.x) + sourceWidth * (Mathf.CeilToInt(p.y))];
                // The fractional parts of the source coordinate weight the four neighbours,
                // blending along y first and then along x.
                var f = new Vector2(Mathf.Repeat(p.x, 1), Mathf.Repeat(p.y, 1));
                targetPixels[x + y * targetWidth] = Color.Lerp(Color.Lerp(c11, c12, f.y), Color.Lerp(c21, c22, f.y), f.x);
            }
        }


        Texture2D tex = new Texture2D(targetWidth, targetHeight);
        tex.SetPixels32(targetPixels);
        // Apply(true) uploads the pixels and rebuilds mipmaps.
        tex.Apply(true);
        return tex;
    }

    /// <summary>
    /// Copies a texture, including one not marked readable, into a new CPU-readable Texture2D by
    /// rendering it into a temporary RenderTexture and reading the pixels back. The caller is
    /// responsible for destroying the result, as CropAndSave does.
    /// </summary>
    public static Texture2D MakeTextureReadable(Texture2D texture)
    {
        RenderTexture tmp = RenderTexture.GetTemporary(
            texture.width,
            texture.height,
            0,
            RenderTextureFormat.Default,
            RenderTextureReadWrite.Linear);

        // Blit the pixels on texture to the RenderTexture
        Graphics.Blit(texture, tmp);
        // Backup the currently set RenderTexture
        RenderTexture currentRT = RenderTexture.active;
        // Set the current RenderTexture to the temporary one we created
        RenderTexture.active = tmp;

        // Create a new readable Texture2D to copy the pixels to it
        Texture2D myTexture2D = new Texture2D(texture.width, texture.height);

        // Copy the pixels from the RenderTexture to the new Texture
        myTexture2D.ReadPixels(new Rect(0, 0, tmp.width, tmp.height), 0, 0);
        myTexture2D.Apply();

        // Reset the active RenderTexture
        RenderTexture.active = currentRT;
        // Release the temporary RenderTexture
        RenderTexture.ReleaseTemporary(tmp);

        return myTexture2D;
    }
}
