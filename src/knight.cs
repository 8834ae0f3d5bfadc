/*
 * Builds a knight's move options from its eight L-shaped jumps on the 8x8
 * BoardManger.Instance.Chessmans grid, with one Move per jump. PossibleMove names each Move, lets
 * KnightMove fill it, and drops the Moves that stayed empty.
 */
using System.Collections.Generic;
using UnityEngine;


public class knight : Chessman
{

    /// <summary>
    /// cm is not read here, because a jump has no path to pass through. Example: a knight on (0,0)
    /// keeps at most two Moves, RightUp to (2,1) and UpRight to (1,2).
    /// </summary>
    public override List<Move> PossibleMove(Chessman cm, List<Chessman> cms)
    {
        Move upleft = new Move();
        Move upright = new Move();
        Move rightup = new Move();
        Move rightdown = new Move();
        Move downleft = new Move();
        Move downright = new Move();
        Move leftup = new Move();
        Move leftdown = new Move();
        List<Move> movesList = new List<Move>();
        upleft.moveName = "UpLeft";
        upright.moveName = "UpRight";
        rightup.moveName = "RightUp";
        rightdown.moveName = "RightDown";
        downleft.moveName = "DownLeft";
        downright.moveName = "DownRight";
        leftup.moveName = "LeftUp";
        leftdown.moveName = "LeftDown";
        KnightMove(CurrentX-1, CurrentY+2, ref upleft , ref cms);
        KnightMove(CurrentX+1, CurrentY+2, ref upright , ref cms);
        KnightMove(CurrentX+2, CurrentY+1, ref rightup , ref cms);
        KnightMove(CurrentX+2, CurrentY-1, ref rightdown , ref cms);
        KnightMove(CurrentX-1, CurrentY-2, ref downleft , ref cms);
        KnightMove(CurrentX+1, CurrentY-2, ref downright , ref cms);
        KnightMove(CurrentX-2, CurrentY+1, ref leftup , ref cms);
        KnightMove(CurrentX-2, CurrentY-1, ref leftdown , ref cms);
        movesList.Add(upleft);
        movesList.Add(upright);
        movesList.Add(rightup);
        movesList.Add(rightdown);
        movesList.Add(downleft);
        movesList.Add(downright);
        movesList.Add(leftup);
        movesList.Add(leftdown);
        for (int i = movesList.Count - 1; i >= 0; i--)
        {
            if (movesList[i].moves.Count == 0)
                movesList.RemoveAt(i);
        }
        return movesList;
    }

    /// <summary>
    /// Off-board targets add nothing, and an empty square is added. An occupied square is added
    /// with willBeChecking when its piece is in cms. It is also added when its piece is the other
    /// colour, setting isChecking if that piece's type is exactly King. A piece that meets both
    /// tests adds the square twice, and a same-colour piece outside cms adds nothing.
    /// </summary>
    public void KnightMove(int x , int y , ref Move m , ref List<Chessman> cms)
    {
            if (x >= 0 && x < 8 && y >= 0 && y < 8)
            {
                Chessman c = BoardManger.Instance.Chessmans[x, y];
                if (c == null)
                {
                    Vector3 newMove = new Vector3(x, 0, y);
                    m.moves.Add(newMove);
                }
                else
                {
                    if (cms != null && cms.Contains(c))
                    {
                        Vector3 newMove = new Vector3(x, 0, y);
                        m.moves.Add(newMove);
                        m.willBeChecking = true;
                    }
                    if (isWhite != c.isWhite)
                    {
                        Vector3 newMove = new Vector3(x, 0, y);
                        m.moves.Add(newMove);
                        if (c.GetType() == typeof(King))
                        {
                            m.isChecking = true;
                        }
                    }
                }
            }
    } 
}
