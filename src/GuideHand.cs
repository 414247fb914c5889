/*
 * Cycles the Image's sprite through handsSprites, moving one frame each animInterval seconds and
 * wrapping back to the first.
 */
using UnityEngine;
using UnityEngine.UI;

public class GuideHand : MonoBehaviour
{
    [SerializeField] public float animInterval = 0.6f;
    [SerializeField] public Sprite[] handsSprites;

    Image image;
    float time = 0;
    int spriteIndex = 0;

    void Start()
    {
        this.image = GetComponent<Image>();
        // handsSprites must hold at least one sprite.
        this.image.sprite = handsSprites[this.spriteIndex];
    }

    void Update()
    {
        this.time += Time.deltaTime;
        if (this.time >= this.animInterval)
        {
            // Resetting to 0 rather than subtracting drops any overshoot, so at low frame rates
            // frames last a little longer than animInterval.
            this.time = 0;
            this.spriteIndex++;
            if (this.spriteIndex >= this.handsSprites.Length)
            {
                this.spriteIndex = 0;
            }
            this.image.sprite = this.handsSprites[this.spriteIndex];
        }
    }

    public void Hide()
    {
        Destroy(gameObject);
    }
}
