/*
 * Plays online through a local room server. Each test starts the server, points the Photon
 * settings at its port and reloads the scene as player Ann. Dispose disconnects before stopping
 * the server. Pump advances this process's frames in real time so network replies can arrive, and
 * fails after a time limit. One test drives bare Peers that send one JSON object per line. The
 * other starts a second copy of the example as a dotnet process with its own prefs file and port,
 * feeds it commands on standard input and watches the screens it prints.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading;
using Photon.Pun;
using Photon.Realtime;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>Online play through the room server stand-in: this test's own scene is one player.</summary>
    public class OnlineTests : SceneTest
    {
        /// <summary>
        /// Created with port 0. The port it actually uses is read back through Port for the
        /// settings and the peers.
        /// </summary>
        readonly RoomServer server = new RoomServer(0);

        public OnlineTests()
        {
            PhotonNetwork.PhotonServerSettings.AppSettings.Port = server.Port;
            // A saved name keeps the name panel hidden, so the menu is usable after the 2.1-second
            // wait.
            PlayerPrefs.SetString("PlayerName", "Ann");
            Host.Reset();
            Example.SceneBuilder.Load();
            Do("wait 2.1");
        }

        public override void Dispose()
        {
            // The client disconnects while the server is still up, before the server is disposed.
            PhotonNetwork.Disconnect();
            server.Dispose();
            base.Dispose();
        }

        /// <summary>Runs this player's frames in real time until the condition holds.</summary>
        static void Pump(Func<bool> until, double seconds = 25)
        {
            Stopwatch clock = Stopwatch.StartNew();
            while (!until())
            {
                // The check runs before each step, so a condition that never holds fails as timed
                // out instead of hanging.
                Assert.True(clock.Elapsed.TotalSeconds < seconds, "timed out");
                Host.Step(1f / 30f);
                // The 33 ms sleep keeps frame time near the 1/30 s step, in line with real network
                // time and the other process.
                Thread.Sleep(33);
            }
        }

        /// <summary>A bare peer of the room server, one JSON message a line.</summary>
        sealed class Peer : IDisposable
        {
            readonly TcpClient client;
            readonly StreamReader reader;
            readonly StreamWriter writer;

            public Peer(int port, string nick)
            {
                // The 5-second receive timeout makes a missing reply fail the read instead of
                // blocking the test.
                client = new TcpClient("127.0.0.1", port) { ReceiveTimeout = 5000 };
                reader = new StreamReader(client.GetStream());
                writer = new StreamWriter(client.GetStream()) { AutoFlush = true };
                // The hello message carries the nick; its reply is read and dropped.
                Ask(new JsonObject { ["op"] = "hello", ["nick"] = nick });
            }

            public void Send(JsonObject m) => writer.WriteLine(m.ToJsonString());
            public JsonObject Next() => JsonNode.Parse(reader.ReadLine()).AsObject();
            /// <summary>
            /// Ask takes the very next line as the answer, so it relies on the reply being the
            /// first message this peer receives.
            /// </summary>
            public JsonObject Ask(JsonObject m)
            {
                Send(m);
                return Next();
            }
            public void Dispose() => client.Close();
        }

        static JsonObject Op(string op, string room = null, int max = 2) => new JsonObject { ["op"] = op, ["room"] = room, ["max"] = max };

        [Fact]
        public void FriendSearchCreatesAHiddenRoomUnderOwnNameThenCancelsAndJoinsAFriend()
        {
            Do("type FriendName Zed", "click FindFriend");
            Pump(() => TextOf("Friend Waiting Text") == "Waiting for opponent");
            Assert.Equal("Ann", PhotonNetwork.CurrentRoom.Name);
            using Peer eve = new Peer(server.Port, "Eve");
            // A random join fails while Ann's room is hidden. Eve then makes a hidden room of her
            // own for the later friend search.
            Assert.Equal("joinRandomFailed", (string)eve.Ask(Op("joinRandom"))["op"]);
            eve.Ask(new JsonObject { ["op"] = "create", ["room"] = "Eve", ["max"] = 2, ["visible"] = false });
            using Peer zed = new Peer(server.Port, "Zed");
            // Zed joins Ann's room by name, and Ann then sees an opponent and a closed room.
            Assert.Equal("joined", (string)zed.Ask(Op("join", "Ann"))["op"]);
            Pump(() => TextOf("Friend Waiting Text").StartsWith("Opponent found"));
            Assert.False(PhotonNetwork.CurrentRoom.IsOpen);

            Do("click CancelFriend");
            Pump(() => !PhotonNetwork.IsConnected);
            Assert.False(Shown("Friend Waiting Panel"));
            // Zed's messages are drained until playerLeft, so the server has seen Ann go before
            // the next search.
            while ((string)zed.Next()["op"] != "playerLeft")
            {
            }

            // Already connected, a friend search joins the friend's room.
            PhotonNetwork.ConnectUsingSettings();
            // Once connected again, a search for Eve joins her existing room instead of creating
            // one.
            Pump(() => PhotonNetwork.IsConnected);
            Do("type FriendName Eve", "click FindFriend");
            Pump(() => PhotonNetwork.InRoom);
            Assert.Equal("Eve", PhotonNetwork.CurrentRoom.Name);
        }

        [Fact]
        public void TwoPlayersFindEachOtherChooseReadyPlaceAndPlay()
        {
            string bobPrefs = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid() + ".txt");
            // Bob's prefs are a temporary tab-separated file holding his name and icon 3, which
            // shows as Owl.
            File.WriteAllLines(bobPrefs, new[] { "PlayerName\tBob", "PlayerPrefsIconKey\t3" });
            ProcessStartInfo start = new ProcessStartInfo("dotnet", "\"" + typeof(Example.SceneBuilder).Assembly.Location + "\"")
            {
                RedirectStandardInput = true, RedirectStandardOutput = true, UseShellExecute = false
            };
            // PLAYERPREFS_FILE and PHOTON_PORT point the child at Bob's prefs and at this test's
            // server.
            start.Environment["PLAYERPREFS_FILE"] = bobPrefs;
            start.Environment["PHOTON_PORT"] = server.Port.ToString();
            StringBuilder bobOut = new StringBuilder();
            using Process bob = Process.Start(start);
            bob.OutputDataReceived += (s, e) => { lock (bobOut) bobOut.AppendLine(e.Data); };
            bob.BeginOutputReadLine();
            void Bob(params string[] lines) => Array.ForEach(lines, bob.StandardInput.WriteLine);
            void BobSees(string text)
            {
                int from;
                // from records the output length before the wait, so only screens printed
                // afterwards can match.
                lock (bobOut) from = bobOut.Length;
                Stopwatch every = Stopwatch.StartNew();
                Pump(() =>
                {
                    // Every half second Bob is asked to print a fresh screen.
                    if (every.ElapsedMilliseconds > 500) { Bob("screen"); every.Restart(); }
                    lock (bobOut) return bobOut.ToString(from, bobOut.Length - from).Contains(text);
                });
            }
            try
            {
                Do("click Online");
                Pump(() => TextOf("Waiting Text") == "Waiting for opponent");
                Bob("wait 2.2", "click Online");
                Pump(() => TextOf("Waiting Text").StartsWith("Opponent found"));
                Pump(() => Shown("Ready") || Shown("White"));
                Assert.Equal("Bob", TextOf("Opponent Name"));
                Assert.Equal("Owl", Get<UnityEngine.UI.Image>("Opponent Icon").sprite.name);
                // Either player may be offered Ready first, so both orders are handled. In each,
                // Ann ends up white and the second skin, Wood, is chosen.
                if (Shown("Ready"))
                {
                    Do("wait 0.1", "click SkinRight", "wait 1.2", "click Ready");
                    BobSees("White: [button]");
                    Bob("click Black");
                }
                else
                {
                    Do("click White");
                    BobSees("Ready: [button]");
                    Bob("click SkinRight", "wait 1.2", "click Ready");
                }
                Pump(() => Shown("Tap Info"));
                Matchmaking mm = Get<Matchmaking>("Network Manager");
                Assert.True(mm.white);
                BobSees("Tap Info");
                // Both players spawn their boards and join, Bob 0.3 seconds ahead of Ann.
                Bob("key F", "wait 0.3", "click JoinGame");
                Do("key F", "click JoinGame");
                Pump(() => Board.started && !Board.isSinglePlayer);
                Assert.True(Board.isPlayerWhite);
                Assert.Equal("Wood", Board.activeSkinName);

                Move(4, 1, 4, 3);
                // Bob's screen labels rows by y index, so Ann's pawn on (4,3) appears as P in row
                // 3 after four empty columns.
                BobSees("3 | .  .  .  .  P");
                // Bob moves (3,6) to (3,4), then tries to move Ann's pawn. The asserts below show
                // black still on (3,4) and white to move.
                Bob(Tile(3, 6), Tile(3, 4), Tile(4, 3), Tile(3, 4));
                Pump(() => Board.Chessmans[3, 4] != null);
                Assert.False(Board.Chessmans[3, 4].isWhite);
                Assert.True(Board.isWhiteTurn);
                Move(4, 3, 3, 4);
                // The capture shows on Bob's screen in row 4 and leaves 31 pieces here.
                BobSees("4 | .  .  .  P  .");
                Assert.Equal(31, UnityEngine.Object.FindObjectsOfType<Chessman>().Length);

                // Adding the opponent stores Bob as the first friend and hides the AddFriend
                // button.
                mm.AddOpponentToFriendList();
                Assert.False(Shown("AddFriend"));
                Assert.Equal("Bob", PlayerPrefs.GetString("friendName0"));
                mm.Quit();
                BobSees("Player Name: Bob");
                // Quit brings Ann back to the start menu, disconnected and with no board left.
                Pump(() => Shown("Start Menu") && !PhotonNetwork.IsConnected);
                Assert.Null(Board);
            }
            finally
            {
                // The child is killed and its prefs file deleted even when an assertion fails.
                bob.Kill();
                File.Delete(bobPrefs);
            }
        }
    }
}
