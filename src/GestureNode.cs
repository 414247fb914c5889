/*
 * Pairs a cell with its grid id and a connected flag, which OperationStep checks before adding a
 * cell to a path. cellPos reads the cell's current world position.
 */
using UnityEngine;

public class GestureNode{
  public bool isConnected;

  public Vector2Int id;

  public GestureCodeCell cell;

  public Vector3 cellPos => cell.transform.position;

  public GestureNode(GestureCodeCell cell, Vector2Int id){
    this.cell = cell;
    this.id = id;
  }

  public void Selected(){
    isConnected = true;
    cell.Selected();
  }

  public void Release(){
    isConnected = false;
    cell.Release();
  }
}
