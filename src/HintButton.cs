/*
 * Hint button that shows the free hint count when hints are free, and otherwise a coin cost or a
 * video icon. It can also run a looping attention animation. Start fixes the coin-or-video choice
 * once, Update re-reads the free count every frame, and PlayAnim and StopAnim start and end a
 * single looping sequence held in seq.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class HintButton : MonoBehaviour
{
    [SerializeField] private Image hintImage;
    [SerializeField] private Image light;
    [SerializeField] private Image freeHint;
    [SerializeField] private Text freeHintText;
    [SerializeField] private Image videoImage;
    [SerializeField] private Image coinContainer;
    
    private Sequence seq;
    private int lastFreeHintCount;
    private bool isCoinGroupShow;

    void Start()
    {
        light.gameObject.SetActive(false);
        // Read only once, so the coin/video choice stays fixed for this button's lifetime even
        // though Update polls the free count.
        isCoinGroupShow = UserStrategy.ShouldHintCostCoin();
        coinContainer.gameObject.SetActive(isCoinGroupShow);
        videoImage.gameObject.SetActive(!isCoinGroupShow);
    }

    private void Update()
    {
        int freeHintCount = UserStrategy.GetFreeHint();
        lastFreeHintCount = freeHintCount;
        // Any free hints hide both cost indicators. At zero they come back according to the choice
        // made in Start.
        if (freeHintCount > 0)
        {
            freeHint.gameObject.SetActive(true);
            freeHintText.text = freeHintCount.ToString();
            coinContainer.gameObject.SetActive(false);
            videoImage.gameObject.SetActive(false);
        }
        else
        {
            freeHint.gameObject.SetActive(false);
            coinContainer.gameObject.SetActive(isCoinGroupShow);
            videoImage.gameObject.SetActive(!isCoinGroupShow);
        }
    }

    public void PlayAnim()
    {
        // A non-null seq means a loop is already running; StopAnim clears it, which lets PlayAnim
        // start again.
        if (seq != null)
            return;
        light.gameObject.SetActive(true);
        light.SetAlpha(0);
        // The light pulses twice: in 0.6s, hold 0.5s, out 0.6s, gap 0.2s, then the same again,
        // 3.6s in total.
        Sequence lightSeq = DOTween.Sequence();
        lightSeq.Append(light.DOFade(1f, 0.6f));
        lightSeq.AppendInterval(0.5f);
        lightSeq.Append(light.DOFade(0, 0.6f));
        lightSeq.AppendInterval(0.2f);
        lightSeq.Append(light.DOFade(1f, 0.6f));
        lightSeq.AppendInterval(0.5f);
        lightSeq.Append(light.DOFade(0f, 0.6f));
        Sequence imageSeq = DOTween.Sequence();
        // The icon wobbles with shrinking angles of 30, -24, 18 and -12 degrees, then settles at
        // 0, taking 0.1s per step.
        imageSeq.Append(hintImage.transform.DOLocalRotate(new Vector3(0, 0, 30), 0.1f))
            .Append(hintImage.transform.DOLocalRotate(new Vector3(0, 0, -24), 0.1f))
            .Append(hintImage.transform.DOLocalRotate(new Vector3(0, 0, 18), 0.1f))
            .Append(hintImage.transform.DOLocalRotate(new Vector3(0, 0, -12), 0.1f))
            .Append(hintImage.transform.DOLocalRotate(new Vector3(0, 0, 0), 0.1f))
            ;
        seq = DOTween.Sequence();
        // One loop takes 3.6 + 0.5 + 0.5 + 1 = 5.6s. It repeats until killed, and SetUpdate(true)
        // keeps it running regardless of Time.timeScale.
        seq
            .Append(lightSeq)
            .AppendInterval(0.5f)
            .Append(imageSeq)
            .AppendInterval(1)
            .SetLoops(-1)
            .SetUpdate(true);
    }

    public void StopAnim()
    {
        if (seq != null)
        {
            seq.Kill();
            light.gameObject.SetActive(false);
            seq = null;
        }
    }
}
