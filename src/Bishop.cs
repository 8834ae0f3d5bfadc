/*
 * Generates bishop moves by walking the four diagonals from the piece's square and grouping the
 * reachable squares into one named Move per direction. Each walk reads
 * BoardManger.Instance.Chessmans. A direction is marked isChecking when it reaches an enemy King,
 * and willBeChecking when it reaches a piece listed in cms. Directions that end up with no squares
 * are dropped from the result.
 */
using System.Collections.Generic;
using UnityEngine;

public class Bishop : Chessman
{
    /// <summary>
    /// Each loop steps one square at a time, adds empty squares, and stops at the first occupied
    /// square other than cm. A square holding cm is added only if cm is in cms or has the other
    /// colour, and the walk carries on past it. Board (x, y) maps to Vector3(x, 0, y).
    /// </summary>
    public override List<Move> PossibleMove(Chessman cm, List<Chessman> cms)
    {
        #region Decleration

        Chessman tempCM;

        Move upRightMove = new Move();
        Move upLeftMove = new Move();
        Move downRightMove = new Move();
        Move downLeftMove = new Move();

        List<Move> moves = new List<Move>();

        upRightMove.moveName = "upRight";
        upLeftMove.moveName = "upLeft";
        downRightMove.moveName = "downRight";
        downLeftMove.moveName = "downLeft";

        #endregion

        #region Up Left Move

        int tmpX = CurrentX;
        int tmpY = CurrentY;

        while (true)
        {
            tmpX--;
            tmpY++;

            // Stops at the board edge, where indices run 0 to 7. For example, from (2,5) the
            // up-left walk visits (1,6) and (0,7), then (-1,8) ends it.
            if (tmpX < 0 || tmpY >= 8)
                break;

            tempCM = BoardManger.Instance.Chessmans[tmpX, tmpY];

            if (tempCM == null)
            {
                upLeftMove.moves.Add(new Vector3(tmpX, 0, tmpY));
            }
            else
            {
                // A piece in cms is added as a target whatever its colour, and the direction is
                // flagged willBeChecking.
                if (cms != null && cms.Contains(tempCM))
                {
                    upLeftMove.moves.Add(new Vector3(tmpX, 0, tmpY));
                    upLeftMove.willBeChecking = true;
                }

                // Enemy pieces can be captured, so their square is included. An own piece ends the
                // ray without being added unless it is in cms.
                if (isWhite != tempCM.isWhite)
                {
                    if (tempCM.GetType() == typeof(King))
                        upLeftMove.isChecking = true;

                    upLeftMove.moves.Add(new Vector3(tmpX, 0, tmpY));
                }

                // Only cm is passed over, so squares behind it are still scanned.
                if (tempCM != cm)
                    break;

            }

        }

        #endregion

        #region Up Right Move
        tmpX = CurrentX;
        tmpY = CurrentY;

        while (true)
        {
            tmpX++;
            tmpY++;
            if (tmpX >= 8 || tmpY >= 8)
                break;

            tempCM = BoardManger.Instance.Chessmans[tmpX, tmpY];

            if (tempCM == null)
            {
                upRightMove.moves.Add(new Vector3(tmpX, 0, tmpY));
            }
            else
            {
                if (cms != null && cms.Contains(tempCM))
                {
                    upRightMove.moves.Add(new Vector3(tmpX, 0, tmpY));
                    upRightMove.willBeChecking = true;
                }

                if (isWhite != tempCM.isWhite)
                {
                    if (tempCM.GetType() == typeof(King))
                        upRightMove.isChecking = true;

                    upRightMove.moves.Add(new Vector3(tmpX, 0, tmpY));
                }
                if (tempCM != cm)
                    break;
            }


        }

        #endregion

        #region Down Left Move
        tmpX = CurrentX;
        tmpY = CurrentY;
        while (true)
        {
            tmpX--;
            tmpY--;
            if (tmpX < 0 || tmpY < 0)
                break;

            tempCM = BoardManger.Instance.Chessmans[tmpX, tmpY];

            if (tempCM == null)
            {
                downLeftMove.moves.Add(new Vector3(tmpX, 0, tmpY));
            }
            else
            {
                if (cms != null && cms.Contains(tempCM))
                {
                    downLeftMove.moves.Add(new Vector3(tmpX, 0, tmpY));
                    downLeftMove.willBeChecking = true;
                }

                if (isWhite != tempCM.isWhite)
                {
                    if (tempCM.GetType() == typeof(King))
                        downLeftMove.isChecking = true;

                    downLeftMove.moves.Add(new Vector3(tmpX, 0, tmpY));
                }
                if (tempCM != cm)
                    break;
            }


        }
        #endregion

        #region Down Right Move
        tmpX = CurrentX;
        tmpY = CurrentY;
        while (true)
        {
            tmpX++;
            tmpY--;

            if (tmpX >= 8 || tmpY < 0)
                break;

            tempCM = BoardManger.Instance.Chessmans[tmpX, tmpY];

            if (tempCM == null)
            {
                downRightMove.moves.Add(new Vector3(tmpX, 0, tmpY));
            }
            else
            {
                if (cms != null && cms.Contains(tempCM))
                {
                    downRightMove.moves.Add(new Vector3(tmpX, 0, tmpY));
                    downRightMove.willBeChecking = true;
                }
                if (isWhite != tempCM.isWhite)
                {
                    if (tempCM.GetType() == typeof(King))
                        downRightMove.isChecking = true;

                    downRightMove.moves.Add(new Vector3(tmpX, 0, tmpY));
                }
                if (tempCM != cm)
                    break;
            }


        }
        #endregion

        moves.Add(upLeftMove);
        moves.Add(upRightMove);
        moves.Add(downLeftMove);
        moves.Add(downRightMove);

        // Counting down keeps RemoveAt from shifting entries not yet checked. For example, a
        // bishop in a corner keeps only one direction.
        for (int i = moves.Count - 1; i >= 0; i--)
        {
            if (moves[i].moves.Count == 0)
                moves.RemoveAt(i);
        }

        return moves;
    }
}
