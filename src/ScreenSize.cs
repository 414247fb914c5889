using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The screen measured in a canvas's units.
/// </summary>
public static class ScreenSize
{
    /// <summary>
    /// The screen height in the units of the canvas the scaler scales: with "scale with screen
    /// size" the canvas scale blends the width and height ratios to the reference resolution by
    /// matchWidthOrHeight, as the scaler does; otherwise (or without a scaler) pixels.
    /// </summary>
    public static float GetHeight(CanvasScaler scaler)
    {
        if (scaler == null || scaler.uiScaleMode != CanvasScaler.ScaleMode.ScaleWithScreenSize)
        {
            return Screen.height;
        }
        var reference = scaler.referenceResolution;
        float logWidth = (float)System.Math.Log(Screen.width / reference.x, 2);
        float logHeight = (float)System.Math.Log(Screen.height / reference.y, 2);
        float scale = Mathf.Pow(2, Mathf.Lerp(logWidth, logHeight, scaler.matchWidthOrHeight));
        return Screen.height / scale;
    }
}
