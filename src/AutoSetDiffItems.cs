/*
 * Fills the sibling PictureArea's diffItems with each child's DiffItem in child order and
 * activates every child. It then removes itself, so it runs once, including in edit mode.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

[ExecuteInEditMode]
public class AutoSetDiffItems : MonoBehaviour
{
    void Start()
    {
        PictureArea pictureArea = this.GetComponent<PictureArea>();
            
        SetupSingle(pictureArea);
    }

    void SetupSingle(PictureArea pictureArea)
    {
        var childCount = pictureArea.transform.childCount;
        pictureArea.diffItems = new DiffItem[childCount];

        for (int i = 0; i < childCount; i++)
        {
            Transform child = pictureArea.transform.GetChild(i);
            child.gameObject.SetActive(true);
            // A child without a DiffItem leaves a null entry at its index.
            pictureArea.diffItems[i] = child.GetComponent<DiffItem>();
        }

        DestroyImmediate(this);
    }
}
