using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Base for all pieces. CurrentX and CurrentY must match the piece's index in
/// BoardManger.Chessmans.
/// </summary>
public abstract class Chessman : MonoBehaviour
{
    public bool isWhite; // Link to set white/black
    public int id; // online
    public int CurrentX { set; get; } // X Chessmans[X, Y]
    public int CurrentY { set; get; } // Y

    public void SetPosition (int x , int y)
    {
        CurrentX = x;
        CurrentY = y;
    }

    /// <summary>
    /// cm and cms are passed in by the king-safety code. BoardManger also calls this with both
    /// null.
    /// </summary>
    public virtual List<Move>PossibleMove (Chessman cm, List<Chessman> cms) // gets passed to all classes inheriting from chessman, returns empty list for chessman that don't implement this method
    {
        return new List<Move>();
    }


}
