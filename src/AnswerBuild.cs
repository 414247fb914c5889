/*
 * Lets the player place numbered answer markers by clicking a UI area, and removes them again on
 * request. A click becomes a local point in this rectangle and is broadcast through
 * GameEvents.AnswerBuildEvent. BuildItem, registered as a listener in Start, copies the correct
 * prefab under the parent container and records the new marker in answers. Removal runs the other
 * way: a marker raises AnswerRemoveEvent with its id, its entry is destroyed, and the id goes to
 * idleList for reuse. buildCout counts live markers and is capped at maxBuildCount.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
public class AnswerItem
{
    public int id;
    public RectTransform rect;
}

public class AnswerBuild : MonoBehaviour, IPointerClickHandler
{
    public AnswerEditor correct;

    [HideInInspector]
    public List<AnswerItem> answers;

    private Camera cameraMain;
    private RectTransform rect;
    private RectTransform container;

    /// <summary>
    /// Zero blocks placing markers and any other value allows it; it changes only through
    /// SetPermission.
    /// </summary>
    private int permission;
    private int buildCout;

    private readonly int maxBuildCount = 5;
    private bool isBuild = true;
    private int answerId;
    private List<int> idleList;

    void Start()
    {
        cameraMain = Camera.main;
        idleList = new List<int>();
        answers = new List<AnswerItem>();
        rect = GetComponent<RectTransform>();
        container = transform.parent.GetComponent<RectTransform>();
        GameEvents.AnswerBuildEvent.AddListener(BuildItem);
        GameEvents.AnswerRemoveEvent.AddListener(OnRemove);
    }

    void OnDestroy()
    {
        GameEvents.AnswerBuildEvent.RemoveListener(BuildItem);
        GameEvents.AnswerRemoveEvent.RemoveListener(OnRemove);
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (permission == 0 || !isBuild)
            return;

        // With five live markers a further click opens the limit dialog instead of building; each
        // removal lowers the count again.
        if(buildCout >= maxBuildCount){
            UpperLimitDialog.ShowDialog();
            return;
        }

        Vector2 out_point;
        if (RectTransformUtility.ScreenPointToLocalPointInRectangle(rect, eventData.position, cameraMain, out out_point))
        {
            // BuildItem runs as a listener of this event, so the marker is created through the
            // event rather than by a direct call.
            GameEvents.AnswerBuildEvent.Invoke(out_point);
        }
        InteractionController.Hide();
    }

    private void BuildItem(Vector2 anchoredPosition)
    {
        AnswerEditor answer = Instantiate(correct, container);
        int id;
        // Freed ids are reused smallest first, and the counter grows only when none are free.
        // Example: markers 1, 2 and 3 exist and 2 is removed; the next marker gets 2 and the one
        // after gets 4.
        if(!GetAnswerId(out id)){
            id = ++answerId;
        }
        answer.Init(id, container, anchoredPosition);
        answer.SetImage(0f, Singleton<LoadAssetManager>.Instance.GetCorrectColor());
        answers.Add(new AnswerItem { id = id, rect = answer.GetRectTransform() });
        buildCout++;
    }

    public List<AnswerItem> getAnswers()
    {
        return answers;
    }

    public void SetPermission(int value)
    {
        permission = value;
    }

    private void OnRemove(int id){
        // The id is released before the lookup, so GetAnswerId can hand it to the next marker.
        idleList.Add(id);
        AnswerItem item = answers.Find(p => p.id == id);
        Destroy(item.rect.gameObject);
        answers.Remove(item);
        buildCout--;
    }

    private bool GetAnswerId(out int v)
    {
        if (idleList.Count > 0)
        {
            v = idleList.Min();
            idleList.Remove(v);
            return true;
        }
        v = 0;
        return false;
    }
}
