using System.Collections.Generic;
using UnityEngine;

public class Pawn : Chessman
{
    //Find where the pawn can go
    public override List<Move> PossibleMove(Chessman cm, List<Chessman> cms)
    {
        Chessman c, c2; //Stores the chessman we encounter
        
        Move forward = new Move(); //General move
        forward.moveName = "Forward";
        Move forwardLeft = new Move();
        forwardLeft.moveName = "ForwardLeft";
        Move forwardRight = new Move();
        forwardRight.moveName = "ForwardRight";

        List<Move> moves = new List<Move>();
    
        Vector3 move;
        

        //For White
        if (isWhite)
        {
            //Left Move
            if (CurrentX != 0 && CurrentY != 7)
            {
                c = BoardManger.Instance.Chessmans[CurrentX - 1, CurrentY + 1];

                //If cms is not null send information
                if (cms != null)
                {
                    move = new Vector3(CurrentX - 1, 0, CurrentY + 1);
                    forwardLeft.moves.Add(move);
                    forwardLeft.willBeChecking = true;
                }
                //If there is a chessman on the left top and it's not white add it to the moves
                if (c != null && !c.isWhite)
                {
                    move = new Vector3(CurrentX - 1, 0, CurrentY + 1);
                    forwardLeft.moves.Add(move);

                    //If the chess type is a king on the tile - 'Check'
                    if (c.GetType() == typeof(King))
                    {
                        forwardLeft.isChecking = true;
                    }
                }
            }

            //Right Move
            if (CurrentX != 7 && CurrentY != 0)
            {
                c = BoardManger.Instance.Chessmans[CurrentX + 1, CurrentY + 1];

                //If cms is not null send information
                if (cms != null)
                {
                    move = new Vector3(CurrentX + 1, 0, CurrentY + 1);
                    forwardRight.moves.Add(move);
                    forwardRight.willBeChecking = true;
                }
                //If there is a chessman on the right top and it's not white add it to the moves
                if (c != null && !c.isWhite)
                {
                    move = new Vector3(CurrentX + 1, 0, CurrentY + 1);
                    forwardRight.moves.Add(move);

                    //If the chess type is a king on the tile - 'Check'
                    if (c.GetType() == typeof(King))
                    {
                        forwardRight.isChecking = true;
                    }
                }
            }
            if (CurrentY != 0)
            {
                //Top Move
                c = BoardManger.Instance.Chessmans[CurrentX, CurrentY + 1];
                //If there's no chessman on top the pawn can move
                if (c == null)
                {
                    move = new Vector3(CurrentX, 0, CurrentY + 1);
                    forward.moves.Add(move);
                }
            }
            // The double step is allowed only from the start rank. For example, a white pawn at
            // (4,1) may reach (4,3) if (4,2) and (4,3) are both empty.
            if (CurrentY == 1)
            {
                //Top double move
                c = BoardManger.Instance.Chessmans[CurrentX, CurrentY + 1];
                c2 = BoardManger.Instance.Chessmans[CurrentX, CurrentY + 2];
                //If there's no chessman in both top pieces the pawn can double move
                if (c == null && c2 == null)
                {
                    move = new Vector3(CurrentX, 0, CurrentY + 2);
                    forward.moves.Add(move);
                }
            }
        }

        //For Black pieces (inverse of above)
        else
        {
            //Left Move
            if (CurrentX != 0 && CurrentY != 7)
            {
                c = BoardManger.Instance.Chessmans[CurrentX - 1, CurrentY - 1];
                if (cms != null)
                {
                    move = new Vector3(CurrentX - 1, 0, CurrentY - 1);
                    forwardLeft.moves.Add(move);
                    forwardLeft.willBeChecking = true;
                }
                if(c != null && c.isWhite){
                    move = new Vector3(CurrentX - 1, 0, CurrentY - 1);
                    forwardLeft.moves.Add(move);
                    if (c.GetType() == typeof(King)){
                        forwardLeft.isChecking = true;

                    }
                }
            }
            //Right Move

            if (CurrentX != 7 && CurrentY != 0)
            {
                c = BoardManger.Instance.Chessmans[CurrentX + 1, CurrentY - 1];
                if (cms != null)
                {
                    move = new Vector3(CurrentX + 1, 0, CurrentY - 1);
                    forwardRight.moves.Add(move);
                    forwardRight.willBeChecking = true;
                }
                if(c != null && c.isWhite){
                    move = new Vector3(CurrentX + 1, 0, CurrentY - 1);
                    forwardRight.moves.Add(move);
                    if (c.GetType() == typeof(King)){
                        forwardRight.isChecking = true;

                    }
                }
            }
            if (CurrentY != 0)
            {
                //Top Move
                c = BoardManger.Instance.Chessmans[CurrentX, CurrentY - 1];
                if (c == null)
                {
                    move = new Vector3(CurrentX, 0, CurrentY - 1);
                    forward.moves.Add(move);
                }
            }
            // Black starts on rank 6 and moves toward y = 0.
            if (CurrentY == 6)
            {
                //Top double move
                c = BoardManger.Instance.Chessmans[CurrentX, CurrentY - 1];
                c2 = BoardManger.Instance.Chessmans[CurrentX, CurrentY - 2];
                if (c == null && c2 == null)
                {
                    move = new Vector3(CurrentX, 0, CurrentY - 2);
                    forward.moves.Add(move);
                }
            }
        }
        
        moves.Add(forward);
        moves.Add(forwardLeft);
        moves.Add(forwardRight);

        //Sometimes there may be a mixed list of full and empty move lists, we want to remove these
        for (int i = moves.Count - 1; i >= 0; i--)
        {
            if (moves[i].moves.Count == 0)
            {
                moves.RemoveAt(i);
            }
        }
        return moves;
    }
}
