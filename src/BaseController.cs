/*
 * Routes each Escape key press to Dialog.TryCloseDialog first and, only when that returns false,
 * to HandleBackEvent, which subclasses override; Awake applies ScreenHelper.HighlyAdapted to each
 * controller.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class BaseController : MonoBehaviour
{

    protected virtual void Awake()
    {
        ScreenHelper.HighlyAdapted<BaseController>(this);
    }

    protected virtual void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            OnBackPressed();
        }
    }
    private void OnBackPressed()
    {
        if (Dialog.TryCloseDialog())
            return;
        HandleBackEvent();
    }

   
    protected virtual bool HandleBackEvent()
    {
        return false;
    }

}
