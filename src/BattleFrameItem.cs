/*
 * One segment of a progress track, whose width is split evenly into as many slots as Init was
 * given.
 */
using UnityEngine;

public class BattleFrameItem : MonoBehaviour
{
    [SerializeField] private RectTransform selfRect;
    [SerializeField] private GameObject mark;

    private int total;
    private bool isInit;

    private float ItemWidth
    {
        get
        {
            if (isInit == false)
            {
                return 0;
            }

            // Example: a width of 300 with a total of 5 gives 60 per slot. Init with a total of 0
            // or below keeps isInit false, so this division never runs with a zero total.
            return selfRect.sizeDelta.x / total;
        }
    }

    public void Init(int total, bool showMark = true)
    {
        isInit = total > 0;
        this.total = total;
        mark.SetActive(showMark);
    }

    public float GetWidthByCount(int count)
    {
        if (isInit == false)
        {
            return 0;
        }

        return count * ItemWidth;
    }

    public float GetWidthTotal()
    {
        return selfRect.sizeDelta.x;
    }
}
