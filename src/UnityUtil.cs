using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Colour and sprite helpers for UI graphics.
/// </summary>
public static class UnityUtil
{
    public static void SetAlpha(this Graphic graphic, float alpha)
    {
        var color = graphic.color;
        color.a = alpha;
        graphic.color = color;
    }

    /// <summary>A colour written "#RRGGBB" or "#RRGGBBAA".</summary>
    public static void SetColor(Graphic graphic, string hex)
    {
        graphic.color = FormatColor(hex);
    }

    public static void SetColor(Graphic graphic, Color color, float alpha)
    {
        color.a = alpha;
        graphic.color = color;
    }

    /// <summary>"RRGGBB" or "RRGGBBAA", with or without a leading '#'.</summary>
    public static Color FormatColor(string hex)
    {
        ColorUtility.TryParseHtmlString(hex.StartsWith("#") ? hex : "#" + hex, out var color);
        return color;
    }

    /// <summary>The texture at a Resources path as a sprite of the whole texture, pivot in the centre.</summary>
    public static Sprite LoadTexture2DToSprite(string path)
    {
        var texture = Resources.Load<Texture2D>(path);
        return Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
    }
}
