/*
 * Records one drag gesture. checkNode is the newest cell and the stack holds the earlier ones,
 * newest on top. IsMatch walks answers backwards from the newest cell, and GetConnectPoint returns
 * the cells oldest first for the line.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class OperationStep {
  private bool isPossible;
  private List<Vector2Int> answers;

  private GestureNode checkNode;
  private Stack<GestureNode> connectNodes;

  public OperationStep(bool isPossible, List<Vector2Int> answers){
    this.isPossible = isPossible;
    this.answers = answers;
    connectNodes = new Stack<GestureNode>();
  }

  public void UpdateNode(GestureNode node){
    if (connectNodes.Count == 0){
      if (checkNode != null){
        checkNode.Selected();
        connectNodes.Push(checkNode);
      }

      checkNode = node;
      node.Selected();
      return;
    }

    // Once the path holds two cells, cells already in it are skipped.
    if (!node.isConnected){
      node.Selected();
      connectNodes.Push(checkNode);
      checkNode = node;
    }
  }

  public bool IsMatch(){
    if (!isPossible) return false;
    if (connectNodes.Count != answers.Count) return false;
    // For the default path (0,2),(0,1),(1,1),(2,1),(2,0),(1,0), stepping back from (1,0) by left
    // gives (2,0), the stack's top, and so on down to (0,2).
    Vector2Int id = checkNode.id;
    List<GestureNode> nodes = connectNodes.ToList();
    for (int i = answers.Count - 1; i >= 0; i--){
      id -= answers[i];
      if (id != nodes[answers.Count - 1 - i].id){
        return false;
      }
    }

    return true;
  }

  public void Release(){
    // checkNode is set here because the dialog calls UpdateNode right after creating a step.
    checkNode.Release();
    while (connectNodes.Count > 0){
      connectNodes.Pop().Release();
    }
  }

  public List<Vector3> GetConnectPoint(){
    // Stack enumeration runs newest first, so the list is reversed before the head is appended.
    List<GestureNode> nodes = connectNodes.ToList();
    nodes.Reverse();
    nodes.Add(checkNode);
    return nodes.ConvertAll(x => {
      Vector3 pos = x.cellPos;
      pos.z = 0;
      return pos;
    });
  }
}
