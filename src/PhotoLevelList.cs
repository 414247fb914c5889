/*
 * The photo feed list: list type 1, saved under ListType.Photo, with a retry button that reloads
 * and the first ten cells marked hot.
 */
using UnityEngine;

public class PhotoLevelList : BasePhotoList
{
	protected override void Start()
	{
		listModelType = ListType.Photo;
		base.Start();
		retryBtn.onClick.AddListener(delegate
		{
			RefreshData();
		});
	}

	protected override int GetListType()
	{
		return 1;
	}

	protected override void ElementInit(PhotoFeedCellContainer cellContainer, PhotoFeedModel levelCellInfo, int index)
	{
		base.ElementInit(cellContainer, levelCellInfo, index);
		// The index counts from the top of the whole list, so only cells 0 to 9 show the tag.
		cellContainer.Element.SetIsHot(index < 10);
	}
}
