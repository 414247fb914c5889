/*
 * Holds a static isRunning flag and a small record of chapter, index and level numbers, which are
 * set only through its constructor.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.SceneManagement;

public class CaptureScreenshotSimple : MonoBehaviour
{
    public static bool isRunning;
}

class CaptureScreenshotInfo
{
    public int chapter;
    public int index;
    public int level;

    public CaptureScreenshotInfo(int chapter, int index, int level)
    {
        this.chapter = chapter;
        this.index = index;
        this.level = level;
    }
}
