/*
 * Bottom bar for a run: it counts correct answers into wrongTxt, lights wrong-answer images and
 * moves a selection dot between pages.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class FlexibleBottomBar : MonoBehaviour
{
    [SerializeField]
    Text wrongTxt;

    [SerializeField]
    Transform selectDot;
    [SerializeField]
    Transform dotParent;

    int wrongCount;
    int correctCount;

    [SerializeField]
    List<Image> wrongImgs;

    int page;


    public void Init()
    {
        wrongCount = 0;
        correctCount = 0;
        wrongImgs.ForEach(x => x.gameObject.SetActive(false));
        SetCorrectTxt();
    }

    public void Wrong()
    {
        // The pre-increment fills the list from the end: the first wrong answer lights the last
        // image and the second lights the one before it.
        wrongImgs[wrongImgs.Count - (++wrongCount)].gameObject.SetActive(true);
    }

    public void Correct()
    {
        correctCount++;
        SetCorrectTxt();
    }

    public void ChangeNext(int page)
    {
        var dot = this.selectDot;

        dot.SetParent(dotParent.GetChild(page));

        // Zeroing the local position after reparenting puts the dot on the pivot of that page's
        // child.
        dot.localPosition = Vector3.zero;
    }

    void SetCorrectTxt()
    {
        wrongTxt.text = string.Format("x {0}", correctCount);
    }
}
