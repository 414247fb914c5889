using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Small helpers: CanvasGroup fades, button images, lazy creation, random picks and ranges.
/// </summary>
public static class CustomUtil
{
    /// <summary>Sets the alpha of the object's CanvasGroup, which the object must carry.</summary>
    public static void SetGroupAlpha(this GameObject go, float alpha)
    {
        go.GetComponent<CanvasGroup>().alpha = alpha;
    }

    /// <summary>Fades the object's CanvasGroup to alpha over duration seconds.</summary>
    public static Tweener DoGroupFade(this GameObject go, float alpha, float duration)
    {
        return go.GetComponent<CanvasGroup>().DOFade(alpha, duration);
    }

    public static void SetButtonImg(AnimatedButton button, Sprite sprite)
    {
        button.GetComponent<Image>().sprite = sprite;
    }

    /// <summary>The object, or a new one when it is null.</summary>
    public static T Check<T>(T obj) where T : class, new()
    {
        return obj ?? new T();
    }

    public static T RandomValue<T>(List<T> list)
    {
        return list[Random.Range(0, list.Count)];
    }

    /// <summary>True when min &lt;= value &lt; max, e.g. an index against a length.</summary>
    public static bool InBetween(this int value, int min, int max)
    {
        return value >= min && value < max;
    }
}
