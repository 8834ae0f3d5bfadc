/*
 * Builds a rook's move options by scanning its four straight rays on the 8x8
 * BoardManger.Instance.Chessmans grid, with one Move per ray and board column and row stored in a
 * Vector3's x and z. Each ray adds empty squares until the edge or the first occupied square. That
 * square is added when it holds an opposing piece, and flags isChecking when that piece is a King.
 * Pieces in cms add their square and set willBeChecking, and the scan passes through cm instead of
 * stopping.
 */
using System.Collections.Generic;
using UnityEngine;


public class Rook : Chessman
{
    /// <summary>
    /// Returns Moves in the order right, left, up, down, with empty ones removed. A rook whose four
    /// neighbours are all its own pieces, none of them cm or in cms, gets an empty list.
    /// </summary>
    public override List<Move> PossibleMove(Chessman cm, List<Chessman> cms)
    {
        Move left = new Move();
        Move right = new Move();
        Move down = new Move();
        Move up = new Move();
        List<Move> movesList = new List<Move>();

        right.moveName = "Right";
        left.moveName = "Left";
        up.moveName = "Up";
        down.moveName = "Down";

        //Right
        int i = CurrentX;
        // Example: rook on (0,0), own pawn on (3,0), pawn not cm and not in cms. i = 1 and 2 add
        // (1,0,0) and (2,0,0); at 3 the pawn is the same colour, so nothing is added and the ray
        // ends.
        while (true)
        {
            i++;
            if (i >= 8)
                break;
            Chessman moveChess = BoardManger.Instance.Chessmans[i, CurrentY];
            if (moveChess == null)
            {
                Vector3 newMove = new Vector3(i, 0, CurrentY);
                right.moves.Add(newMove);
            }
            else
            {
                if (cms != null && cms.Contains(moveChess))
                {
                    Vector3 newMove = new Vector3(i, 0, CurrentY);
                    right.moves.Add(newMove);
                    right.willBeChecking = true;
                }
                // Opposing colour and membership in cms are tested separately, so a square that
                // matches both is added twice.
                if (moveChess.isWhite != isWhite)
                {
                    Vector3 newMove = new Vector3(i, 0, CurrentY);
                    right.moves.Add(newMove);
                    // Only an exact King type sets isChecking; the square is added first either
                    // way.
                    if (moveChess.GetType() == typeof(King))
                    {
                        right.isChecking = true;
                    }
                }
                // Stopping on every occupied square except cm's lets a ray be read as if cm had
                // left its square.
                if (moveChess != cm)
                    break;
            }
        };
        
        //Left
        int j = CurrentX;
        // Mirror of the right ray, walking the column index down to 0.
        while (true)
        {
            j--;
            if (j < 0)
                break;
            Chessman moveChess = BoardManger.Instance.Chessmans[j, CurrentY];
            if (moveChess == null)
            {
                Vector3 newMove = new Vector3(j, 0, CurrentY);
                left.moves.Add(newMove);
            }
            else
            {
                if (cms != null && cms.Contains(moveChess))
                {
                    Vector3 newMove = new Vector3(j, 0, CurrentY);
                    left.moves.Add(newMove);
                    left.willBeChecking = true;
                }
                if (moveChess.isWhite != isWhite)
                {
                    Vector3 newMove = new Vector3(j, 0, CurrentY);
                    left.moves.Add(newMove);
                    if (moveChess.GetType() == typeof(King))
                    {
                        left.isChecking = true;
                    }
                }
                if (moveChess != cm)
                    break;
            }
        };

        //Up
        int k = CurrentY;
        // Walks the row index up to 7 along the rook's column.
        while (true)
        {
            k++;
            if (k >= 8)
                break;
            Chessman moveChess = BoardManger.Instance.Chessmans[CurrentX, k];
            if (moveChess == null)
            {
                Vector3 newMove = new Vector3(CurrentX, 0, k);
                up.moves.Add(newMove);
            }
            else
            {
                if (cms != null && cms.Contains(moveChess))
                {
                    Vector3 newMove = new Vector3(CurrentX, 0, k);
                    up.moves.Add(newMove);
                    up.willBeChecking = true;
                }
                if (moveChess.isWhite != isWhite)
                {
                    Vector3 newMove = new Vector3(CurrentX, 0, k);
                    up.moves.Add(newMove);
                    if (moveChess.GetType() == typeof(King))
                    {
                        up.isChecking = true;
                    }
                }
                if (moveChess != cm)
                    break;
            }
        };

        //Down
        int l = CurrentY;
        // Walks the row index down to 0 along the rook's column.
        while (true)
        {
            l--;
            if (l < 0)
                break;
            Chessman moveChess = BoardManger.Instance.Chessmans[CurrentX, l];
            if (moveChess == null)
            {
                Vector3 newMove = new Vector3(CurrentX, 0, l);
                down.moves.Add(newMove);
            }
            else
            {
                if (cms != null && cms.Contains(moveChess))
                {
                    Vector3 newMove = new Vector3(CurrentX, 0, l);
                    down.moves.Add(newMove);
                    down.willBeChecking = true;
                }
                if (moveChess.isWhite != isWhite)
                {
                    Vector3 newMove = new Vector3(CurrentX, 0, l);
                    down.moves.Add(newMove);
                    if (moveChess.GetType() == typeof(King))
                    {
                        down.isChecking = true;
                    }
                }
                if (moveChess != cm)
                    break;
            }
        };

        movesList.Add(right);
        movesList.Add(left);
        movesList.Add(up);
        movesList.Add(down);
        // Removing from the end keeps the indices of unvisited entries stable while RemoveAt
        // shifts the list.
        for (int index = movesList.Count - 1; index >= 0; index--)
        {
            if (movesList[index].moves.Count == 0)
                movesList.RemoveAt(index);
        }
        return movesList;
    }
}
