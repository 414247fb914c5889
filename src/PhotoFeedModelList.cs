/*
 * One parsed feed page: its models plus the server's total page count.
 */
using System.Collections.Generic;

public struct PhotoFeedModelList
{
	public int PagesCount { get; set; }

	public List<PhotoFeedModel> PhotoFeedModels { get; set; }
}
