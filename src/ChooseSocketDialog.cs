/*
 * Runs a ChooseGame, and once it is answered correctly, hides it and plays the lamp sequence. Only
 * after that sequence ends do GameFinish and the display of commonObj happen.
 */
using UnityEngine;

public class ChooseSocketDialog : CMiniGameDialog
{
    [SerializeField]
    private ChooseGame chooseGame;
    [SerializeField] 
    private ChooseSocketLamp chooseSocketLamp;

    protected override void ReadyPlay()
    {
        base.ReadyPlay();
        chooseGame.Init(ShowLamp);
    }

    private void ShowLamp()
    {
        chooseGame.gameObject.SetActive(false);
        chooseSocketLamp.Show(() =>
        {
            GameFinish();
            commonObj.gameObject.SetActive(true);
        });
    }
}
