/*
 * Shows a value as button text and passes that same value to the callback given in Init when
 * clicked.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class KeywordCell : MonoBehaviour
{
    [SerializeField] 
    private Text context;
    [SerializeField] 
    private Button btn;
    private String value;
    private Action<String> onClickEvent;

    public void Init(String value,Action<String> onClickEvent)
    {
        this.value = value;
        this.context.text = value;
        this.onClickEvent = onClickEvent;
        // Each Init call adds another listener, so a second call would make one click report
        // twice.
        btn.onClick.AddListener(OnClickEvent);
    }

    private void OnClickEvent()
    {
        onClickEvent?.Invoke(value);
    }
}
