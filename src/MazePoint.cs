/*
 * A maze stop at grid coordinate pos; a move arrives here only if its direction is listed in dirs.
 */
using UnityEngine;

public class MazePoint : MonoBehaviour
{
    public Vector2Int pos;

    public PointDirEnum[] dirs;
}
