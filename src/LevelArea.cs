/*
 * Base component holding the choices array of RectTransforms for level areas.
 */
using System.CodeDom;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class LevelArea : MonoBehaviour {
    public RectTransform[] choices;
}
