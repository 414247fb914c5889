/*
 * Acts as a numeric keypad. Start labels the cells with digits and deleteCell with an empty
 * string. Select appends a digit, or removes the last character when it gets the empty delete
 * value, and then sends the whole input to every registered listener. Start must run before Init
 * or Clear, because it creates input.
 */
using System;
using UnityEngine;
using System.Text;

public class MiniKeyword : MonoBehaviour
{
    [SerializeField] 
    private KeywordCell[] cells;
    [SerializeField] 
    private KeywordCell deleteCell;
    private StringBuilder input;
    private Action<String> onValueChange;

    public void RegisterCallback(Action<String> action)
    {
        onValueChange += action;
    }

    public void UnregisterCallback(Action<String> action)
    {
        onValueChange -= action;
    }

    public void Start()
    {
        input = new StringBuilder();

        for (var i = 0; i < cells.Length; i++)
        {
            var index = i;
            // Labels come from (index + 1) % 10, so cells 0 to 8 show "1" to "9", cell 9 shows "0"
            // and later cells wrap around.
            cells[i].Init(((index + 1) % 10).ToString(), Select);
        }

        deleteCell.Init("", Select);
    }

    public void Init()
    {
        input.Clear();
        onValueChange?.Invoke("");
    }

    public void Clear()
    {
        input.Clear();
        onValueChange?.Invoke("");
    }

    private void Select(String value)
    {
        // An empty value means delete; with no input nothing is removed, but listeners are still
        // told the empty text.
        if (string.IsNullOrEmpty(value))
        {
            if (input.Length == 1)
            {
                input.Clear();
            }
            else if (input.Length > 1)
            {
                input.Remove(input.Length - 1, 1);
            }
        }
        else
        {
            input.Append(value);
        }
        onValueChange?.Invoke(input.ToString());
    }
}
