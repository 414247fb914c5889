/*
 * Paging state of one feed list: entries, entered index, pages loaded and total.
 */
using System.Collections.Generic;
public class ListModel
{
    public List<PhotoFeedModel> feedModels;
    public int enterIndex = 0;
    public int loadedPage = 0;
    public int totalPages = 0;

}
