/*
 * Holds one answer item's positions; GenerateAnswers picks one by index.
 */
using UnityEngine;

public class LevelItemPos
{
	public Vector2[] Pos { get;  set; }
}
