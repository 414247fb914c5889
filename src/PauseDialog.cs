/*
 * In-game pause menu. Start wires six buttons and restores the sound and music toggles from the
 * CPlayerPrefs keys "is_quiet_sound" and "is_quiet_music". Closing through the Close override
 * fires GameResumeEvent unless a navigation button cleared resumeTimer first. Home and level list
 * either navigate directly or, when leaving would cost a heart, open QuitGameDialog with the
 * matching target action; in battle mode the list button always goes to the battle main scene.
 * Feedback closes the menu and then opens PreferDialog for the current level.
 */
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// LevelId overrides the level id sent with feedback, ConsumesHeartIfQuit decides whether leaving
/// needs confirmation, and GameMode Battle changes where the list button goes.
/// </summary>
public class PauseDialogContext : DialogContext {

    public string LevelId { get; set; }
    public bool ConsumesHeartIfQuit { get; set; }
    public GameMode GameMode { get; set; }
}

public class PauseDialog : Dialog<PauseDialogContext> {

    [SerializeField]
    private AnimatedButton btnSound;

    [SerializeField]
    private AnimatedButton btnMusic;

    [SerializeField]
    private AnimatedButton btnContinue;

    [SerializeField]
    private AnimatedButton btnHome;

    [SerializeField]
    private AnimatedButton btnLevelList;

    [SerializeField]
    private AnimatedButton btnFeedback;

    [SerializeField]
    private Sprite btnMusicCloseSprite;

    [SerializeField]
    private Sprite btnMusicSprite;

    [SerializeField]
    private Sprite btnSoundCloseSprite;

    [SerializeField]
    private Sprite btnSoundSprite;

    /// <summary>
    /// Mirrors "is_quiet_music". ChangeMusic toggles from this field, while ChangeSound rereads its
    /// pref on every click.
    /// </summary>
    private bool isQuietBGM = false;

    void Start() {
        btnSound.onClick.AddListener(ChangeSound);
        btnMusic.onClick.AddListener(ChangeMusic);
        btnContinue.onClick.AddListener(ClickContinue);
        btnHome.onClick.AddListener(GoHomeScene);
        btnLevelList.onClick.AddListener(GoLevelListScene);
        btnFeedback.onClick.AddListener(GoFeedback);

        SetSoundAndMusicFirstTime();
    }

    /// <summary>
    /// Both branches leave SoundManager, the field and the icon matching the stored flag; when a
    /// flag is false it is also written back as false. For example, a stored sound flag of true
    /// sets SoundManager.isQuiet to true and shows the closed icon.
    /// </summary>
    void SetSoundAndMusicFirstTime() {
        if (CPlayerPrefs.GetBool("is_quiet_sound", false)) {
            SoundManager.isQuiet = CPlayerPrefs.GetBool("is_quiet_sound", false);
            CustomUtil.SetButtonImg(btnSound, btnSoundCloseSprite);
        } else {
            SoundManager.isQuiet = false;
            CPlayerPrefs.SetBool("is_quiet_sound", false);
            CustomUtil.SetButtonImg(btnSound, btnSoundSprite);
        }

        if (!CPlayerPrefs.GetBool("is_quiet_music", false)) {
            isQuietBGM = false;
            CPlayerPrefs.SetBool("is_quiet_music", false);
            CustomUtil.SetButtonImg(btnMusic, btnMusicSprite);
        } else {
            isQuietBGM = CPlayerPrefs.GetBool("is_quiet_music", false);
            CustomUtil.SetButtonImg(btnMusic, btnMusicCloseSprite);
        }
    }

    void ChangeSound() {
        // The click sound plays only in the muting branch, before isQuiet is set, so it is still
        // heard; unmuting plays no click.
        if (CPlayerPrefs.GetBool("is_quiet_sound", false)) {
            SoundManager.isQuiet = false;
            CPlayerPrefs.SetBool("is_quiet_sound", false);
            CustomUtil.SetButtonImg(btnSound, btnSoundSprite);
            FirebaseAnalyticsUtil.recordUserBehavior("Pause_sound_on");
        } else {
            SoundManager.ClickSound();
            SoundManager.isQuiet = true;
            CPlayerPrefs.SetBool("is_quiet_sound", true);
            CustomUtil.SetButtonImg(btnSound, btnSoundCloseSprite);
            FirebaseAnalyticsUtil.recordUserBehavior("Pause_sound_off");
        }
    }

    void ChangeMusic() {
        // The click plays before toggling. Muting stops both home and level music, while unmuting
        // restarts only the level music.
        SoundManager.ClickSound();
        if (isQuietBGM) {
            SoundManager.PlayLevelMusic();
            isQuietBGM = false;
            CPlayerPrefs.SetBool("is_quiet_music", false);
            CustomUtil.SetButtonImg(btnMusic, btnMusicSprite);
            FirebaseAnalyticsUtil.recordUserBehavior("Pause_music_on");
        } else {
            SoundManager.StopHomeMusic();
            SoundManager.StopLevelMusic();
            isQuietBGM = true;
            CPlayerPrefs.SetBool("is_quiet_music", true);
            CustomUtil.SetButtonImg(btnMusic, btnMusicCloseSprite);
            FirebaseAnalyticsUtil.recordUserBehavior("Pause_music_off");
        }
    }

    void ClickContinue() {
        Close();
        SoundManager.ClickSound();
        FirebaseAnalyticsUtil.recordUserBehavior("Pause_play");
    }

    public void OnCcClicked() {
        LevelInfo info = LevelManager.Instance.GetCurrentLevelInfo();
        // A level without an author opens nothing; OnUrlClicked follows the same rule for its
        // link.
        if (info.Author != null) {
            Application.OpenURL(info.Author.CCUrl);
        }
    }

    public void OnUrlClicked() {
        LevelInfo info = LevelManager.Instance.GetCurrentLevelInfo();
        if (info.Author != null) {
            Application.OpenURL(info.Author.Url);
        }
    }

    /// <summary>
    /// Starts true; the home and level-list handlers clear it before Close so leaving the level
    /// does not resume the game.
    /// </summary>
    private bool resumeTimer = true;

    public override void Close() {
        // The resume runs in the base close callback, after the dialog has closed.
        base.Close(() => {
            if (resumeTimer) {
                GameEvents.GameResumeEvent.Invoke();
            }
        });
    }
    void GoHomeScene() {
        SoundManager.ClickSound();
        resumeTimer = false;
        Close();
        // Goes straight home when hearts are infinite, the context says quitting costs nothing, or
        // score mode is on; otherwise QuitGameDialog asks first, and confirming there consumes a
        // heart.
        if (WalletManager.Instance.IsHeartsInfinite() || !dialogContext.ConsumesHeartIfQuit || TestHelper.ShouldScoreMode()) {
            SceneNavigator.GoHome();
        }
        else {
            DialogUtil.ShowDialogWithContext<QuitGameDialogContext>("QuitGameDialog",new QuitGameDialogContext{ TargetAction = QuitGameTargetType.GoHome });
        }
        FirebaseAnalyticsUtil.recordUserBehavior("Pause_home");
    }

    void GoLevelListScene() {
        SoundManager.ClickSound();
        resumeTimer = false;
        Close();
        // Battle mode returns here, skipping the heart check and the "Pause_list" event.
        if (dialogContext.GameMode == GameMode.Battle) {
            SceneNavigator.GotoBattleMain();
            return;
        }
        if (WalletManager.Instance.IsHeartsInfinite() || !dialogContext.ConsumesHeartIfQuit || TestHelper.ShouldScoreMode()) {
            SceneNavigator.GotoLevelList();
        }
        else {
            DialogUtil.ShowDialogWithContext<QuitGameDialogContext>("QuitGameDialog",new QuitGameDialogContext { TargetAction = QuitGameTargetType.GoToList });
        }
        FirebaseAnalyticsUtil.recordUserBehavior("Pause_list");
    }

    void GoFeedback() {
        // Uses the callback overload of Close rather than the override, so no GameResumeEvent
        // fires here; PreferDialog's own Close sends it later.
        Close(() => {
            var currentLevel = LevelManager.Instance.CurrentLevel;
            var chapter = LevelManager.Instance.GetCurrentChapter();
            var levelInfo = LevelManager.Instance.GetLevelInfo(chapter, currentLevel);
            // An empty or null context LevelId falls back to the current level's Id, turned into a
            // string.
            string levelId = string.IsNullOrEmpty(dialogContext.LevelId) ? levelInfo.Id.ToString() : dialogContext.LevelId;
            DialogUtil.ShowDialogWithContext<PreferDialogContext>("PreferDialog", new PreferDialogContext(levelId));
            PlatformUtils.ReportEvent("game", "feedBack", "click");
        });

    }

    public void OnClosedClicked() {
        Close();
        FirebaseAnalyticsUtil.recordUserBehavior("Pause_close");
    }

    /// <summary>
    /// Removes each listener added in Start.
    /// </summary>
    private void OnDestroy() {
        btnSound.onClick.RemoveListener(ChangeSound);
        btnMusic.onClick.RemoveListener(ChangeMusic);
        btnContinue.onClick.RemoveListener(ClickContinue);
        btnHome.onClick.RemoveListener(GoHomeScene);
        btnLevelList.onClick.RemoveListener(GoLevelListScene);
        btnFeedback.onClick.RemoveListener(GoFeedback);
    }

}
