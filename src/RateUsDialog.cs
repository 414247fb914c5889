/*
 * Shows a star-rating dialog. Show wires up five star buttons, submit and back, and OnDestroy
 * removes those same listeners. Each star click stores its count in number and runs PlayedAnim,
 * which grows the panel once and repaints and pulses the stars. The count is then saved in
 * lastNumber, so the next click can tell whether the rating went down. Only the five-star click
 * switches to fivePanel. Each exit path closes the dialog and logs its own Firebase event.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class RateUsDialog : Dialog
{
     public RectTransform rectContent;
     public RectTransform rectPanelBg;
     public RectTransform rectTop;
     public RectTransform rectStars;
     public RectTransform rectButtons;

     public GameObject fivePanel;
     public GameObject fourPanel;

     public AnimatedButton submit;
     public Button back;
     public Button close;

     public Text rateText;
     public Button[] stars;
     public Sprite[] sprites;

     /// <summary>
     /// Star count from the latest click, 1 to 5. lastNumber holds the previous click's count and
     /// is 0 before any click.
     /// </summary>
     int number;
     int lastNumber;
     /// <summary>
     /// Set after the first expansion, so the panel grows by 250 units only on the first star
     /// click, however many clicks follow.
     /// </summary>
     bool anim = false;


     #region Private Functions
     public override void Show()
     {
          base.Show();

          stars[0].onClick.AddListener(OnStarClick1);
          stars[1].onClick.AddListener(OnStarClick2);
          stars[2].onClick.AddListener(OnStarClick3);
          stars[3].onClick.AddListener(OnStarClick4);
          stars[4].onClick.AddListener(OnStarClick5);
          submit.onClick.AddListener(OnSubmitClick);
          back.onClick.AddListener(OnBackClick);

          rateText.text = $"Rate 5 Stars in Google Play?";
     }

     private void OnDestroy()
     {
          stars[0].onClick.RemoveListener(OnStarClick1);
          stars[1].onClick.RemoveListener(OnStarClick2);
          stars[2].onClick.RemoveListener(OnStarClick3);
          stars[3].onClick.RemoveListener(OnStarClick4);
          stars[4].onClick.RemoveListener(OnStarClick5);
          submit.onClick.RemoveListener(OnSubmitClick);
          back.onClick.RemoveListener(OnBackClick);
     }

     private void OnStarClick1()
     {
          number = 1;

          PlayedAnim();

          lastNumber = 1;
     }

     private void OnStarClick2()
     {
          number = 2;

          PlayedAnim();

          lastNumber = 2;
     }

     private void OnStarClick3()
     {
          number = 3;

          PlayedAnim();

          lastNumber = 3;

     }

     private void OnStarClick4()
     {
          number = 4;

          PlayedAnim();

          lastNumber = 4;

     }

     private void OnStarClick5()
     {
          number = 5;

          PlayedAnim();

          // Only the five-star path swaps panels; lower ratings leave whichever panel was already
          // active.
          fivePanel.SetActive(true);
          fourPanel.SetActive(false);

          lastNumber = 5;

     }

     /// <summary>
     /// On the first call it runs the one-time layout expansion. On every call it repaints and
     /// pulses stars 0 to number-1, comparing number with lastNumber to tell a lowered rating from
     /// a raised one.
     /// </summary>
     private void PlayedAnim()
     {
          if (anim == false)
          {
               Sequence sequence = DOTween.Sequence();
               // Append runs the content resize and then the background resize one after the
               // other. The three Join calls below run alongside the background resize, moving the
               // top and stars up by 125 and the buttons by 225.
               sequence.Append(rectContent.DOSizeDelta(new Vector2(rectContent.sizeDelta.x, rectContent.sizeDelta.y + 250f), 0.2f));
               sequence.Append(rectPanelBg.DOSizeDelta(new Vector2(rectPanelBg.sizeDelta.x, rectPanelBg.sizeDelta.y + 250f), 0.2f));

               sequence.Join(rectTop.DOAnchorPosY(rectTop.anchoredPosition.y + 125f, 0.2f));
               sequence.Join(rectStars.DOAnchorPosY(rectStars.anchoredPosition.y + 125f, 0.2f));
               sequence.Join(rectButtons.DOAnchorPosY(rectButtons.anchoredPosition.y + 125f + 100f, 0.2f));

               anim = true;
          }

          for (int i = 0; i < number; i++)
          {
               Image star = stars[i].GetComponent<Image>();

               // When the rating dropped, for example 4 then 2, indexes 2 to 4 are reset to
               // sprites[0] and indexes 0 to 1 keep their earlier sprite. The reset repeats once
               // per pulsed star, with the same result each time.
               if (number < lastNumber)
               {
                    for (int l = number; l < 5; l++)
                    {
                         stars[l].GetComponent<Image>().sprite = sprites[0];
                    }
               }
               else
               {
                    star.sprite = sprites[1];
               }

               // Scale is reset to 1 first, so a new pulse starts from normal size even if an
               // earlier 1.4 pulse was still running.
               star.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);

               Sequence sequence = DOTween.Sequence();
               sequence.Append(star.GetComponent<RectTransform>().DOScale(1.4f, 0.3f));
               sequence.Append(star.GetComponent<RectTransform>().DOScale(1.0f, 0.3f));
          }

          Debug.Log(number + "   " + lastNumber);
     }

     /// <summary>
     /// Submit always goes to PlatformUtils.ContactUs, whatever star count was picked, and then
     /// closes the dialog.
     /// </summary>
     private void OnSubmitClick()
     {
          RateUsUnderFourStar();

          Close();

          FirebaseAnalyticsUtil.recordUserBehavior("Rate_us_submit");


     }

     public void RateUsUnderFourStar()
     {
          PlatformUtils.ContactUs();
     }

     /// <summary>
     /// Calls PlatformUtils.RateUs, closes, and logs to both RemoteAnalytics and Firebase, using
     /// the same Firebase event name as submit.
     /// </summary>
     public void RateUsFiveStar()
     {
          PlatformUtils.RateUs();

          Close();

          RemoteAnalytics.LogRateUs();

          FirebaseAnalyticsUtil.recordUserBehavior("Rate_us_submit");
     }

     public void OnBackClick()
     {
          Close();

          FirebaseAnalyticsUtil.recordUserBehavior("Rate_us_no_thxs");

     }

     /// <summary>
     /// Logs before closing, while OnBackClick closes first and logs afterwards.
     /// </summary>
     public void OnCloseClick()
     {
          FirebaseAnalyticsUtil.recordUserBehavior("Rate_us_close");

          Close();

     }
     #endregion
}
