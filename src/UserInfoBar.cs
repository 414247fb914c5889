/*
 * Profile tab bar that switches between the user's posts list and their played-history list, and
 * retries loading for the current tab. Clicks go through StateIconReset, which ignores the tab
 * already selected and clears the loading, retry and empty indicators. PostSelected or
 * HistorySelected then shows one list, asks it to load and swaps the two buttons' look.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class UserInfoBar : MonoBehaviour
{   
    [SerializeField] private GameObject loading;
    [SerializeField] private GameObject nullHint;
    [SerializeField] private Button myLevelBtn;
    [SerializeField] private Button playedBtn;
    [SerializeField] private Button retry;

    [SerializeField] private BasePhotoList postsList;
    [SerializeField] private BasePhotoList playedList;

    /// <summary>
    /// The currently selected tab; clicks and retries use it.
    /// </summary>
    private ListType listType;

    void Start()
    {
        myLevelBtn.onClick.AddListener(OnPostClick);
        playedBtn.onClick.AddListener(OnHistoryClick);
        retry.onClick.AddListener(OnRetryClick);
    }

    private void OnPostClick()
    {
        if (StateIconReset(ListType.Post))
            PostSelected();
    }
    
    private void OnHistoryClick()
    {
        if (StateIconReset(ListType.PlayedHistory))
            HistorySelected();
    }
    
    private void PostSelected()
    {
        postsList.gameObject.SetActive(true);
        playedList.gameObject.SetActive(false);
        postsList.CheckLoad();
        ChangeBtnSprite();
    }
    
    private void HistorySelected()
    {
        postsList.gameObject.SetActive(false);
        playedList.gameObject.SetActive(true);
        playedList.CheckLoad();
        ChangeBtnSprite();
    }

    private void OnRetryClick()
    {
        // Retry refreshes only the list of the current tab.
        switch (listType)
        {
            case ListType.Post:
                postsList.RefreshData();
                break;
            case ListType.PlayedHistory:
                playedList.RefreshData();
                break;
        }
    }
    
    private bool StateIconReset(ListType type)
    {
        // Clicking the tab that is already selected returns false, so nothing reloads and the
        // button look isn't swapped again.
        if (listType == type)
            return false;
        listType = type;
        loading.gameObject.SetActive(false);
        retry.gameObject.SetActive(false);
        nullHint.gameObject.SetActive(false);
        return true;
    }

    /// <summary>
    /// The two buttons trade sprites and sizes on every call, which is a toggle. So the look
    /// follows the selected tab only while selections alternate between the tabs.
    /// </summary>
    private void ChangeBtnSprite()
    {
        Sprite temp = myLevelBtn.image.sprite;
        myLevelBtn.image.sprite = playedBtn.image.sprite;
        playedBtn.image.sprite = temp;
        // Each button is shifted by half the height difference. For example, with heights 100 and
        // 80 the difference is 20: the first button becomes 80 tall and moves down 10, and the
        // second becomes 100 tall and moves up 10. With vertically centred pivots this keeps both
        // bottom edges where they were.
        float sizeDelta = myLevelBtn.image.rectTransform.sizeDelta.y - playedBtn.image.rectTransform.sizeDelta.y;
        Vector2 tempSize = myLevelBtn.image.rectTransform.sizeDelta;
        myLevelBtn.image.rectTransform.sizeDelta = playedBtn.image.rectTransform.sizeDelta;
        playedBtn.image.rectTransform.sizeDelta = tempSize;
        
        myLevelBtn.image.rectTransform.anchoredPosition -= Vector2.up * sizeDelta * .5f;
        playedBtn.image.rectTransform.anchoredPosition += Vector2.up * sizeDelta * .5f;
    }

    /// <summary>
    /// Does not go through StateIconReset, but sets listType, so a later click on the same tab is
    /// no change and retry reloads that tab's list.
    /// </summary>
    public void InitPage(ListType type)
    {
        listType = type;
        switch (type)
        {
            case ListType.Post:
                PostSelected();
                break;
            case ListType.PlayedHistory:
                HistorySelected();
                break;
        }
    }
}
