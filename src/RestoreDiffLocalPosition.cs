/*
 * Editor helpers for difference-picture prefabs. One fills empty diffItems slots from the prefab's
 * children, and the other rescales the children's anchored positions.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.SceneManagement;


public class RestoreDiffLocalPosition : MonoBehaviour
{

    float xRatio = 0.94814813f;
    float yRatio = 0.9722222f;

    [ContextMenu("Restore")]
    public void Test()
    {
        // Loads every prefab under the Resources folder "0Find" and fills each one's empty slots.
        GameObject[] objs = Resources.LoadAll<GameObject>("0Find");

        for (int i = 0; i < objs.Length; i++)
        {
            SetDiffs(objs[i]);
        }
    }

    public void SetDiffs(GameObject obj)
    {
        PictureArea  pictureArea = obj.GetComponent<PictureArea>();
        for (int i = 0; i < pictureArea.diffItems.Length; i++)
        {
            if (pictureArea.diffItems[i] == null)
            {
                // Takes the child at the same index, so the prefab needs at least as many children
                // as slots.
                DiffItem diffItem = obj.transform.GetChild(i).GetComponent<DiffItem>();
                pictureArea.diffItems[i] = diffItem;
            }
        }
    }

    public void RestoreLocalPosition(GameObject obj)
    {
        for (int i = 0; i < obj.transform.childCount; i++)
        {
            RectTransform rt =  obj.transform.GetChild(i).GetComponent<RectTransform>();
            Vector2 pos = rt.anchoredPosition;
            // For example, (100, 200) becomes about (94.81, 194.44).
            rt.anchoredPosition = new Vector2(pos.x * xRatio, pos.y * yRatio);
        }        
    }
}
