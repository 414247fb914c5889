/*
 * One digit wheel that cycles through 0–9 with wraparound. Each button press updates the label and
 * passes the new digit to the callback set by Init, which must run before any press.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class WardrobeCodeOptions : MonoBehaviour
{
    [SerializeField]
    private Text text;

    private int _number;

    Action<int> OnClickLetter;

    public void Init(int number, Action<int> onClickLetter)
    {
        OnClickLetter = onClickLetter;
        _number = number;
        text.text = _number.ToString();
    }

    public void OnTopClickButton()
    {
        _number++;
        if (_number > 9) 
        {
            // Example: 9 + 1 = 10 becomes 0.
            _number -= 10;
        }
        text.text = _number.ToString();
        OnClickLetter(_number);
    }

    public void OnBottomClickButton()
    {
        _number--;
        if (_number < 0) 
        {
            // Example: 0 - 1 = -1 becomes 9.
            _number += 10;
        }
        text.text = _number.ToString();
        OnClickLetter(_number);
    }
        
}
