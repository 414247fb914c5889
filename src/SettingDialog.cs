/*
 * Settings panel. Start wires six buttons and reads the saved sound and music settings, which are
 * stored inverted as "quiet" flags, so a missing key means on. Each toggle flips its local flag,
 * saves the inverse, updates the on/off icons and logs an event ending in _on or _off. The sound
 * toggle also sets SoundManager.isQuiet, and the music toggle starts or stops the music tracks.
 * The feedback, rate-us and share buttons open PlatformUtils actions or the RateUsDialog.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class SettingDialog : Dialog
{
    [SerializeField]
    private Button btnClose;
    [SerializeField]
    private Button btnSound;
    [SerializeField]
    private Button btnMusic;
    [SerializeField]
    private AnimatedButton btnFeedBack;
    [SerializeField]
    private AnimatedButton btnRateUs;
    [SerializeField]
    private AnimatedButton btnShare;

    public GameObject soundOn;
    public GameObject soundOff;
    public GameObject musicOn;
    public GameObject musicOff;

    private bool isQuietBGM = false;
    private bool isSoundOn = false;
    private bool isMusicOn = false;

    #region Private Functions

    void Start()
    {
        btnClose.onClick.AddListener(Close);
        btnSound.onClick.AddListener(ToggleSound);
        btnMusic.onClick.AddListener(ToggleMusic);
        btnFeedBack.onClick.AddListener(ClickFeedBack);
        btnRateUs.onClick.AddListener(ClickRateUs);
        btnShare.onClick.AddListener(ClickShare);

        // The default of false for each quiet key means sound and music both start on when nothing
        // has been saved.
        isSoundOn = !CPlayerPrefs.GetBool("is_quiet_sound", false);
        isMusicOn = !CPlayerPrefs.GetBool("is_quiet_music", false);

        // SetMusicByState also starts or stops music, so opening the dialog reapplies the saved
        // music state.
        SetSoundByState();
        SetMusicByState();
    }

    private void ToggleSound() 
    {
        isSoundOn = !isSoundOn;
        CPlayerPrefs.SetBool("is_quiet_sound", !isSoundOn);
        
        // Music has no matching SoundManager flag here; it is controlled only through
        // SetMusicByState, which starts or stops tracks.
        SoundManager.isQuiet = !isSoundOn;

        SetSoundByState();

        SoundManager.ClickSound();

        FirebaseAnalyticsUtil.recordUserBehavior("Setting_sound" + (isSoundOn ? "_on" : "_off"));
    }

    private void ToggleMusic() 
    {
        isMusicOn = !isMusicOn;
        CPlayerPrefs.SetBool("is_quiet_music", !isMusicOn);

        SetMusicByState();
        SoundManager.ClickSound();

        FirebaseAnalyticsUtil.recordUserBehavior("Setting_music" + (isMusicOn ? "_on" : "_off"));

    }

    private void SetSoundByState() {
        soundOn.gameObject.SetActive(isSoundOn);
        soundOff.gameObject.SetActive(!isSoundOn);
    }

    private void SetMusicByState() {
        musicOn.gameObject.SetActive(isMusicOn);
        musicOff.gameObject.SetActive(!isMusicOn);

        // Home and level music are always started or stopped together.
        if (isMusicOn) {
            SoundManager.PlayHomeMusic();
            SoundManager.PlayLevelMusic();
        }
        else {
            SoundManager.StopHomeMusic();
            SoundManager.StopLevelMusic();
        }
    }

    void ClickFeedBack()
    {
        SoundManager.ClickSound();
        PlatformUtils.ContactUs();

        FirebaseAnalyticsUtil.recordUserBehavior("Setting_feedback");
    }

    void ClickRateUs()
    {
        SoundManager.ClickSound();

        DialogUtil.ShowDialog("RateUsDialog", null);

        FirebaseAnalyticsUtil.recordUserBehavior("Setting_rateus");
    }

    void ClickShare()
    {
        SoundManager.ClickSound();
        PlatformUtils.ShareApp();

        FirebaseAnalyticsUtil.recordUserBehavior("Setting_share");
    }

    /// <summary>
    /// The close button is wired straight to Close, so closing from it also logs Setting_close
    /// after base.Close.
    /// </summary>
    public override void Close()
    {
        base.Close();

        FirebaseAnalyticsUtil.recordUserBehavior("Setting_close");
    }
	#endregion

}
