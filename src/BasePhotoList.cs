/*
 * Shows a scrolling grid of photo feed entries and keeps live cells only for the rows in view.
 * Each loaded model has one container, but only containers in the current cell range hold a
 * PhotoFeedCell. Cells that scroll out go to a reuse pool and are handed to containers that scroll
 * in. Start either restores saved list state from OnlineGameManager or requests a page. Each
 * successful page is appended and FillList runs, then CalculateVisibleRowRange and
 * AdjustCurrentCells sync the cells; scrolling repeats that pair, and PreloadNextPage fetches the
 * next page near the end.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public abstract class BasePhotoList : MonoBehaviour
{
	[SerializeField]
	private GameObject nullHint;
	public Transform scrollContent;
	public PhotoFeedCellContainer containerPrefab;
	public PhotoFeedCell cellPrefab;
	public ScrollRect scrollRect;
	public GridLayoutGroup gridLayoutGroup;
	public Image loading;
	public Button retryBtn;
	/// <summary>
	/// One container per model index; the shown code adds containers but never removes them, so
	/// after a refresh the existing containers stay and are reused.
	/// </summary>
	private List<PhotoFeedCellContainer> cellContainers;
	/// <summary>
	/// Detached cells waiting for reuse; GetCellElement takes them from the end.
	/// </summary>
	private List<PhotoFeedCell> cellReusePool;
	/// <summary>
	/// minCellIndex and maxCellIndex form the half-open range of indices whose containers currently
	/// hold a cell; AdjustCurrentCells compares each new range against it.
	/// </summary>
	private int minCellIndex;
	private int maxCellIndex;
	private int minRowIndex;
	private int maxRowIndex;
	private RequestState requestState;
	/// <summary>
	/// Scroll events are ignored until FillList has run, and again after OnRefreshClick until the
	/// next fill.
	/// </summary>
	private bool isFilled;
	private int listType;
	public List<PhotoFeedModel> feedModels;
	/// <summary>
	/// Index of the last tapped model; on the first fill the content is scrolled by this many row
	/// heights.
	/// </summary>
	public int enterIndex;
	public int loadedPage;
	public int totalPages;
	protected ListType listModelType;

	/// <summary>
	/// Lets only the first FillList after Start apply the enterIndex scroll position.
	/// </summary>
	private bool isStart = false;

	protected abstract int GetListType();

	/// <summary>
	/// Subclasses set listModelType before calling this, because DataInit reads it to look up saved
	/// state.
	/// </summary>
	protected virtual void Start()
	{
		isStart = true;
		loading.gameObject.SetActive(false);
		cellContainers = new List<PhotoFeedCellContainer>();
		cellReusePool = new List<PhotoFeedCell>();
		listType = GetListType();
		scrollRect.onValueChanged.AddListener(OnValueChanged);
		DataInit();
	}

	private void DataInit()
	{
		var data = Singleton<OnlineGameManager>.Instance.GetListData(listModelType);
		if(data != null)
		{
			feedModels = data.feedModels;
			enterIndex = data.enterIndex;
			// A restored list goes on paging from the page it had loaded.
			loadedPage = data.loadedPage;
			totalPages = data.totalPages;
			// Saved state is reused only when it has models and enterIndex points inside them;
			// otherwise paging restarts from the first page.
			if(feedModels != null && feedModels.Count > 0 && enterIndex < feedModels.Count)
			{
				FillList();
			}
			else
			{
				loadedPage = 0;
				LoadData();
			}
		}
		else
		{
			LoadData();
		}
	}

    public virtual void RefreshData()
    {
        LoadData();
    }

    /// <summary>
    /// Requesting counts as stalled here and is reset to Done, so that LoadData, which skips while
    /// Requesting, can issue a fresh request. Done with no models shows the empty hint, and Fail
    /// shows retry.
    /// </summary>
    public virtual void CheckLoad()
	{
		if (!gameObject.activeSelf)
		{
			return;
		}
		switch (requestState)
		{
		case RequestState.Requesting:
			requestState = RequestState.Done;
			LoadData();
			return;
		case RequestState.Done:
			if (feedModels.Count == 0)
			{
				nullHint.gameObject.SetActive(true);
			}
			return;
		case RequestState.Fail:
			retryBtn.gameObject.SetActive(true);
			return;
		default:
			return;
		}
	}

	protected void LoadData()
	{
		LoadData(false);
	}

	/// <summary>
	/// A call while a request is outstanding does nothing, so scroll-triggered preloads cannot
	/// stack requests.
	/// </summary>
	protected void LoadData(bool isForceRequest)
	{
		if (requestState != RequestState.Requesting)
		{
			requestState = RequestState.Requesting;
			loading.gameObject.SetActive(true);
			retryBtn.gameObject.SetActive(false);
			RequestData(isForceRequest);
		}
	}

	protected virtual void RequestData(bool isForceRequest)
	{
		ApiLevelFeed apiLevelFeed = new ApiLevelFeed(base.gameObject);
		apiLevelFeed.OnError = OnFeedsError;
		apiLevelFeed.OnSuccess = OnFeedsSuccess;
		// Cached data goes through the same handler, so it is appended like a fresh page.
		apiLevelFeed.OnCacheRestore = OnFeedsSuccess;
		// Keeps loadedPage below totalPages unless no page count is known yet. With loadedPage 5
		// and totalPages 5 it becomes 4 and page 5 is requested again; with both at 0, page 1 is
		// requested.
		loadedPage = ((loadedPage < totalPages || totalPages == 0) ? loadedPage : (totalPages - 1));
		apiLevelFeed.Request(listType, loadedPage + 1, isForceRequest);
	}

	protected virtual void OnFeedsSuccess(string data)
	{
		requestState = RequestState.Done;
		loading.gameObject.SetActive(false);
		PhotoFeedModelList photoFeedModelList = ApiLevelFeed.ParseResponse(data);
		// The first page replaces the list and later pages are appended, so the list grows while
		// FillList adds containers to match.
		if (feedModels == null || feedModels.Count == 0)
		{
			feedModels = photoFeedModelList.PhotoFeedModels;
		}
		else
		{
			feedModels.AddRange(photoFeedModelList.PhotoFeedModels);
		}
		loadedPage++;
		totalPages = photoFeedModelList.PagesCount;
		FillList();
	}

	protected virtual void OnFeedsError(string error)
	{
		requestState = RequestState.Fail;
		loading.gameObject.SetActive(false);
		retryBtn.gameObject.SetActive(true);
	}

	/// <summary>
	/// Adds containers until there is one per model; with 25 models and 20 containers, 5 are
	/// created. The scroll and cell update is deferred by a 0.01 s timer tied to this component.
	/// </summary>
	protected virtual void FillList()
	{
		isFilled = true;
		scrollContent.gameObject.SetActive(true);
		int count = feedModels.Count;
		if (count == 0)
		{
			nullHint.gameObject.SetActive(true);
		}
		int count2 = cellContainers.Count;
		for (int i = 0; i < count - count2; i++)
		{
			PhotoFeedCellContainer item = Object.Instantiate(containerPrefab, scrollContent);
			item.transform.SetParent(scrollContent);
			cellContainers.Add(item);
		}
		Timer.Schedule(0.01f, () =>
		{
			if (isStart)
			{
				isStart = false;
				// Converts enterIndex into a vertical offset; with cell height 300, spacing 20 and
				// enterIndex 2, the content moves to y 640.
				scrollRect.content.anchoredPosition = Vector2.up * (gridLayoutGroup.cellSize.y + gridLayoutGroup.spacing.y) * enterIndex;
			}
			CalculateVisibleRowRange();
			AdjustCurrentCells();
		}, this);
	}

	/// <summary>
	/// Empties the models and recycles the visible cells before the forced reload, so the next
	/// success starts a fresh list from page 1 while the existing containers are kept.
	/// </summary>
	public void OnRefreshClick()
	{
		scrollContent.gameObject.SetActive(false);
		feedModels.Clear();
		isFilled = false;
		loadedPage = 0;
		totalPages = 0;
		for (int i = minCellIndex; i < maxCellIndex; i++)
		{
			RecycleCell(i);
		}
		minCellIndex = 0;
		maxCellIndex = 0;
		scrollRect.content.DOAnchorPos(Vector2.zero, 0.5f, false);
		LoadData(true);
		PlatformUtils.ReportEvent("online", "home", "refresh");
    }

    protected virtual void OnDestroy()
    {
        scrollRect.onValueChanged.RemoveAllListeners();
    }

	/// <summary>
	/// The first callback stores this list through SetListData, which DataInit later reads back
	/// with GetListData to restore models, page and position; the second shows the search failure
	/// dialog.
	/// </summary>
	private void OnCellClicked(PhotoFeedModel feedModel)
	{
		enterIndex = feedModels.IndexOf(feedModel);
		Singleton<OnlineGameManager>.Instance.SetOnlineType(OnlineType.CommonLevle);
		SceneNavigator.GotoPhotoBattle(feedModels, feedModel, this, delegate
		{
			Singleton<OnlineGameManager>.Instance.SetListData(listModelType, this);
		}, delegate
		{
			SearchFailureDialog.ShowDialog();
		});
	}

	private void OnOnlineBattleClicked(PhotoFeedModel feedModel)
	{
		enterIndex = feedModels.IndexOf(feedModel);
		Singleton<OnlineGameManager>.Instance.LevelResClear();
		Singleton<OnlineGameManager>.Instance.SetOnlineType(OnlineType.CommonLevle);
		// Passes the model count capped at 3; with 2 models this is 2.
		SceneNavigator.GotoOnlineBattle(feedModels, feedModel, Mathf.Min(3, feedModels.Count), this, delegate
		{
			Singleton<OnlineGameManager>.Instance.SetListData(listModelType, this);
		}, delegate
		{
			SearchFailureDialog.ShowDialog();
		});
	}

	public void OnValueChanged(Vector2 value)
	{
		if (isFilled)
		{
			CalculateVisibleRowRange();
			AdjustCurrentCells();
			PreloadNextPage();
		}
	}

	private void AdjustCurrentCells()
	{
		// Turns the visible row range into a half-open cell range [startCell, endCell), limited
		// to the model count.
		int startCell = minRowIndex * GetCellColumnCount();
		int endCell = maxRowIndex * GetCellColumnCount();
		startCell = Mathf.Max(startCell, 0);
		endCell = Mathf.Min(endCell, feedModels.Count);
		// An unchanged range means the cells already match, so nothing is recycled or rebuilt.
		if (startCell == minCellIndex && endCell == maxCellIndex)
		{
			return;
		}
		// Recycles cells before the new start and stops at the old end, so indices that never had
		// a cell are skipped.
		for (int i = minCellIndex; i < startCell; i++)
		{
			if (i >= maxCellIndex)
			{
				break;
			}
			RecycleCell(i);
		}
		// Recycles cells from the new end, or from the old start if that is larger, up to the old
		// end.
		for (int cellIndex = Mathf.Max(endCell, minCellIndex); cellIndex >= minCellIndex; cellIndex++)
		{
			if (cellIndex >= maxCellIndex)
			{
				break;
			}
			RecycleCell(cellIndex);
		}
		// Only indices outside the old range receive a new cell, but every index in the new range
		// is re-initialised; SetFeedModel skips the work when the model is unchanged.
		for (int cellIndex = startCell; cellIndex < cellContainers.Count && cellIndex < endCell; cellIndex++)
		{
			PhotoFeedCellContainer photoFeedCellContainer = cellContainers[cellIndex];
			if (cellIndex < minCellIndex || cellIndex >= maxCellIndex)
			{
				PhotoFeedCell element = GetCellElement(cellIndex);
				photoFeedCellContainer.Element = element;
			}
			PhotoFeedModel levelCellInfo = feedModels[cellIndex];
			ElementInit(photoFeedCellContainer, levelCellInfo, cellIndex);
		}
		minCellIndex = startCell;
		maxCellIndex = endCell;
	}

	private void PreloadNextPage()
	{
		// Example: with 30 models, a cell range ending at 28 exceeds 27, so the next page is
		// requested if one remains.
		if (loadedPage < totalPages && maxCellIndex > feedModels.Count - 3)
		{
			LoadData();
		}
	}

	protected virtual void ElementInit(PhotoFeedCellContainer cellContainer, PhotoFeedModel levelCellInfo, int index)
	{
		cellContainer.Element.SetFeedModel(levelCellInfo);
		cellContainer.Element.SetCellClickListener(OnCellClicked);
		cellContainer.Element.SetOnlineBattleClickListener(OnOnlineBattleClicked);
		cellContainer.Element.SetIsHot(false);
	}

	/// <summary>
	/// Example: a viewport of 1000, content y of 650 and row height of 320 give rows 2 to 6. With 3
	/// columns, AdjustCurrentCells turns that into cells 6 to 18, then clamps the end to the model
	/// count.
	/// </summary>
	private void CalculateVisibleRowRange()
	{
		float height = scrollRect.viewport.rect.height;
		float y = scrollRect.content.anchoredPosition.y;
		minRowIndex = (int)(y / GetCellHeight());
		maxRowIndex = (int)((y + height) / GetCellHeight()) + 1;
	}

	private int GetCellColumnCount()
	{
		return gridLayoutGroup.constraintCount;
	}

	private float GetCellHeight()
	{
		return gridLayoutGroup.cellSize.y + gridLayoutGroup.spacing.y;
	}

	/// <summary>
	/// Places the row before index at the top, clamped to 0; index 4 with row height 320 gives y
	/// 960.
	/// </summary>
	private void ScrollToCell(int index)
	{
		Vector2 anchoredPosition = scrollRect.content.anchoredPosition;
		anchoredPosition.y = Mathf.Max(0f, (index - 1) * GetCellHeight());
		scrollRect.content.anchoredPosition = anchoredPosition;
	}

	/// <summary>
	/// Reuses the most recently pooled cell, reparenting it into the container and zeroing its
	/// position; a new cell is instantiated only when the pool is empty.
	/// </summary>
	private PhotoFeedCell GetCellElement(int cellIndex)
	{
		PhotoFeedCellContainer container = cellContainers[cellIndex];
		if (cellReusePool.Count > 0)
		{
			PhotoFeedCell photoFeedCell = cellReusePool[cellReusePool.Count - 1];
			cellReusePool.RemoveAt(cellReusePool.Count - 1);
			photoFeedCell.transform.SetParent(container.transform);
			photoFeedCell.GetComponent<RectTransform>().anchoredPosition = Vector3.zero;
			return photoFeedCell;
		}
		return Object.Instantiate(cellPrefab, container.transform);
	}

	/// <summary>
	/// An index beyond the containers is ignored; the container setter detaches and hides the cell
	/// as it is pooled.
	/// </summary>
	private void RecycleCell(int cellIndex)
	{
		if (cellIndex < cellContainers.Count)
		{
			PhotoFeedCellContainer photoFeedCellContainer = cellContainers[cellIndex];
			if (photoFeedCellContainer.Element != null)
			{
				cellReusePool.Add(photoFeedCellContainer.Element);
				photoFeedCellContainer.Element = null;
			}
		}
	}

	/// <summary>
	/// None is the starting state, and CheckLoad does nothing for it.
	/// </summary>
	private enum RequestState
	{
		None,
		Done,
		Requesting,
		Fail
	}
}
