// Stand-in for the Photon PUN 2 client (Photon.Pun, Photon.Realtime, Photon.Chat): called members
// only. It talks to RoomServer over loopback, one JSON message a line, and hands what arrives to
// the scripts' callbacks on the frame loop, as PUN does. Not Photon's code.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading;
using UnityEngine;
using Photon.Realtime;

namespace Photon.Realtime
{
    public enum DisconnectCause { None, ExceptionOnConnect, Exception, ServerTimeout, DisconnectByServerLogic, DisconnectByClientLogic }

    public class Player
    {
        public int ActorNumber { get; internal set; }
        public string NickName { get; internal set; }
        public override string ToString() => $"#{ActorNumber} '{NickName}'";
    }

    public class RoomOptions
    {
        public int MaxPlayers;
        /// <summary>A hidden room is joined by name only, never at random.</summary>
        public bool IsVisible = true;
    }

    public class Room
    {
        internal readonly List<Player> players = new List<Player>();
        internal bool open = true;
        public string Name { get; internal set; }
        public int PlayerCount => players.Count;

        /// <summary>A closed room takes no one who joins at random or by name.</summary>
        public bool IsOpen
        {
            get => open;
            set
            {
                open = value;
                Photon.Pun.PhotonNetwork.Send(new JsonObject { ["op"] = "setOpen", ["open"] = value });
            }
        }
    }

    public class AppSettings
    {
        public string Server { get; set; } = "127.0.0.1";
        public int Port { get; set; } = 5055;
        public string AppIdChat { get; set; } = "";
    }

    /// <summary>Read from PhotonServerSettings.json beside the program; PHOTON_PORT, where set, overrides the port.</summary>
    public class ServerSettings
    {
        public AppSettings AppSettings { get; set; } = new AppSettings();

        public static ServerSettings Load()
        {
            string path = Path.Combine(AppContext.BaseDirectory, "PhotonServerSettings.json");
            ServerSettings s = File.Exists(path) ? JsonSerializer.Deserialize<ServerSettings>(File.ReadAllText(path)) : new ServerSettings();
            if (int.TryParse(Environment.GetEnvironmentVariable("PHOTON_PORT"), out int port)) s.AppSettings.Port = port;
            return s;
        }
    }
}

namespace Photon.Chat
{
    // Only the namespace is used by the scripts (their using directives).
    internal static class ChatNamespace { }
}

namespace Photon.Pun
{
    [AttributeUsage(AttributeTargets.Method)]
    public class PunRPC : Attribute { }

    public class PhotonView : MonoBehaviour
    {
        public int ViewID;

        /// <summary>Calls the [PunRPC] method of this view on the target player's program.</summary>
        public void RPC(string methodName, Player target, params object[] parameters)
        {
            // Each argument goes out as its type name and ToString text, and only bool, int and
            // float are turned back on arrival, so any other type reaches the receiver as a
            // string, unlike PUN, which carries types such as Vector3 and arrays in their own
            // form.
            JsonArray args = new JsonArray(parameters.Select(p => (JsonNode)new JsonObject { ["t"] = p.GetType().Name, ["v"] = JsonValue.Create(p.ToString()) }).ToArray());
            PhotonNetwork.Send(new JsonObject { ["op"] = "rpc", ["to"] = target?.ActorNumber ?? 0, ["view"] = ViewID, ["method"] = methodName, ["args"] = args });
        }

        internal void Receive(string methodName, JsonArray args)
        {
            object[] values = args.Select(a => Decode((string)a["t"], (string)a["v"])).ToArray();
            foreach (MonoBehaviour mb in gameObject.GetComponents<MonoBehaviour>())
            {
                MethodInfo m = mb.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                    .FirstOrDefault(x => x.Name == methodName && x.IsDefined(typeof(PunRPC)) && x.GetParameters().Length == values.Length);
                if (m == null) continue;
                try
                {
                    m.Invoke(mb, values);
                }
                catch (TargetInvocationException e)
                {
                    Debug.LogException(e.InnerException);
                }
                return;
            }
            Debug.Log("RPC method '" + methodName + "' not found on view " + ViewID);
        }

        static object Decode(string type, string value) => type switch
        {
            "Boolean" => bool.Parse(value),
            "Int32" => int.Parse(value),
            "Single" => float.Parse(value),
            _ => value
        };
    }

    public class MonoBehaviourPun : MonoBehaviour
    {
        public PhotonView photonView => GetComponent<PhotonView>();
    }

    /// <summary>Gets the network callbacks while enabled.</summary>
    public class MonoBehaviourPunCallbacks : MonoBehaviourPun
    {
        public virtual void OnEnable() => PhotonNetwork.callbackTargets.Add(this);
        public virtual void OnDisable() => PhotonNetwork.callbackTargets.Remove(this);
        public virtual void OnConnectedToMaster() { }
        public virtual void OnDisconnected(DisconnectCause cause) { }
        public virtual void OnJoinedRoom() { }
        public virtual void OnJoinRoomFailed(short returnCode, string message) { }
        public virtual void OnJoinRandomFailed(short returnCode, string message) { }
        public virtual void OnPlayerEnteredRoom(Player newPlayer) { }
    }

    public static class PhotonNetwork
    {
        internal static readonly List<MonoBehaviourPunCallbacks> callbackTargets = new List<MonoBehaviourPunCallbacks>();
        static readonly ConcurrentQueue<(Connection from, JsonObject message)> inbox = new ConcurrentQueue<(Connection, JsonObject)>();
        static Connection connection;
        internal static int localActor;
        static Room room;

        static PhotonNetwork()
        {
            Host.BeforeUpdate += Dispatch;
        }

        public static ServerSettings PhotonServerSettings { get; } = ServerSettings.Load();
        /// <summary>
        /// Sent once in the hello message and not read by the room server here, so programs of
        /// different game versions meet in the same rooms, unlike Photon, which keeps each version
        /// apart.
        /// </summary>
        public static string GameVersion { get; set; }
        public static string NickName { get; set; } = "";
        /// <summary>
        /// Only stored: nothing here loads scenes, while PUN with this set makes the other clients
        /// load the scene the master client loads.
        /// </summary>
        public static bool AutomaticallySyncScene { get; set; }
        public static bool IsConnected { get; private set; }
        public static bool InRoom => room != null;
        public static Room CurrentRoom => room;
        public static bool IsMasterClient => room != null && room.players.Count > 0 && room.players[0].ActorNumber == localActor;
        public static Player[] PlayerListOthers => room?.players.Where(p => p.ActorNumber != localActor).ToArray() ?? new Player[0];

        class Connection
        {
            public TcpClient client;
            public StreamWriter writer;
        }

        /// <summary>Connects to the room server that the settings name; OnConnectedToMaster or
        /// OnDisconnected follows on a later frame.</summary>
        public static bool ConnectUsingSettings()
        {
            Connection c = new Connection();
            connection = c;
            try
            {
                AppSettings s = PhotonServerSettings.AppSettings;
                c.client = new TcpClient(s.Server, s.Port);
                c.writer = new StreamWriter(c.client.GetStream()) { AutoFlush = true };
                new Thread(() => Read(c)) { IsBackground = true }.Start();
                Send(new JsonObject { ["op"] = "hello", ["nick"] = NickName, ["version"] = GameVersion });
            }
            catch (Exception e)
            {
                Debug.Log("Could not reach the room server: " + e.Message);
                inbox.Enqueue((c, new JsonObject { ["op"] = "disconnected", ["cause"] = nameof(DisconnectCause.ExceptionOnConnect) }));
            }
            return true;
        }

        static void Read(Connection c)
        {
            try
            {
                StreamReader reader = new StreamReader(c.client.GetStream());
                string line;
                while ((line = reader.ReadLine()) != null) inbox.Enqueue((c, JsonNode.Parse(line).AsObject()));
            }
            catch (Exception)
            {
            }
            inbox.Enqueue((c, new JsonObject { ["op"] = "disconnected", ["cause"] = nameof(DisconnectCause.DisconnectByServerLogic) }));
        }

        internal static void Send(JsonObject message)
        {
            try
            {
                connection?.writer?.WriteLine(message.ToJsonString());
            }
            catch (Exception e)
            {
                Debug.Log("Send failed: " + e.Message);
            }
        }

        public static bool JoinRandomRoom()
        {
            Send(new JsonObject { ["op"] = "joinRandom" });
            return IsConnected;
        }

        public static bool JoinRoom(string roomName)
        {
            Send(new JsonObject { ["op"] = "join", ["room"] = roomName });
            return IsConnected;
        }

        /// <summary>A null name lets the server make one.</summary>
        public static bool CreateRoom(string roomName, RoomOptions roomOptions = null)
        {
            Send(new JsonObject { ["op"] = "create", ["room"] = roomName, ["max"] = roomOptions?.MaxPlayers ?? 0, ["visible"] = roomOptions?.IsVisible ?? true });
            return IsConnected;
        }

        public static bool LeaveRoom()
        {
            Send(new JsonObject { ["op"] = "leave" });
            return InRoom;
        }

        public static void Disconnect()
        {
            Connection c = connection;
            connection = null;
            c?.client?.Close();
            bool wasConnected = IsConnected;
            IsConnected = false;
            room = null;
            if (wasConnected) inbox.Enqueue((c, new JsonObject { ["op"] = "disconnected", ["cause"] = nameof(DisconnectCause.DisconnectByClientLogic), ["local"] = true }));
        }

        static Player ToPlayer(JsonNode p) => new Player { ActorNumber = (int)p["actor"], NickName = (string)p["nick"] };

        static void Dispatch()
        {
            while (inbox.TryDequeue(out (Connection from, JsonObject message) item))
            {
                JsonObject m = item.message;
                string op = (string)m["op"];
                // What an old connection still had on its way is dropped, but for its own closing.
                if (item.from != connection && !(op == "disconnected" && m.ContainsKey("local"))) continue;
                callbackTargets.RemoveAll(t => !t);
                List<MonoBehaviourPunCallbacks> targets = callbackTargets.ToList();
                // The room server answers a failed create with createFailed, which no case below
                // takes, so no callback follows, where PUN calls OnCreateRoomFailed.
                switch (op)
                {
                    case "connected":
                        IsConnected = true;
                        localActor = (int)m["actor"];
                        targets.ForEach(t => t.OnConnectedToMaster());
                        break;
                    case "disconnected":
                        if (item.from == connection)
                        {
                            connection = null;
                            IsConnected = false;
                            room = null;
                        }
                        Enum.TryParse((string)m["cause"], out DisconnectCause cause);
                        targets.ForEach(t => t.OnDisconnected(cause));
                        break;
                    case "joined":
                        room = new Room { Name = (string)m["name"], open = (bool)m["open"] };
                        room.players.AddRange(m["players"].AsArray().Select(ToPlayer));
                        targets.ForEach(t => t.OnJoinedRoom());
                        break;
                    case "leftRoom":
                        // Only the room is cleared; PUN goes back to the master server after
                        // leaving a room and calls OnConnectedToMaster again, which does not
                        // happen here.
                        room = null;
                        break;
                    case "joinFailed":
                        targets.ForEach(t => t.OnJoinRoomFailed((short)(int)m["code"], (string)m["message"]));
                        break;
                    case "joinRandomFailed":
                        targets.ForEach(t => t.OnJoinRandomFailed((short)(int)m["code"], (string)m["message"]));
                        break;
                    case "entered":
                        Player newPlayer = ToPlayer(m["player"]);
                        room?.players.Add(newPlayer);
                        targets.ForEach(t => t.OnPlayerEnteredRoom(newPlayer));
                        break;
                    case "playerLeft":
                        room?.players.RemoveAll(p => p.ActorNumber == (int)m["actor"]);
                        break;
                    case "open":
                        if (room != null) room.open = (bool)m["open"];
                        break;
                    case "rpc":
                        PhotonView view = UnityEngine.Object.FindObjectsOfType<PhotonView>().FirstOrDefault(v => v.ViewID == (int)m["view"]);
                        if (view != null) view.Receive((string)m["method"], m["args"].AsArray());
                        else Debug.Log("RPC for missing view " + m["view"]);
                        break;
                }
            }
        }
    }
}
