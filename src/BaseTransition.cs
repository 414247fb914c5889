/*
 * Unity component exposing one inspector-assigned CanvasGroup under a Basic header.
 */
using UnityEngine;

public class BaseTransition : MonoBehaviour {
    [Header("Basic")]
    public CanvasGroup fadeGroup;
}
