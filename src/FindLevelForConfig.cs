/*
 * Context menu action that logs the level id LevelManager finds for the chosen chapter and order.
 */
using UnityEngine;

public class FindLevelForConfig : MonoBehaviour
{
    public int chapter;
    public int order;

    [ContextMenu("Find %e")]
    public void Find()
    {
        ChapterInfo chapterInfo = LevelManager.Instance.GetChapter(chapter);
        LevelInfo levelInfo = LevelManager.Instance.GetLevelInfo(chapterInfo, order);
        Debug.Log($"levelId -> {levelInfo.Id}");
    }
}
