/*
 * Checks each piece's PossibleMove without a scene. The constructor resets the host and makes a
 * bare BoardManger the static Instance with an empty 8x8 array. Put sets a piece's own position
 * and its slot in that array. Moves flattens the returned move sets into distinct, sorted x,z
 * strings, so their order and repeats do not matter. Tests swap in a fresh array between separate
 * positions.
 */
using System.Linq;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>Each piece's PossibleMove on a board array set up by hand.</summary>
    public class PieceRuleTests
    {
        readonly BoardManger bm;

        public PieceRuleTests()
        {
            Host.Reset();
            bm = new GameObject("Board").AddComponent<BoardManger>();
            BoardManger.Instance = bm;
            bm.Chessmans = new Chessman[8, 8];
        }

        Chessman Put<T>(int x, int y, bool white = true) where T : Chessman
        {
            T piece = new GameObject(typeof(T).Name).AddComponent<T>();
            piece.isWhite = white;
            piece.SetPosition(x, y);
            bm.Chessmans[x, y] = piece;
            return piece;
        }

        static string[] Moves(Chessman c)
            => c.PossibleMove(null, null).SelectMany(m => m.moves).Select(v => $"{v.x},{v.z}").Distinct().OrderBy(s => s).ToArray();

        [Fact]
        public void RayPiecesCoverTheOpenBoard()
        {
            // On an empty board from (3,3), the rook has 7 + 7 squares, the bishop 4 + 3 + 3 + 3,
            // and the queen both sets, 27.
            Assert.Equal(14, Moves(Put<Rook>(3, 3)).Length);
            bm.Chessmans = new Chessman[8, 8];
            Assert.Equal(13, Moves(Put<Bishop>(3, 3)).Length);
            bm.Chessmans = new Chessman[8, 8];
            Assert.Equal(27, Moves(Put<Queen>(3, 3)).Length);
        }

        [Fact]
        public void RaysStopBeforeOwnPiecesAndOnEnemies()
        {
            Put<Pawn>(0, 2);
            Put<Pawn>(2, 0, false);
            Put<Pawn>(2, 2, false);
            // From (0,0) the rook stops at (0,1), before its own pawn on (0,2), and includes the
            // enemy pawn on (2,0).
            Assert.Equal(new[] { "0,1", "1,0", "2,0" }, Moves(Put<Rook>(0, 0)));
            Assert.Equal(new[] { "1,1", "2,2" }, Moves(Put<Bishop>(0, 0)));
            Assert.Equal(new[] { "0,1", "1,0", "1,1", "2,0", "2,2" }, Moves(Put<Queen>(0, 0)));
        }

        [Fact]
        public void KnightJumpsAndStaysOnTheBoard()
        {
            Assert.Equal(new[] { "1,2", "2,1" }, Moves(Put<knight>(0, 0)));
            bm.Chessmans = new Chessman[8, 8];
            Put<Pawn>(5, 2);
            Put<Pawn>(5, 4, false);
            // Of the eight jumps from (3,3), (5,2) holds an own pawn and drops out, while the
            // enemy on (5,4) stays.
            Assert.Equal(new[] { "1,2", "1,4", "2,1", "2,5", "4,1", "4,5", "5,4" }, Moves(Put<knight>(3, 3)));
        }

        [Fact]
        public void KingStepsOneSquareWithinTheBoard()
        {
            Assert.Equal(new[] { "0,1", "1,0", "1,1" }, Moves(Put<King>(0, 0)));
            bm.Chessmans = new Chessman[8, 8];
            Put<Pawn>(3, 4);
            Put<Pawn>(4, 4, false);
            // Seven of eight neighbours: (3,4) holds an own pawn, while the enemy on (4,4) can be
            // taken.
            Assert.Equal(7, Moves(Put<King>(3, 3)).Length);
            Assert.Equal(new[] { "2,6", "2,7", "3,6", "4,6", "4,7" }, Moves(Put<King>(3, 7, false)));
        }

        [Fact]
        public void PawnStepsDoubleStepsAndTakesDiagonally()
        {
            Assert.Equal(new[] { "3,2", "3,3" }, Moves(Put<Pawn>(3, 1)));
            Assert.Equal(new[] { "3,4", "3,5" }, Moves(Put<Pawn>(3, 6, false)));
            // The pawn on (5,2) is off its start rank, so it gets only one step.
            Assert.Equal(new[] { "5,3" }, Moves(Put<Pawn>(5, 2)));

            bm.Chessmans = new Chessman[8, 8];
            Put<Pawn>(3, 2, false);
            Put<Pawn>(2, 2, false);
            Put<Pawn>(4, 2);
            // Blocked ahead by (3,2), the pawn may take black on (2,2) but not its own piece on
            // (4,2).
            Assert.Equal(new[] { "2,2" }, Moves(Put<Pawn>(3, 1)));
            Put<Rook>(1, 0);
            // A black pawn on (0,1) steps to (0,0) or takes the white rook on (1,0).
            Assert.Equal(new[] { "0,0", "1,0" }, Moves(Put<Pawn>(0, 1, false)));
        }
    }
}
