/*
 * Builds a queen's move options by scanning the eight straight and diagonal rays from its square
 * on the 8x8 BoardManger.Instance.Chessmans grid, with one Move per ray named by its direction.
 * Board column and row map to a Vector3's x and z, with y always 0. A ray adds empty squares and
 * stops at the first occupied one. It adds that square when it holds an opposing piece, and flags
 * isChecking when that piece is a King. Squares holding a piece in cms are added with
 * willBeChecking set, and the scan keeps going past cm instead of stopping there.
 */
using System.Collections.Generic;
using UnityEngine;

public class Queen : Chessman {

    /// <summary>
    /// cm and cms may be null; with both null this is a plain ray scan. Rays that found no squares
    /// are dropped, so the result holds zero to eight Moves, in the order up, up-left, left,
    /// down-left, down, down-right, right, up-right.
    /// </summary>
    public override List<Move> PossibleMove(Chessman cm, List<Chessman> cms)
    {
        Move up = new Move();
        Move left = new Move();
        Move upleft = new Move();
        Move down = new Move();
        Move downright = new Move();
        Move downleft = new Move();
        Move right = new Move();
        Move upright = new Move();
        List<Move> movesList = new List<Move>();
        upright.moveName = "upRight";
        upleft.moveName = "upLeft";
        downright.moveName = "downRight";
        downleft.moveName = "downLeft";
        right.moveName = "Right";
        left.moveName = "Left";
        up.moveName = "Up";
        down.moveName = "Down";


        //Right
        int i = CurrentX;
        // Example: from (3,3) with an opposing piece on (5,3), i takes 4 then 5, adding (4,0,3)
        // and (5,0,3). The capture square is added and the loop breaks before reaching 6.
        while (true)
        {
            i++;
            // Stops before indexing past column 7, the board's last column.
            if (i >= 8)
                break;
            Chessman moveChess = BoardManger.Instance.Chessmans[i, CurrentY];
            // An empty square is always reachable, so it is added and the ray goes on.
            if (moveChess == null)
            {
                Vector3 newMove = new Vector3(i, 0, CurrentY);
                right.moves.Add(newMove);
            }
            else
            {
                // This check and the colour check below are independent, so an opposing piece that
                // is also in cms adds its square twice to the same Move.
                if (cms != null && cms.Contains(moveChess))
                {
                    Vector3 newMove = new Vector3(i, 0, CurrentY);
                    right.moves.Add(newMove);
                    right.willBeChecking = true;
                }
                // A same-colour piece blocks the ray without adding its square, unless it is in
                // cms.
                if (moveChess.isWhite != isWhite)
                {
                    // This is an exact type comparison, so only an object whose runtime type is
                    // King itself sets isChecking.
                    if (moveChess.GetType() == typeof(King))
                    {
                        right.isChecking = true;
                    }
                    Vector3 newMove = new Vector3(i, 0, CurrentY);
                    right.moves.Add(newMove);
                }
                // Any occupied square ends the ray except cm's. The scan continues behind cm as if
                // that square were empty, having added it only if one of the checks above matched.
                if (moveChess != cm)
                    break;
            }
        };

        //Left
        int j = CurrentX;
        // Same rules as the ray to the right, walking the column index down to 0.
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
                    if (moveChess.GetType() == typeof(King))
                    {
                        left.isChecking = true;
                    }
                    Vector3 newMove = new Vector3(j, 0, CurrentY);
                    left.moves.Add(newMove);
                }
                if (moveChess != cm)
                    break;
            }
        };

        //Up
        int k = CurrentY;
        // Walks the row index up to 7 along the queen's column, with the same stopping rules.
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
                    if (moveChess.GetType() == typeof(King))
                    {
                        up.isChecking = true;
                    }
                    Vector3 newMove = new Vector3(CurrentX, 0, k);
                    up.moves.Add(newMove);
                }
                if (moveChess != cm)
                    break;
            }
        };

        //Down
        int l = CurrentY;
        // Walks the row index down to 0 along the queen's column.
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
                    if (moveChess.GetType() == typeof(King))
                    {
                        down.isChecking = true;
                        Debug.Log("down is checking");
                    }
                    Vector3 newMove = new Vector3(CurrentX, 0, l);
                    down.moves.Add(newMove);
                }
                if (moveChess != cm)
                    break;
            }
        };

        //UpLeft
        int m = CurrentX, n = CurrentY;
        // Diagonal rays step both indices on each pass. From (3,3) this visits (2,4), (1,5) and
        // (0,6), then m reaches -1 and the loop ends.
        while (true)
        {
            m--;
            n++;
            // Both indices are checked because either one may leave the board first, depending on
            // the starting square.
            if (m < 0 || n >= 8)
                break;
            Chessman moveChess = BoardManger.Instance.Chessmans[m, n];
            if (moveChess == null)
            {
                Vector3 newMove = new Vector3(m, 0, n);
                upleft.moves.Add(newMove);
            }
            else
            {
                if (cms != null && cms.Contains(moveChess))
                {
                    Vector3 newMove = new Vector3(m, 0, n);
                    upleft.moves.Add(newMove);
                    upleft.willBeChecking = true;
                }
                if (isWhite != moveChess.isWhite)
                {
                    if (moveChess.GetType() == typeof(King))
                    {
                        upleft.isChecking = true;
                    }
                    Vector3 newMove = new Vector3(m, 0, n);
                    upleft.moves.Add(newMove);
                }
                if (moveChess != cm)
                    break;
            }
        };

        //UpRight
        int o = CurrentX, p = CurrentY;
        // Both indices grow; the ray ends when either one reaches 8.
        while (true)
        {
            o++;
            p++;
            if (o >= 8 || p >= 8)
                break;
            Chessman moveChess = BoardManger.Instance.Chessmans[o, p];
            if (moveChess == null)
            {
                Vector3 newMove = new Vector3(o, 0, p);
                upright.moves.Add(newMove);
            }
            else
            {
                if (cms != null && cms.Contains(moveChess))
                {
                    Vector3 newMove = new Vector3(o, 0, p);
                    upright.moves.Add(newMove);
                    upright.willBeChecking = true;
                }
                if (isWhite != moveChess.isWhite)
                {
                    if (moveChess.GetType() == typeof(King))
                    {
                        upright.isChecking = true;
                    }
                    Vector3 newMove = new Vector3(o, 0, p);
                    upright.moves.Add(newMove);
                }
                if (moveChess != cm)
                    break;
            }
        };

        //DownLeft
        int q = CurrentX, r = CurrentY;
        // Both indices shrink; the ray ends when either one drops below 0.
        while (true)
        {
            q--;
            r--;
            if (q < 0 || r < 0)
                break;
            Chessman moveChess = BoardManger.Instance.Chessmans[q, r];
            if (moveChess == null)
            {
                Vector3 newMove = new Vector3(q, 0, r);
                downleft.moves.Add(newMove);
            }
            else
            {
                if (cms != null && cms.Contains(moveChess))
                {
                    Vector3 newMove = new Vector3(q, 0, r);
                    downleft.moves.Add(newMove);
                    downleft.willBeChecking = true;
                }
                if (isWhite != moveChess.isWhite)
                {
                    if (moveChess.GetType() == typeof(King))
                    {
                        downleft.isChecking = true;
                    }
                    Vector3 newMove = new Vector3(q, 0, r);
                    downleft.moves.Add(newMove);
                }
                if (moveChess != cm)
                    break;
            }
        };

        //DownRight
        int s = CurrentX, t = CurrentY;
        // The column grows while the row shrinks, so each bound is tested on its own side.
        while (true)
        {
            s++;
            t--;
            if (s >= 8 || t < 0)
                break;
            Chessman moveChess = BoardManger.Instance.Chessmans[s, t];
            if (moveChess == null)
            {
                Vector3 newMove = new Vector3(s, 0, t);
                downright.moves.Add(newMove);
            }
            else
            {
                if (cms != null && cms.Contains(moveChess))
                {
                    Vector3 newMove = new Vector3(s, 0, t);
                    downright.moves.Add(newMove);
                    downright.willBeChecking = true;
                }
                if (isWhite != moveChess.isWhite)
                {
                    if (moveChess.GetType() == typeof(King))
                    {
                        downright.isChecking = true;
                    }
                    Vector3 newMove = new Vector3(s, 0, t);
                    downright.moves.Add(newMove);
                }
                if (moveChess != cm)
                    break;
            }
        };
        // Callers receive the Moves in this order, after the empty ones are removed below.
        movesList.Add(up);
        movesList.Add(upleft);
        movesList.Add(left);
        movesList.Add(downleft);
        movesList.Add(down);
        movesList.Add(downright);
        movesList.Add(right);
        movesList.Add(upright);
        // Walking backwards means RemoveAt only shifts entries that were already checked, so no
        // Move is skipped.
        for (int index = movesList.Count - 1; index >= 0; index--)
        {
            if (movesList[index].moves.Count == 0)
                movesList.RemoveAt(index);
        }
        return movesList;
    }

}
