/*
 * Runs a 3 by 3 gesture-lock puzzle. Dragging over cells adds them to an OperationStep, which the
 * line renderer draws with a trailing segment to the pointer. Releasing the drag checks the path
 * against formatAnswers and either finishes the game or clears the selection. answers, written as
 * merged moves, feeds only the tip text and the hint hand, which grows by one move per Hint call.
 * With the defaults, both lists trace the same route.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class GestureCodeDialogContext: MiniGameDialogContext{}

public class GestureCodeDialog : CMiniGameDialog, IBeginDragHandler, IDragHandler, IEndDragHandler {
  [SerializeField]
  private Text tipText;

  [SerializeField]
  private GestureCodeCell cellPrefab;

  [SerializeField]
  private RectTransform content;

  [SerializeField]
  private Image hintHand;

  [SerializeField]
  private LineRenderer lineRenderer;

  private const int codeCount = 9;

  private int grid;

  private OperationStep operationStep;

  private GestureNode[,] nodes;

  private List<GestureNode> hintNodes;
  
  private Vector3[] lastConnectPoints;

  private Sequence hintHandTween;

  private Camera mainCamera;

  private GameObject lastConnectObj;

  private float threshold = 0.5f;

  /// <summary>
  /// These are the unit steps the drawn path is matched against. y grows upward, so down means
  /// south.
  /// </summary>
  public List<Vector2Int> formatAnswers = new List<Vector2Int>(){
      Vector2Int.down, Vector2Int.right, Vector2Int.right, Vector2Int.down, Vector2Int.left
  };

  /// <summary>
  /// The same route with straight runs merged, such as right*2 for two right steps.
  /// </summary>
  public List<Vector2Int> answers = new List<Vector2Int>(){
      Vector2Int.down, Vector2Int.right * 2, Vector2Int.down, Vector2Int.left
  };

  public static void ShowDialog(bool isMatch = false, Action finishCallBack = null) {
    DialogUtil.ShowDialogWithContext<MiniGameDialogContext>("GestureCodeDialog", new MiniGameDialogContext() {
        isMatched = isMatch, finishCallback = finishCallBack
    });
  }

  protected override void ReadyPlay(){
    base.ReadyPlay();
    LoadGestureCodes();
    InitTip();
    mainCamera = Camera.main;
    hintNodes = new List<GestureNode>();
  }

  private void OnDestroy(){
    hintHandTween?.Kill();
  }

  private void InitTip() {
    StringBuilder stringBuilder = new StringBuilder();
    answers.ForEach(x => {
      stringBuilder.Append(GetTipContext(x) + " ");
    });
    tipText.text = stringBuilder.ToString();
  }

  private void LoadGestureCodes(){
    grid = (int)Mathf.Sqrt(codeCount);
    nodes = new GestureNode[grid, grid];
    // Rows are created from the top down and left to right, so sibling order follows reading order
    // while ids keep y growing upward.
    for (int y = nodes.GetLength(1) - 1; y >= 0; y--){
      for (int x = 0; x < nodes.GetLength(0); x++){
        GestureCodeCell cell = Instantiate(cellPrefab, content);
        // Copies are needed because the lambda would otherwise capture the shared loop variables
        // and see their final values.
        int tempX = x;
        int tempY = y;
        cell.gameObject.SetActive(true);
        cell.Init(() => { OnPointEnterEvent(new Vector2Int(tempX, tempY)); });
        nodes[x, y] = new GestureNode(cell, new Vector2Int(x, y));
      }
    }
  }

  /// <summary>
  /// Turns one move into a compass tip: right*2 gives E2 and down gives S1, so the default tip
  /// reads S1 E2 S1 W1. x is checked before y.
  /// </summary>
  private string GetTipContext(Vector2Int answer){
    if (answer.x != 0){
      string context = answer.x > 0 ? "E" : "W";
      return $"{context}{Mathf.Abs(answer.x)}";
    }

    if (answer.y != 0){
      string context = answer.y > 0 ? "N" : "S";
      return $"{context}{Mathf.Abs(answer.y)}";
    }

    return null;
  }

  private void OnPointEnterEvent(Vector2Int id){
    StopHintAnimation();
    // 检验当前节点是否创建
    CheckOperationStep(id);
    // 更新节点
    operationStep.UpdateNode(nodes[id.x, id.y]);
    // 获取已完成的连接中心点
    lastConnectPoints = operationStep.GetConnectPoint().ToArray();
    // 连线
    SetLinePos(lastConnectPoints);
  }

  /// <summary>
  /// Feasibility is judged once, from the first cell of a gesture. From the top-left (0,2) the unit
  /// steps stay in the grid, but from (1,2) the third step reaches (3,1), so that gesture can never
  /// match.
  /// </summary>
  private void CheckOperationStep(Vector2Int id){
    if (operationStep == null){
      lastConnectPoints = null;
      bool isPossible = IsPossibleConnect(id, formatAnswers);
      operationStep = new OperationStep(isPossible, formatAnswers);
    }
  }

  public void OnBeginDrag(PointerEventData eventData){ }

  public void OnDrag(PointerEventData eventData){
    // If the pointer moves more than half a pixel on either axis, the line is redrawn with an
    // extra point at the pointer, flattened to z 0 like the cell points.
    if (Mathf.Abs(eventData.delta.x) > threshold || Mathf.Abs(eventData.delta.y) > threshold){
      if (lastConnectPoints != null && lastConnectPoints.Length != 0){
        List<Vector3> tempPoints = lastConnectPoints.ToList();
        Vector3 mousePoint = mainCamera.ScreenToWorldPoint(Input.mousePosition);
        mousePoint.z = 0;
        tempPoints.Add(mousePoint);
        SetLinePos(tempPoints.ToArray());
      }
    }

    GameObject hitObj = eventData.pointerCurrentRaycast.gameObject;
    // lastConnectObj stops a cell from being reported again each frame while the pointer stays on
    // it.
    if (hitObj == null || !hitObj.name.Contains("GestureCodeCell") || hitObj == lastConnectObj) return;
    lastConnectObj = hitObj;
    GestureCodeCell cell = lastConnectObj.GetComponent<GestureCodeCell>();
    if (cell != null){
      cell.OnPointerEnter();
    }
  }

  public void OnEndDrag(PointerEventData eventData){
    ClearLine();
    if (operationStep == null) return;
    if (operationStep.IsMatch()){
      GameFinish();
    }
    else{
      // A wrong path deselects its cells so the next drag starts a fresh step.
      Release();
    }
  }

  private void Release(){
    operationStep?.Release();
    operationStep = null;
    lastConnectPoints = null;
    lastConnectObj = null;
  }

  protected override void GameFinish(){
    base.GameFinish();
    Release();
    ClearLine();
    lastConnectPoints = null;
  }

  private bool IsPossibleConnect(Vector2Int id, List<Vector2Int> answers){
    foreach (Vector2Int answer in answers){
      id += answer;
      if (id.x < 0 || id.x >= grid || id.y < 0 || id.y >= grid){
        return false;
      }
    }

    return true;
  }

  public void Hint(){
    // Each call adds one move. With four answers, four calls show the full five-cell path, and
    // later calls return here.
    if (hintNodes.Count > formatAnswers.Count || hintNodes.Count > answers.Count) return;
    if (hintNodes.Count == 0){
      GestureNode startNode = GetPossibleNode();
      if (startNode != null){
        hintNodes.Add(startNode);
      }
    }

    // With the defaults, the start is (0,2) and the hint walks to (0,1), (2,1), (2,0) and then
    // (1,0).
    Vector2Int id = hintNodes.Last().id + answers[hintNodes.Count - 1];
    hintNodes.Add(nodes[id.x, id.y]);
    PlayHintAnimation();
  }

  private void StopHintAnimation(){
    hintHandTween?.Kill();
    hintHand.gameObject.SetActive(false);
  }

  private void PlayHintAnimation(){
    StopHintAnimation();
    hintHandTween = DOTween.Sequence();
    Vector3[] path = hintNodes.ConvertAll(x => x.cellPos).ToArray();
    hintHand.transform.position = path.First();
    hintHand.gameObject.SetActive(true);
    UnityUtil.SetAlpha(hintHand, 1f);
    // The hand spends path.Length + 0.5 seconds on the path, such as 2.5s for two cells, then
    // fades, waits and repeats until StopHintAnimation kills it.
    hintHandTween.Append(hintHand.rectTransform.DOPath(path, path.Length + 0.5f, PathType.Linear, PathMode.Full3D));
    hintHandTween.Append(hintHand.DOFade(0f, 0.3f));
    hintHandTween.AppendInterval(1.5f);
    hintHandTween.SetLoops(-1);
  }

  private GestureNode GetPossibleNode(){
    // A two-dimensional array is enumerated with y varying fastest, so (0,0) and (0,1) fail before
    // (0,2) fits.
    foreach (GestureNode node in nodes){
      if (IsPossibleConnect(node.id, formatAnswers)){
        return node;
      }
    }

    return null;
  }

  private void SetLinePos(Vector3[] pos){
    lineRenderer.positionCount = pos.Length;
    lineRenderer.SetPositions(pos);
  }

  private void ClearLine(){
    lineRenderer.positionCount = 0;
  }
}
