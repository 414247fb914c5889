using UnityEngine;

/// <summary>
/// Creates guide panels on the given canvas and keeps a reference to the last one so CloseGuide can
/// slide it out.
/// </summary>
public class FlexibleGuideController : MonoBehaviour
{
    [SerializeField]
    private Canvas canvas;

    [SerializeField]
    private FlexibleGuide doneGuidePrefab;

    [SerializeField]
    private FlexibleGuide noMoreGuidePrefab;

    private FlexibleGuide flexibleGuide;
    
    public void CloseGuide()
    {
        if (flexibleGuide != null)
        {
            flexibleGuide.PlayGoneAnim(null);
        }
    }

    /// <summary>
    /// The flag is saved before the prefab is created, so the done guide appears at most once per
    /// saved profile.
    /// </summary>
    public void TryShowDoneGuide()
    {
        bool hasShow = CPlayerPrefs.GetBool("flexible_done_guide", false);
        if (!hasShow)
        {
            CPlayerPrefs.SetBool("flexible_done_guide", true);
            
            flexibleGuide = Instantiate(doneGuidePrefab, canvas.transform);
            flexibleGuide.PlayComeOverAnimation();
        }
    }

    /// <summary>
    /// Unlike the done guide, this one has no flag and is created each time it is called.
    /// </summary>
    public void TryShowNoMoreDiffGuide()
        {
            flexibleGuide = Instantiate(noMoreGuidePrefab, canvas.transform);
            flexibleGuide.PlayComeOverAnimation();
        }
}
