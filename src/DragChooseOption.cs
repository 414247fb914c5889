/*
 * Reports a pointer press to the callback given in Init, passing itself so the game knows which
 * option was pressed. sprite supplies the image for the drag copy, and both MatchCorrect overloads
 * and MatchWrong are empty hooks.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class DragChooseOption : MonoBehaviour,IPointerDownHandler
{
    //member
    [SerializeField] 
    private Image img;
    private Action<DragChooseOption> onPointerDown;
    
    //prop
    public Sprite sprite => img.sprite;
    //func
    public void Init(Action<DragChooseOption> onPointerDown)
    {
        this.onPointerDown = onPointerDown;
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        onPointerDown?.Invoke(this);
    }

    public virtual void MatchCorrect()
    {
        
    }

    public virtual void MatchCorrect(Action onComplete)
    {
        
    }

    public virtual void MatchWrong()
    {
    }
}
