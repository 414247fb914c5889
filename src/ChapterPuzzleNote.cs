/*
 * Runs a drag puzzle in which each draggable key must be dropped onto the block at the same index.
 * ReadyPlay hides all blocks, shows the keys and gives each key CheckFinish as its drop callback.
 * The selected and answer views both swap to the second note and differ only in showing the tips
 * or the text.
 */
using System.Collections.Generic;
using UnityEngine;

public class ChapterPuzzleNote : ChapterPuzzleContent
{
    [SerializeField]
    private GameObject note1;

    [SerializeField]
    private GameObject note2;

    [SerializeField]
    private GameObject text;

    [SerializeField]
    private GameObject tips;

    /// <summary>
    /// Paired by index with keys, so it needs at least as many entries as keys.
    /// </summary>
    [SerializeField]
    private List<RectTransform> blocks;

    [SerializeField]
    private List<DragChipCell> keys;

    protected override void ReadyPlay()
    {
        base.ReadyPlay();
        note1.SetActive(true);
        note2.SetActive(false);
        blocks.ForEach(delegate (RectTransform x)
        {
            x.gameObject.SetActive(false);
        });
        keys.ForEach(delegate (DragChipCell x)
        {
            x.gameObject.SetActive(true);
            x.Init(CheckFinish);
        });
    }

    protected override void ShowSelected()
    {
        base.ShowSelected();
        note1.SetActive(false);
        note2.SetActive(true);
        text.SetActive(false);
        tips.SetActive(true);
    }

    protected override void ShowAnswer()
    {
        base.ShowAnswer();
        note1.SetActive(false);
        note2.SetActive(true);
        text.SetActive(true);
        tips.SetActive(false);
    }

    /// <summary>
    /// Re-evaluates every key on each drop. A key that passes CheckDistance against its own block
    /// with a 30-unit threshold is hidden and its block shown; a key that fails is shown again and
    /// its block hidden. The callback fires once every key is hidden.
    /// </summary>
    private void CheckFinish()
    {
        for (int i = 0; i < keys.Count; i++)
        {
            DragChipCell dragChipCell = keys[i];
            RectTransform rectTransform = blocks[i];
            if (dragChipCell.CheckDistance(rectTransform, 30f))
            {
                dragChipCell.gameObject.SetActive(false);
                rectTransform.gameObject.SetActive(true);
            }
            else
            {
                dragChipCell.gameObject.SetActive(true);
                rectTransform.gameObject.SetActive(false);
            }
        }
        if (keys.TrueForAll((DragChipCell key) => !key.gameObject.activeSelf))
        {
            finish?.Invoke();
        }
    }
}
