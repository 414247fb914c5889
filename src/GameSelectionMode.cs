/*
 * Runs a selection round. StartNewGameSession spawns a SelectionModeGameArea from the level
 * prefab, gives it the answer and the correct and wrong mark prefabs, and shows the question. If
 * the level lists options, Start introduces them one at a time with their text in description,
 * then closes them all, unblocks clicks and restores the question. With no options, clicks are
 * simply unblocked after 0.2 s.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class GameSelectionMode : GameBaseMode {
    public GameObject wrongPrefab, correctPrefab;
    public Text description;
    private SelectionModeGameArea selectionModeGameArea;
    private bool isIntroFinish;

    public override void StartNewGameSession(NewModeGameSession session) {
        base.StartNewGameSession(session);
        selectionModeGameArea = Instantiate(session.RawLevel.PicturePrefab, transform) as SelectionModeGameArea;
        selectionModeGameArea.SetAnswer(session.RawLevel.LevelInfo.Answer);
        selectionModeGameArea.SetPrefabs(correctPrefab, wrongPrefab);
        
        description.text = session.RawLevel.LevelInfo.Question;
    }

    public override void StartGame() {
        
    }

    private void Start() {
        // GameSession must already be set when Start runs, and selectionModeGameArea must be set
        // by the time either timer fires.
        if (GameSession.RawLevel.LevelInfo.Options != null && GameSession.RawLevel.LevelInfo.Options.Length > 0) {
            Timer.Schedule(2, () => {
                IntroOptions(0);
            }, this);   
        }
        else {
            Timer.Schedule(0.2f, () => {
                selectionModeGameArea.SetBlock(false);
            }, this);
        }
        

        
    }

    /// <summary>
    /// The steps chain through callbacks: each option waits for the area's intro callback plus 3 s
    /// before the next index. With two options, the call with index 2 closes all options and
    /// unblocks clicks.
    /// </summary>
    private void IntroOptions(int index) {
        if (index >= GameSession.RawLevel.LevelInfo.Options.Length) {
            isIntroFinish = true;
            selectionModeGameArea.CloseAll(() => {
                selectionModeGameArea.SetBlock(false);
                SetDescription(GameSession.RawLevel.LevelInfo.Question);
            });
            return;
        }

        var option = GameSession.RawLevel.LevelInfo.Options[index];
        SetDescription(option);
        
        selectionModeGameArea.IntroOption(index, () => {
            Timer.Schedule(3, () => {
                IntroOptions(index + 1);
            }, this);
        });

        
    }

    /// <summary>
    /// The text fades out over 0.5 s, is swapped at zero alpha, then fades back in over 1 s, so the
    /// change never shows mid-fade.
    /// </summary>
    private void SetDescription(string option) {
        DOTween.Sequence().Append(description.DOFade(0, 0.5f)).AppendCallback(() => {
            description.text = option;
        }).Append(description.DOFade(1, 1));
    }
    
    
}
