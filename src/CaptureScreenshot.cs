/*
 * Pressing Space captures two fixed screen rectangles to PNG files in the persistent data path,
 * named after the given name plus "a" and "b". Each capture runs as its own coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.IO;

public class CaptureScreenshot : MonoBehaviour
{
    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Space))
        {
            ScreenShot("test_pic");
        }
    }

    void ScreenShot(string name)
    {
        Top(name);
        Down(name);
    }

    void Top(string name)
    {
        StartCoroutine(OnScreenShot(new Rect(28, 985, 1024, 700), name + "a"));
    }

    void Down(string name)
    {
        StartCoroutine(OnScreenShot(new Rect(28, 275, 1024, 700), name + "b"));
    }

    IEnumerator OnScreenShot(Rect rect, string name)
    {
        Vector2Int screenShotSize = new Vector2Int((int) rect.width, (int) rect.height);
        Texture2D screenshot = new Texture2D(screenShotSize.x, screenShotSize.y, TextureFormat.RGB24, true);
        // ReadPixels reads the rendered screen, so it waits until the frame has finished drawing.
        yield return new WaitForEndOfFrame();

        screenshot.ReadPixels(rect, 0, 0);
        screenshot.Apply();

        byte[] bytes = screenshot.EncodeToPNG();
        // For example, "test_pic" writes "test_pica.png" and "test_picb.png", each 1024x700.
        File.WriteAllBytes(string.Format("{0}/{1}.png", Application.persistentDataPath, name), bytes);
    }
}
