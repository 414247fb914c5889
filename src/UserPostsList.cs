/*
 * The post list: feed list type 2, saved under ListType.Post, with the like counts highlighted in
 * red.
 */
using UnityEngine;

public class UserPostsList : BasePhotoList
{
	protected override void Start()
	{
		listModelType = ListType.Post;
		base.Start();
	}

	protected override int GetListType()
	{
		return 2;
	}

	protected override void ElementInit(PhotoFeedCellContainer cellContainer, PhotoFeedModel levelCellInfo, int index)
	{
		base.ElementInit(cellContainer, levelCellInfo, index);
        cellContainer.Element.HightLightLike();
	}
}
