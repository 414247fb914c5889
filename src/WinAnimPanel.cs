/*
 * Animates the win panel figures by stepping each Image through the first three sprites in
 * mansSprite every 0.1 seconds, with each figure starting on a random frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class WinAnimPanel : MonoBehaviour
{

    public RectTransform proivt;

    public Sprite[] mansSprite;
    public Image[] mans;

    private int[] initalIndex;

    private float timer;
    void Start()
    {
        initalIndex = new int[mans.Length];
        for (int i = 0; i < mans.Length; i++)
        {
            // Integer Random.Range excludes its upper bound, so each figure starts on frame 0 or
            // 1, never 2.
            initalIndex[i] = UnityEngine.Random.Range(0, 2);
            mans[i].sprite = mansSprite[initalIndex[i]];
        }
    }

    void Update(){
        timer += Time.deltaTime; 
        if (timer >= 0.1f)
        {
            for (int i = 0; i < mans.Length; i++)
            {
                // Frames step 0→1→2→0, so mansSprite must hold at least three sprites.
                if (initalIndex[i] == 2)
                {
                    initalIndex[i] = 0;
                }else{
                    initalIndex[i]++;
                }

                mans[i].sprite = mansSprite[initalIndex[i]];
            }
            // Resetting to zero rather than subtracting 0.1 drops any time over the threshold, so
            // a slow frame delays the next step.
            timer = 0;
        }
    }
}
