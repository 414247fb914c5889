/*
 * Records one answer region: its RectTransform, a copy of the anchoredPosition taken at
 * construction, and a Matched flag that starts false.
 */
using UnityEngine;
using UnityEngine.UI;

public class NewModePictureAnswer {
    public Vector2 Position { get; private set; }
    public RectTransform RrectTransform { get; private set; }
    public bool Matched { get; set; }

    public NewModePictureAnswer(RectTransform rectTransform) {
        RrectTransform = rectTransform;
        // Vector2 is a struct, so later moves of the RectTransform do not change Position.
        Position = rectTransform.anchoredPosition;
        Matched = false;
    }
}
