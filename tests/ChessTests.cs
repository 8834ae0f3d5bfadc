/*
 * Plays chess through the example's real scene. Each test reaches a game by scripted commands or
 * StartSinglePlayer, then taps tiles by board coordinate. It checks the highlighted moves, the
 * turn and winner texts and the BoardManger's Chessmans array. Coordinates are (x, y), with
 * white's back rank at y 0 and black's at y 7, so (4,0) is the white king and (4,7) the black one.
 * Move calls alternate white and black, because a tap only selects a piece of the side to move.
 * Arrange rebuilds the board array and the manager's private activeChessman list, which gives
 * positions that would take many moves to reach.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>The chess jobs through the real BoardManger on the example's scene.</summary>
    public class ChessTests : SceneTest
    {
        [Fact]
        public void BoardSpawnsFromTheChosenSkin()
        {
            // SkinRight picks the second skin, whose pieces are named with the prefix Wood. The
            // waits let the menu and the skin slide finish before the next click, and key F spawns
            // the board.
            Do("wait 2.1", "click Play", "click SinglePlayer", "click SkinRight", "wait 1.2", "click Place", "key F", "wait 0.1");
            Chessman[] pieces = Object.FindObjectsOfType<Chessman>();
            Assert.Equal(32, pieces.Length);
            Assert.All(pieces, p => Assert.StartsWith("Wood ", p.name));
            Assert.Equal(64, Object.FindObjectsOfType<ChessPlane>().Length);
            Assert.True(Shown("CP(7,7)"));
            Assert.True(Shown("Wood Board Model(Clone)"));
        }

        [Fact]
        public void TapSelectsOnlyTheSideToMoveAndHighlightsItsMoves()
        {
            StartSinglePlayer();
            // (4,4) is empty and (1,7) is black's knight, so neither tap selects anything while
            // white is to move. The white knight on (1,0) then shows its two jumps, to (0,2) and
            // (2,2).
            Do(Tile(4, 4));
            Assert.Empty(Highlighted());
            Do(Tile(1, 7));
            Assert.Empty(Highlighted());
            Do(Tile(1, 0));
            Assert.Equal(new[] { "0,2", "2,2" }, Highlighted());
        }

        [Fact]
        public void MovesCapturesAndFlipsTheTurn()
        {
            StartSinglePlayer();
            Move(4, 1, 4, 3);
            Assert.Equal("Black turn", TextOf("Turn Text"));
            Assert.True(Shown("Opponent Turn"));
            Assert.Empty(Highlighted());
            Move(3, 6, 3, 4);
            Assert.Equal("White turn", TextOf("Turn Text"));
            Assert.True(Shown("Your Turn"));

            // A tap on a tile that is not highlighted only deselects.
            Move(4, 3, 4, 5);
            // (4,3) to (4,5) is two squares for a pawn that has already moved, so the pawn stays,
            // the selection is dropped and white is still to move.
            Assert.IsType<Pawn>(Board.Chessmans[4, 3]);
            Assert.Null(Board.selectedChessman);
            Assert.True(Board.isWhiteTurn);

            // The white pawn takes diagonally on (3,4). Its old square empties and the taken black
            // pawn is destroyed, leaving 31 Chessman objects.
            Move(4, 3, 3, 4);
            Assert.True(Board.Chessmans[3, 4].isWhite);
            Assert.Null(Board.Chessmans[4, 3]);
            Assert.Equal(31, Object.FindObjectsOfType<Chessman>().Length);
        }

        [Fact]
        public void PawnOnTheLastRankBecomesAQueen()
        {
            StartSinglePlayer();
            // White's h pawn advances, takes on (6,4) and then on (7,5). Black's bishop goes to
            // (6,6) and is taken there. After a black knight move, the pawn takes the rook on
            // (7,7) on the last rank.
            Move(7, 1, 7, 3); Move(6, 6, 6, 4);
            Move(7, 3, 6, 4); Move(7, 6, 7, 5);
            Move(6, 4, 7, 5); Move(5, 7, 6, 6);
            Move(7, 5, 6, 6); Move(1, 7, 2, 5);
            Move(6, 6, 7, 7);
            Chessman promoted = Board.Chessmans[7, 7];
            Assert.IsType<Queen>(promoted);
            Assert.True(promoted.isWhite);
            // The queen stands where the pawn landed, at the tile index times 2.5 plus an offset
            // of -8.75 on x and z: 7 * 2.5 - 8.75 gives (8.75, 0, 8.75).
            Assert.Equal(new Vector3(7, 0, 7) * 2.5f + new Vector3(-8.75f, 0, -8.75f), promoted.transform.position);
        }

        [Fact]
        public void KingMayNotStepOntoAnAttackedSquare()
        {
            StartSinglePlayer();
            // A bishop on a6 covers e2, the white king's one free square.
            Move(4, 1, 4, 3); Move(1, 6, 1, 5);
            // White's (0,1) to (0,2) only passes the turn, so that black's bishop can reach (0,5).
            Move(0, 1, 0, 2); Move(2, 7, 0, 5);
            Do(Tile(4, 0));
            Assert.Empty(Highlighted());
        }

        [Fact]
        public void KingKeepsOffSquaresAPawnCovers()
        {
            StartSinglePlayer();
            // A pawn on e4 covers f3 beside the king on f2.
            Move(5, 1, 5, 3); Move(4, 6, 4, 4);
            // After f2-f4 and e7-e5, the king steps to (5,1) and the black pawn reaches (4,3),
            // where it attacks (5,2).
            Move(4, 0, 5, 1); Move(4, 4, 4, 3);
            // Of the king's free neighbours, (4,0), (4,2) and (6,2) are offered. (5,2) is left out
            // because the pawn on (4,3) covers it.
            Do(Tile(5, 1));
            Assert.Equal(new[] { "4,0", "4,2", "6,2" }, Highlighted());
        }

        [Fact]
        public void PinnedPieceCannotLeaveTheLine()
        {
            StartSinglePlayer();
            Move(4, 1, 4, 2); Move(4, 6, 4, 5);
            // The bishop on (1,3) lines up with the king on (4,0) through (2,2) and (3,1), so the
            // pawn on (3,1) shields the king and is pinned.
            Move(7, 1, 7, 2); Move(5, 7, 1, 3);
            Do(Tile(3, 1));
            Assert.Empty(Highlighted());
            // Both of that pawn's steps would leave the diagonal, so none is shown. The pawn on
            // (2,1) keeps both its steps, since (2,2) only adds a second blocker.
            Do(Tile(2, 1));
            Assert.Equal(new[] { "2,2", "2,3" }, Highlighted());
        }

        [Fact]
        public void CheckedSideMayOnlyAnswerTheCheck()
        {
            StartSinglePlayer();
            Move(4, 1, 4, 3); Move(5, 6, 5, 4);
            // The queen on (7,4) checks the king on (4,7) through (6,5) and (5,6); black's (5,6)
            // to (5,4) emptied the second of those squares.
            Move(3, 0, 7, 4);
            // Only a block on (6,5) answers the check. The g pawn gets that single square, the
            // knight on (1,7) has no helpful move, and the king has no safe square.
            Do(Tile(6, 6));
            Assert.Equal(new[] { "6,5" }, Highlighted());
            Do(Tile(1, 7));
            Assert.Empty(Highlighted());
            Do(Tile(4, 7));
            Assert.Empty(Highlighted());
        }

        /// <summary>Leaves only the pieces that stand on the given tiles, each moved to its new tile.</summary>
        static void Arrange(params (int x, int y, int toX, int toY)[] keep)
        {
            // activeChessman is private, so it is fetched by reflection and changed in place. This
            // keeps the manager's list in step with the new array.
            List<GameObject> active = (List<GameObject>)typeof(BoardManger).GetField("activeChessman", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Board);
            Chessman[,] old = Board.Chessmans;
            Board.Chessmans = new Chessman[8, 8];
            active.Clear();
            foreach ((int x, int y, int toX, int toY) in keep)
            {
                Chessman piece = old[x, y];
                // Clearing the old slot keeps each kept piece out of the destroy loop below.
                old[x, y] = null;
                piece.SetPosition(toX, toY);
                Board.Chessmans[toX, toY] = piece;
                active.Add(piece.gameObject);
            }
            // Unity's bool conversion skips empty slots, so only pieces not listed in keep are
            // destroyed.
            foreach (Chessman piece in old) if (piece) Object.Destroy(piece.gameObject);
        }

        [Fact]
        public void TappingTheCheckedKingLeavesOtherPiecesTheirBlock()
        {
            StartSinglePlayer();
            // White king h1 checked by a rook on a1, a rook on a2 covers g2 and h2; only the knight
            // on h3 can answer, by blocking on g1.
            Arrange((4, 0, 7, 0), (6, 0, 7, 2), (0, 7, 0, 0), (7, 7, 0, 1), (4, 7, 5, 4));
            // The white king on (7,0) is checked by the rook on (0,0) and cannot move, yet the
            // knight can still block. Tapping the king must neither end the game nor hide the
            // knight's answer on (6,0).
            Do(Tile(7, 0));
            Assert.False(Shown("End Game"));
            Assert.Empty(Highlighted());
            Do(Tile(7, 2));
            Assert.Equal(new[] { "6,0" }, Highlighted());
        }

        [Fact]
        public void TakingAKingEndsTheGameWithTheTakerAsWinner()
        {
            StartSinglePlayer();
            // The white king walks up to take a pawn that only the black king guards.
            Move(4, 1, 4, 2); Move(4, 6, 4, 4);
            Move(4, 0, 4, 1); Move(4, 7, 4, 6);
            Move(4, 1, 3, 2); Move(4, 6, 4, 5);
            Move(3, 2, 4, 3); Move(0, 6, 0, 5);
            // The white king, walked up through (4,1), (3,2) and (4,3), takes the pawn on (4,4)
            // next to black's king. The game goes on.
            Move(4, 3, 4, 4);
            Assert.False(Shown("End Game"));
            // The black king then takes the white king, which ends the game with black as winner.
            Move(4, 5, 4, 4);
            Assert.True(Shown("End Game"));
            Assert.Equal("Black Won", TextOf("Winner Text"));
        }

        [Fact]
        public void KeysAndStartButtonsStartTheGame()
        {
            Do("wait 2.1", "click Play", "click SinglePlayer", "click Place", "key F", "wait 0.1");
            // Without the skin click the game waits for a start signal and W starts it. Q
            // afterwards leaves 64 Chessman objects, twice a full set.
            Assert.False(Board.started);
            Do("key W");
            Assert.True(Board.started);
            Assert.Equal("White turn", TextOf("Turn Text"));
            Do("key Q", "wait 0.1");
            Assert.Equal(64, Object.FindObjectsOfType<Chessman>().Length);

            // The host is reset and the scene rebuilt, so the StartGame button is tried on a fresh
            // board. In single player the name tags read White and Black.
            Host.Reset();
            SceneBuilder();
            Do("wait 2.1", "click Play", "click SinglePlayer", "click Place", "key F", "wait 0.1", "click StartGame");
            Assert.True(Board.started);
            Assert.Equal("White", TextOf("Player Name Tag"));
            Assert.Equal("Black", TextOf("Opponent Name Tag"));
        }

        static void SceneBuilder() => Example.SceneBuilder.Load();
    }
}
