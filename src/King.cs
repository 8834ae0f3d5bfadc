using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Returns a single move group with the up to eight adjacent tiles that are empty or hold an enemy.
/// Castling and attack data are not produced.
/// </summary>
public class King : Chessman
{
    public override List<Move> PossibleMove(Chessman cm, List<Chessman> cms) // This calculates possible moves this chessman can make and its position on the chessplane
    {
        Chessman tmp; //Tmp holds the chessman on the tile being checked

        Move m = new Move(); // holds the positions the king can move to
        List<Move> move = new List<Move>(); // the list of move groups that gets returned
        m.moveName = "All King Moves"; // name of the move group

        int i = CurrentX - 1; // start one column to the left of the king
        int j = CurrentY + 1;
        // The top edge is skipped so j stays on the board; i is range-checked for each of the
        // three columns.
        if (CurrentY != 7) // check the three tiles in the row above the king
        { 
            for (int k = 0; k < 3; k++)
            {
                if (i >= 0 && i < 8) // if position exists
                {
                    tmp = BoardManger.Instance.Chessmans[i, j];
                    if (tmp == null) // if empty
                    {
                        Vector3 v = new Vector3(i, 0, j);
                        m.moves.Add(v);
                    }
                    else if (isWhite != tmp.isWhite) // an enemy piece can be taken
                    {
                        Vector3 v = new Vector3(i, 0, j);
                        m.moves.Add(v);
                    }
                }
                i++;
            }
        }
        i = CurrentX - 1; // bottom row
        j = CurrentY - 1;
        if (CurrentY != 0)
        {
            for (int k = 0; k < 3; k++)
            {
                if (i >= 0 && i < 8)
                {
                    tmp = BoardManger.Instance.Chessmans[i, j];
                    if (tmp == null)
                    {
                        Vector3 v = new Vector3(i, 0, j);
                        m.moves.Add(v);
                    }
                    else if (isWhite != tmp.isWhite)
                    {
                        Vector3 v = new Vector3(i, 0, j);
                        m.moves.Add(v);
                    }
                }
                i++;
            }
        }
        if (CurrentX != 0) // tile to the left
        {
            tmp = BoardManger.Instance.Chessmans[CurrentX - 1, CurrentY];
            if (tmp == null)
            {
                Vector3 v = new Vector3(CurrentX - 1, 0, CurrentY);
                m.moves.Add(v);
            } else if (isWhite != tmp.isWhite)
            {
                Vector3 v = new Vector3(CurrentX - 1, 0, CurrentY);
                m.moves.Add(v);
            }

        }
        if (CurrentX != 7)
        {
            tmp = BoardManger.Instance.Chessmans[CurrentX + 1, CurrentY];
            if (tmp == null)
            {
                Vector3 v = new Vector3(CurrentX + 1, 0, CurrentY);
                m.moves.Add(v);
            }
            else if (isWhite != tmp.isWhite)
            {
                Vector3 v = new Vector3(CurrentX + 1, 0, CurrentY);
                m.moves.Add(v);
            } 
        }
        // The king never reports a check, so checking lines come only from other piece types.
        m.isChecking = false;
        move.Add(m);

        return move;

    }
}
