/*
 * Decides once whether the screen is tablet-shaped and sets CanvasScaler matching to suit. It
 * searches the object, then its parents, then the scene roots.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class ScreenHelper
{
    private static bool? isPad;

    public static bool IsPad()
    {
        if (!isPad.HasValue)
        {
            var aspect = Screen.width * 1f / Screen.height;
            // Width over height: 1080x1920 gives 0.5625 and is not a pad, while 1536x2048 gives
            // 0.75 and is. The result is cached, so later size changes are ignored.
            isPad = aspect > 0.6f;
        }
        return isPad.Value;
    }

    /// <summary>
    /// 时刻显示全部内容的自适应模式
    /// </summary>
    public static void HighlyAdapted<T>(T obj) where T : MonoBehaviour
    {
        var canvasScaler = obj.GetComponent<CanvasScaler>();
        if (canvasScaler)
        {
            // 1 matches height on pads, and 0 matches width otherwise.
            canvasScaler.matchWidthOrHeight = IsPad() ? 1 : 0;
            return;
        }

        canvasScaler = obj.GetComponentInParent<CanvasScaler>();
        if (canvasScaler)
        {
            canvasScaler.matchWidthOrHeight = IsPad() ? 1 : 0;
            return;
        }

        var gameObjArr = SceneManager.GetActiveScene().GetRootGameObjects();
        if (gameObjArr == null || gameObjArr.Length == 0)
        {
            return;
        }

        // Reached only when neither the object nor its parents have a scaler, and every root
        // scaler found here is set.
        foreach (var gameObject in gameObjArr)
        {
            canvasScaler = gameObject.GetComponent<CanvasScaler>();
            if (canvasScaler)
            {
                canvasScaler.matchWidthOrHeight = IsPad() ? 1 : 0;
            }
        }
    }
}
