/*
 * Displays one feed entry: preview, avatar, author, like and play counts, and a like button whose
 * state comes from UserFav. It keeps the assigned model and passes it to the click and online
 * battle callbacks set by the owning list; share and like use its level id.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class PhotoFeedCell : MonoBehaviour
{
	public WebRawImage previewImage;

	public WebRawImage avatarImage;

	public Text authorText;

	public GameObject hotTag;

	public Text likeText;

	public Text playersText;

	[Space(20f)]
	public Image likeImage;

	public Sprite likeSprite;

	public Sprite unlikeSprite;

	private PhotoFeedModel feedModel;

	private Action<PhotoFeedModel> onClickAction;

	private Action<PhotoFeedModel> onOnlineBattleAction;

	public void SetFeedModel(PhotoFeedModel model)
	{
		// PhotoFeedModel is a struct, so Equals compares field values, and reassigning the same
		// entry skips the text and image reloads.
		if (feedModel.Equals(model))
		{
			return;
		}
		feedModel = model;
		authorText.text = model.AuthorName;
        likeText.text = $"{model.LikeCount} LIKES";
        playersText.text = $"{model.PlayCount} PLAYERS";

        if (UserFav.Instance.IsLike(model.LevelID))
        {
            likeImage.sprite = likeSprite;
            // The like button sits on the image's parent and is disabled once the entry is liked,
            // which keeps a second like from being sent.
            likeImage.transform.parent.GetComponent<Button>().enabled = false;
        }
        else
        {
            likeImage.sprite = unlikeSprite;
            likeImage.transform.parent.GetComponent<Button>().enabled = true;
        }
		previewImage.SetWebSprite(model.PreviewImage1URL);
		avatarImage.SetWebSprite(model.AvatarImageURL);
	}

	public void SetIsHot(bool isHot)
	{
		hotTag.SetActive(isHot);
	}

	public void SetCellClickListener(Action<PhotoFeedModel> onCellClicked)
	{
		onClickAction = onCellClicked;
	}

	public void OnClick()
	{
		if (onClickAction != null)
		{
			onClickAction(feedModel);
		}
	}

	public void SetOnlineBattleClickListener(Action<PhotoFeedModel> onOnlineBattleClicked)
	{
		onOnlineBattleAction = onOnlineBattleClicked;
	}

	public void OnOnlineBattleClick()
	{
		onOnlineBattleAction?.Invoke(feedModel);
	}

	public void OnShareClick()
	{
		PlatformUtils.ShareLevel(feedModel.LevelID);
	}

	public void OnLikeClick()
	{
		Liking();
        // Shows the count plus one without changing the stored model, so a later SetFeedModel with
        // new data shows the server count.
        likeText.text = $"{feedModel.LikeCount + 1} LIKES";
    }

    public void Liking()
	{
        likeImage.sprite = likeSprite;
        likeImage.transform.parent.GetComponent<Button>().enabled = false;
        UserFav.Instance.SaveLikesAndUpload(feedModel.LevelID, gameObject);
    }

    public void HightLightLike()
    {
        likeText.color = Color.red;
    }
}
