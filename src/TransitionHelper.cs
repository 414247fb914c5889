using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Changes scenes behind a page transition: fadeGroup covers the screen, the scene loads, then
/// fadeGroup uncovers it. Kept across scenes; game scenes accept taps once PageTransitionDuration
/// has passed after they start, which is when the uncovering ends.
/// </summary>
public class TransitionHelper : BaseTransition
{
    public static TransitionHelper Instance;

    /// <summary>Seconds the new scene takes to be uncovered; covering takes half of it.</summary>
    public static float PageTransitionDuration = 0.6f;

    private void Awake()
    {
        Instance = this;
        DontDestroyOnLoad(gameObject);
        fadeGroup.alpha = 0f;
        fadeGroup.blocksRaycasts = false;
    }

    public void DoTransition(string sceneName)
    {
        StartCoroutine(Transition(sceneName));
    }

    /// <summary>The transition into a level after the first; the same page fade.</summary>
    public void DoTransitionForLevel(string sceneName)
    {
        StartCoroutine(Transition(sceneName));
    }

    private IEnumerator Transition(string sceneName)
    {
        fadeGroup.blocksRaycasts = true;
        yield return Fade(0f, 1f, PageTransitionDuration / 2);
        SceneManager.LoadScene(sceneName);
        // The scene loads at the end of this frame.
        yield return null;
        yield return Fade(1f, 0f, PageTransitionDuration);
        fadeGroup.blocksRaycasts = false;
    }

    /// <summary>On real time, so a paused game (timeScale 0) still changes scene.</summary>
    private IEnumerator Fade(float from, float to, float duration)
    {
        for (float t = 0; t < duration; t += Time.unscaledDeltaTime)
        {
            fadeGroup.alpha = Mathf.Lerp(from, to, t / duration);
            yield return null;
        }
        fadeGroup.alpha = to;
    }
}
