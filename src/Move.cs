/*
 * Holds one named group of candidate board squares for a piece, with check flags.
 */
using System.Collections.Generic;
using UnityEngine;

public class Move
{

    public int MoveX { get; set; }
    public int MoveY { get; set; }
    public string moveName;
    public bool isChecking;
    public bool willBeChecking;
    public List<Vector3> moves = new List<Vector3>();
}
