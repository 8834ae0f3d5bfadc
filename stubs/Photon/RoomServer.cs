// Stand-in for Photon's room server: a small server on loopback holding rooms (name, most players,
// open and visible flags, players in join order) and passing RPCs between their players. One JSON message a
// line. Run the Photon project to start it. Not Photon's code.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text.Json.Nodes;
using System.Threading;

namespace Photon.Realtime
{
    public class RoomServer : IDisposable
    {
        // Photon's error codes for these failures.
        const int GameFull = 32765, GameClosed = 32764, GameDoesNotExist = 32758, GameIdAlreadyExists = 32766, NoRandomMatchFound = 32760;

        class Peer
        {
            public int actor;
            public string nick = "";
            public StreamWriter writer;
            public ServerRoom room;
        }

        class ServerRoom
        {
            public string name;
            public int max;
            public bool open = true;
            public bool visible = true;
            public readonly List<Peer> players = new List<Peer>();
        }

        readonly TcpListener listener;
        readonly List<ServerRoom> rooms = new List<ServerRoom>();
        readonly object gate = new object();
        int nextActor = 1;

        public int Port { get; }

        /// <summary>Listens on loopback; port 0 takes a free one.</summary>
        public RoomServer(int port)
        {
            listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Port = ((IPEndPoint)listener.LocalEndpoint).Port;
            new Thread(Accept) { IsBackground = true }.Start();
        }

        public static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : ServerSettings.Load().AppSettings.Port;
            RoomServer server = new RoomServer(port);
            Console.WriteLine("Room server listening on " + IPAddress.Loopback + ":" + server.Port);
            Thread.Sleep(Timeout.Infinite);
        }

        public void Dispose() => listener.Stop();

        void Accept()
        {
            try
            {
                while (true)
                {
                    TcpClient client = listener.AcceptTcpClient();
                    new Thread(() => Serve(client)) { IsBackground = true }.Start();
                }
            }
            catch (SocketException)
            {
            }
        }

        void Serve(TcpClient client)
        {
            Peer peer = new Peer { writer = new StreamWriter(client.GetStream()) { AutoFlush = true } };
            // Actor numbers count up across the whole server, one per connection, and stay the
            // same from room to room, unlike Photon, which numbers the actors of each room from 1
            // in the order they join.
            lock (gate) peer.actor = nextActor++;
            try
            {
                StreamReader reader = new StreamReader(client.GetStream());
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    lock (gate) Handle(peer, JsonNode.Parse(line).AsObject());
                }
            }
            catch (Exception)
            {
            }
            lock (gate) Leave(peer);
            client.Close();
        }

        static void Send(Peer peer, JsonObject message)
        {
            try
            {
                peer.writer.WriteLine(message.ToJsonString());
            }
            catch (Exception)
            {
            }
        }

        static JsonObject Fail(string op, int code, string message) => new JsonObject { ["op"] = op, ["code"] = code, ["message"] = message };

        static JsonObject Describe(Peer p) => new JsonObject { ["actor"] = p.actor, ["nick"] = p.nick };

        void Handle(Peer peer, JsonObject m)
        {
            string name = (string)m["room"];
            ServerRoom named = rooms.FirstOrDefault(r => r.name == name);
            switch ((string)m["op"])
            {
                case "hello":
                    peer.nick = (string)m["nick"] ?? "";
                    Send(peer, new JsonObject { ["op"] = "connected", ["actor"] = peer.actor });
                    break;
                case "joinRandom":
                    ServerRoom free = rooms.FirstOrDefault(r => r.open && r.visible && (r.max == 0 || r.players.Count < r.max) && r.players.All(p => p != peer));
                    if (free == null) Send(peer, Fail("joinRandomFailed", NoRandomMatchFound, "No match found"));
                    else Join(peer, free);
                    break;
                case "join":
                    if (named == null) Send(peer, Fail("joinFailed", GameDoesNotExist, "Game does not exist"));
                    else if (!named.open) Send(peer, Fail("joinFailed", GameClosed, "Game closed"));
                    else if (named.max > 0 && named.players.Count >= named.max) Send(peer, Fail("joinFailed", GameFull, "Game full"));
                    else Join(peer, named);
                    break;
                case "create":
                    if (named != null) Send(peer, Fail("createFailed", GameIdAlreadyExists, "A game with the specified id already exist."));
                    else
                    {
                        ServerRoom room = new ServerRoom { name = name ?? Guid.NewGuid().ToString(), max = (int)m["max"], visible = (bool)m["visible"] };
                        rooms.Add(room);
                        Join(peer, room);
                    }
                    break;
                case "leave":
                    Leave(peer);
                    Send(peer, new JsonObject { ["op"] = "leftRoom" });
                    break;
                case "setOpen":
                    if (peer.room == null) break;
                    peer.room.open = (bool)m["open"];
                    foreach (Peer p in peer.room.players.Where(p => p != peer)) Send(p, new JsonObject { ["op"] = "open", ["open"] = peer.room.open });
                    break;
                case "rpc":
                    // The sender's own actor is found too, so an RPC addressed to oneself makes
                    // the round trip through the server and runs on a later frame, while PUN runs
                    // an RPC for the local player at once.
                    Peer target = peer.room?.players.FirstOrDefault(p => p.actor == (int)m["to"]);
                    if (target == null) break;
                    m["from"] = peer.actor;
                    Send(target, m);
                    break;
            }
        }

        void Join(Peer peer, ServerRoom room)
        {
            Leave(peer);
            room.players.Add(peer);
            peer.room = room;
            Send(peer, new JsonObject
            {
                ["op"] = "joined", ["name"] = room.name, ["max"] = room.max, ["open"] = room.open,
                ["players"] = new JsonArray(room.players.Select(p => (JsonNode)Describe(p)).ToArray())
            });
            foreach (Peer p in room.players.Where(p => p != peer)) Send(p, new JsonObject { ["op"] = "entered", ["player"] = Describe(peer) });
        }

        void Leave(Peer peer)
        {
            ServerRoom room = peer.room;
            if (room == null) return;
            room.players.Remove(peer);
            peer.room = null;
            foreach (Peer p in room.players) Send(p, new JsonObject { ["op"] = "playerLeft", ["actor"] = peer.actor });
            if (room.players.Count == 0) rooms.Remove(room);
        }
    }
}
