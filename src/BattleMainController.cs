/*
 * Shows either the photo list canvas or the user list canvas, picked first from the current list
 * type and then swapped by the two top bars' jump callbacks. For upload users it fetches a user
 * list, stores the user ids in LoginHelper and starts a SyncPictureAnswer upload, whose
 * RecodeFinishConfig runs when this object is destroyed.
 */
using UnityEngine;
using UnityEngine.UI;
using SimpleJSON;

public class BattleMainController : BaseController
{
	public void OnBackClicked() {
		SceneNavigator.GoHome ();
	}

	[SerializeField]
    Canvas photoListBar;
	[SerializeField]
    Canvas userListBar;

    [SerializeField]
    BasePhotoList photoLevelList;
    [SerializeField]
    BasePhotoList historyList;
    [SerializeField]
    BasePhotoList postsList;



    [SerializeField]
    BaseFeedTopBar photoTopBar;
    [SerializeField]
    BaseFeedTopBar userTopBar;
    [SerializeField]
    UserInfoBar userInfoBar;

    private SyncPictureAnswer syncPictureAnswer;

    private void Start()
    {
		InitPage ();

		// Each swap calls CheckLoad on the lists that just became visible.
		photoTopBar.jumpCallBack = delegate {
			photoListBar.gameObject.SetActive (false);
			userListBar.gameObject.SetActive (true);
            historyList.CheckLoad();
            postsList.CheckLoad();
		};
			
		userTopBar.jumpCallBack = delegate {
			photoListBar.gameObject.SetActive (true);
			userListBar.gameObject.SetActive (false);
            photoLevelList.CheckLoad();
		};

		GetUploadLevelsUsers ();
    }
    protected override bool HandleBackEvent()
    {
		SceneNavigator.GoHome ();
        return true;
    }

	void InitPage()
    {
		// PhotoList shows the photo canvas; any other type shows the user canvas and passes the
		// type to userInfoBar.
		ListType listType = Singleton<OnlineGameManager>.Instance.GetCurrentListType ();
        switch (listType)
        {
            case ListType.PhotoList:
                photoListBar.gameObject.SetActive(true);
                userListBar.gameObject.SetActive(false);
                break;
            default:
                photoListBar.gameObject.SetActive(false);
                userListBar.gameObject.SetActive(true);
                userInfoBar.InitPage(listType);
                break;
        }
    }


    public void OnChallengeClick()
    {
        ChallengeEntrance.Enter(gameObject, this);
    }
    public void GetUploadLevelsUsers()
    {
        if (LoginHelper.isUploadUser)
        {
            new ApiMatch(this.gameObject)
            {
                // Success and cache restore go through the same handler; errors are only logged.
                OnSuccess = (s) =>
                {
                    TestUserReturn(s);
                },
                OnCacheRestore = (s) =>
                {
                    TestUserReturn(s);
                },
                OnError = (s) =>
                {
                    Debug.Log("Get upload users error!");
                }
            }.Request();
        }
    }
    void TestUserReturn(string data)
    {
        // Non-empty ids mean an earlier response was handled, so a later cache restore or success
        // neither duplicates ids nor starts a second sync.
        if (LoginHelper.UploadUserIDs.Count > 0)
        {
            return;
        }
        // Expects data.lists as an array of objects with a userId string.
        JSONArray nodes = JSONNode.Parse(data)["data"]["lists"].AsArray;
        for (var i = 0; i < nodes.Count; i++)
        {
            JSONNode node = nodes[i];
            LoginHelper.UploadUserIDs.Add((string)node["userId"]);
        }
        this.syncPictureAnswer = new SyncPictureAnswer(gameObject);
        this.syncPictureAnswer.UpLoadLevels();
    }

    private void OnDestroy()
    {
        this.syncPictureAnswer?.RecodeFinishConfig();
    }
}
