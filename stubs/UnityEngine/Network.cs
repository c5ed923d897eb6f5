// Stands in for Unity's legacy network and its master server (the master server kept in a file on this machine).
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;

namespace UnityEngine
{
	public enum RPCMode { Server, Others, OthersBuffered, All, AllBuffered }

	public enum MasterServerEvent { RegistrationFailedGameName, RegistrationFailedGameType, RegistrationFailedNoServer, RegistrationSucceeded, HostListReceived }

	[AttributeUsage(AttributeTargets.Method)]
	public class RPC : Attribute { }

	public struct NetworkViewID
	{
		internal int id;

		public static bool operator == (NetworkViewID a, NetworkViewID b) { return a.id == b.id; }
		public static bool operator != (NetworkViewID a, NetworkViewID b) { return a.id != b.id; }
		public override bool Equals (object o) { return o is NetworkViewID && ((NetworkViewID)o).id == id; }
		public override int GetHashCode () { return id; }
	}

	public struct NetworkPlayer
	{
		internal int id;

		public static bool operator == (NetworkPlayer a, NetworkPlayer b) { return a.id == b.id; }
		public static bool operator != (NetworkPlayer a, NetworkPlayer b) { return a.id != b.id; }
		public override bool Equals (object o) { return o is NetworkPlayer && ((NetworkPlayer)o).id == id; }
		public override int GetHashCode () { return id; }
	}

	public struct NetworkMessageInfo
	{
		public NetworkPlayer sender;
	}

	public class HostData
	{
		public string gameType, gameName, comment;
		public string[] ip;
		public int port;
	}

	public class NetworkView : Behaviour
	{
		public int group;
		public NetworkViewID viewID;

		public void RPC (string name, RPCMode mode, params object[] args) { Network.Send (this, name, mode, args); }

		public static NetworkView Find (NetworkViewID viewID)
		{
			foreach (NetworkView v in FindObjectsOfType<NetworkView> ())
				if (v.viewID == viewID) return v;
			return null;
		}

		internal override void CopyTo (Component clone, Dictionary<Object, Object> map)
		{
			base.CopyTo (clone, map);
			((NetworkView)clone).group = group;
		}
	}

	public static class Network
	{
		const byte Welcome = 0, Call = 1, Spawn = 2, Pose = 3;

		// A peer at the other end of a connection: the server for a client, each client for the server.
		class Peer
		{
			public TcpClient client;
			public NetworkPlayer player;
			public List<byte> received = new List<byte> ();
		}

		// A view made by Network.Instantiate here, and the pose last sent for it.
		class Owned
		{
			public NetworkView view;
			public Vector3 position;
			public Quaternion rotation;
		}

		static int sceneIds, localIds = 1000000, spawned, nextPlayer;
		static TcpListener listener;
		static List<Peer> peers = new List<Peer> ();
		static List<byte[]> buffered = new List<byte[]> (), inbox = new List<byte[]> ();
		static List<Owned> owned = new List<Owned> ();
		static HashSet<int> known = new HashSet<int> ();
		static byte[] chunk = new byte[65536];
		static string pendingEvent;
		internal static int port;
		// A level counts as loaded once its first frame has run, its scripts started.
		internal static bool levelReady;

		public static bool isClient { get; private set; }
		public static bool isServer { get; private set; }
		public static bool isMessageQueueRunning = true;
		public static NetworkPlayer player { get; private set; }

		public static NetworkPlayer[] connections {
			get { return peers.ConvertAll (p => p.player).ToArray (); }
		}

		// Scene views are numbered in the order the level makes them, so every peer gives them the same ids.
		internal static void Register (NetworkView view)
		{
			view.viewID.id = Engine.buildingLevel ? Engine.levels.IndexOf (Engine.loadedLevel) * 1000 + ++sceneIds : ++localIds;
			known.Add (view.viewID.id);
		}

		internal static void LevelLoaded ()
		{
			sceneIds = 0;
			levelReady = false;
		}

		/// <summary>
		/// This is always false here; Unity reports whether this machine has a public address.
		/// </summary>
		public static bool HavePublicAddress () { return false; }

		// Listens on this machine's loopback at the port.
		public static void InitializeServer (int connections, int listenPort, bool useNat)
		{
			try {
				// The connections limit and useNat are ignored and only loopback is bound, so only
				// peers on this machine can join; Unity caps the number of clients at the
				// connections argument.
				listener = new TcpListener (IPAddress.Loopback, listenPort);
				listener.Start ();
			} catch (SocketException e) {
				listener = null;
				Debug.Log ("Network.InitializeServer: " + e.Message);
				return;
			}
			port = listenPort;
			isServer = true;
			player = new NetworkPlayer ();
			nextPlayer = 0;
			pendingEvent = "OnServerInitialized";
		}

		/// <summary>
		/// A failed connection is only logged here, whereas Unity sends OnFailedToConnect.
		/// OnConnectedToServer comes later, when the server's Welcome is delivered.
		/// </summary>
		public static void Connect (HostData host)
		{
			Peer server = new Peer ();
			try {
				server.client = new TcpClient (host.ip[0], host.port);
			} catch (SocketException e) {
				Debug.Log ("Network.Connect: " + e.Message);
				return;
			}
			peers.Add (server);
		}

		/// <summary>
		/// Unity also sends OnDisconnectedFromServer on disconnecting; nothing is broadcast here.
		/// </summary>
		public static void Disconnect ()
		{
			if (listener != null) {
				listener.Stop ();
				listener = null;
				MasterServer.Write (null, null, null, 0);
			}
			foreach (Peer p in peers) p.client.Close ();
			peers.Clear ();
			buffered.Clear ();
			inbox.Clear ();
			owned.Clear ();
			isServer = isClient = false;
		}

		/// <summary>
		/// sendDisconnectionNotification is ignored, and OnPlayerDisconnected never reaches the
		/// server's scripts here as it does in Unity.
		/// </summary>
		public static void CloseConnection (NetworkPlayer target, bool sendDisconnectionNotification)
		{
			foreach (Peer p in peers.ToArray ())
				if (p.player == target) {
					p.client.Close ();
					peers.Remove (p);
				}
		}

		/// <summary>
		/// This is an empty body: sending for a group is never turned off here, unlike Unity.
		/// </summary>
		public static void SetSendingEnabled (int group, bool enabled) { }

		/// <summary>
		/// This is an empty body: view ids get no level prefix here, so ids from an earlier level
		/// are not set apart as Unity's prefix sets them apart.
		/// </summary>
		public static void SetLevelPrefix (int prefix) { }

		// Made at every peer under one view id; this peer keeps its pose in step.
		public static Object Instantiate (Object prefab, Vector3 position, Quaternion rotation, int group)
		{
			// The group argument is never stored on the view, unlike Unity. A pose is synced only
			// through SendPoses when it has moved, not through Unity's state synchronization of an
			// observed component.
			GameObject go = (GameObject)Object.Instantiate (prefab, position, rotation);
			NetworkView view = go.networkView;
			view.viewID.id = (player.id + 1) * 100000 + ++spawned;
			known.Add (view.viewID.id);
			Owned o = new Owned ();
			o.view = view;
			o.position = position;
			o.rotation = rotation;
			owned.Add (o);
			string path = null;
			foreach (KeyValuePair<string, Object> entry in Resources.prefabs)
				if (entry.Value == prefab) path = entry.Key;
			Send (Spawn, RPCMode.OthersBuffered, w => {
				w.Write (path);
				w.Write (view.viewID.id);
				Write (w, position);
				Write (w, rotation);
			});
			return go;
		}

		static void Write (BinaryWriter w, Vector3 v) { w.Write (v.x); w.Write (v.y); w.Write (v.z); }

		static void Write (BinaryWriter w, Quaternion q) { w.Write (q.x); w.Write (q.y); w.Write (q.z); w.Write (q.w); }

		static Vector3 ReadVector (BinaryReader r) { return new Vector3 (r.ReadSingle (), r.ReadSingle (), r.ReadSingle ()); }

		static Quaternion ReadRotation (BinaryReader r) { return new Quaternion (r.ReadSingle (), r.ReadSingle (), r.ReadSingle (), r.ReadSingle ()); }

		// A message: its kind, the sender's level, the player it comes from, the mode, then its body.
		static byte[] Message (byte kind, RPCMode mode, Action<BinaryWriter> body)
		{
			MemoryStream m = new MemoryStream ();
			BinaryWriter w = new BinaryWriter (m);
			w.Write (kind);
			w.Write (Engine.loadedLevel ?? string.Empty);
			w.Write (player.id);
			w.Write ((int)mode);
			body (w);
			return m.ToArray ();
		}

		static void Transmit (Peer p, byte[] message)
		{
			try {
				NetworkStream stream = p.client.GetStream ();
				stream.Write (BitConverter.GetBytes (message.Length), 0, 4);
				stream.Write (message, 0, message.Length);
			} catch (Exception e) {
				Debug.Log ("Network: " + e.Message);
			}
		}

		// A client sends to the server, the server to every client; the server keeps what is buffered.
		static void Send (byte kind, RPCMode mode, Action<BinaryWriter> body)
		{
			if (kind != Pose) SendPoses ();
			byte[] message = Message (kind, mode, body);
			if (isServer && mode == RPCMode.OthersBuffered) buffered.Add (message);
			foreach (Peer p in peers) Transmit (p, message);
		}

		static void SendPoses ()
		{
			owned.RemoveAll (o => o.view == null);
			foreach (Owned o in owned) {
				Transform t = o.view.transform;
				if (t.position == o.position && Quaternion.Angle (t.rotation, o.rotation) < 0.01f) continue;
				o.position = t.position;
				o.rotation = t.rotation;
				Send (Pose, RPCMode.Others, w => {
					w.Write (o.view.viewID.id);
					Write (w, o.position);
					Write (w, o.rotation);
				});
			}
		}

		/// <summary>
		/// Only string, byte[], int, float, Vector3 and NetworkViewID arguments are written. Any
		/// other type is cast to NetworkViewID, so types Unity sends, such as Quaternion or
		/// NetworkPlayer, are not supported here.
		/// </summary>
		internal static void Send (NetworkView view, string name, RPCMode mode, object[] args)
		{
			if (mode == RPCMode.All || mode == RPCMode.AllBuffered || (mode == RPCMode.Server && isServer)) Invoke (view, name, args, player);
			if (mode == RPCMode.Server && isServer) return;
			Send (Call, mode == RPCMode.AllBuffered ? RPCMode.OthersBuffered : mode, w => {
				w.Write (view.viewID.id);
				w.Write (name);
				w.Write (args.Length);
				foreach (object a in args) {
					if (a is string) { w.Write ('s'); w.Write ((string)a); }
					else if (a is byte[]) { w.Write ('b'); w.Write (((byte[])a).Length); w.Write ((byte[])a); }
					else if (a is int) { w.Write ('i'); w.Write ((int)a); }
					else if (a is float) { w.Write ('f'); w.Write ((float)a); }
					else if (a is Vector3) { w.Write ('v'); Write (w, (Vector3)a); }
					else { w.Write ('n'); w.Write (((NetworkViewID)a).id); }
				}
			});
		}

		static object[] ReadArgs (BinaryReader r)
		{
			object[] args = new object[r.ReadInt32 ()];
			for (int i = 0; i < args.Length; i++) {
				char type = r.ReadChar ();
				if (type == 's') args[i] = r.ReadString ();
				else if (type == 'b') args[i] = r.ReadBytes (r.ReadInt32 ());
				else if (type == 'i') args[i] = r.ReadInt32 ();
				else if (type == 'f') args[i] = r.ReadSingle ();
				else if (type == 'v') args[i] = ReadVector (r);
				else {
					NetworkViewID id = new NetworkViewID ();
					id.id = r.ReadInt32 ();
					args[i] = id;
				}
			}
			return args;
		}

		// Calls the method on every script of the view's object, with the sender where it takes one.
		static void Invoke (NetworkView view, string name, object[] args, NetworkPlayer sender)
		{
			// Every method whose name and parameter count match is called, with or without the RPC
			// attribute; Unity calls only methods marked with RPC.
			NetworkMessageInfo info = new NetworkMessageInfo ();
			info.sender = sender;
			foreach (Component c in view.gameObject.components.ToArray ())
				foreach (MethodInfo m in c.GetType ().GetMethods (BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)) {
					if (m.Name != name) continue;
					ParameterInfo[] ps = m.GetParameters ();
					object[] call = args;
					if (ps.Length == args.Length + 1 && ps[ps.Length - 1].ParameterType == typeof (NetworkMessageInfo)) {
						call = new object[args.Length + 1];
						args.CopyTo (call, 0);
						call[args.Length] = info;
					} else if (ps.Length != args.Length) {
						continue;
					}
					try {
						// An RPC written as a coroutine runs as one, as Unity runs it.
						object routine = m.Invoke (c, call);
						if (routine is System.Collections.IEnumerator) ((MonoBehaviour)c).StartCoroutine ((System.Collections.IEnumerator)routine);
					} catch (Exception e) {
						Engine.Log (e);
					}
				}
		}

		static NetworkView View (int id)
		{
			NetworkViewID viewID = new NetworkViewID ();
			viewID.id = id;
			return NetworkView.Find (viewID);
		}

		// Each frame: poses go out, connections come in, messages are read and handed on in order.
		internal static void Poll ()
		{
			MasterServer.Poll ();
			if (pendingEvent != null) {
				string e = pendingEvent;
				pendingEvent = null;
				Engine.Broadcast (e, null);
			}
			if (peers.Count == 0 && listener == null) return;
			SendPoses ();
			while (listener != null && listener.Pending ()) {
				Peer p = new Peer ();
				p.client = listener.AcceptTcpClient ();
				p.player.id = ++nextPlayer;
				// The server's scripts get no OnPlayerConnected for a new peer here, unlike Unity.
				peers.Add (p);
				Transmit (p, Message (Welcome, RPCMode.Others, w => w.Write (p.player.id)));
				foreach (byte[] message in buffered) Transmit (p, message);
			}
			foreach (Peer p in peers.ToArray ()) Receive (p);
			if (isMessageQueueRunning) Deliver ();
		}

		static void Receive (Peer p)
		{
			try {
				NetworkStream stream = p.client.GetStream ();
				while (stream.DataAvailable) {
					int n = stream.Read (chunk, 0, chunk.Length);
					if (n == 0) break;
					p.received.AddRange (new ArraySegment<byte> (chunk, 0, n));
				}
			} catch (Exception) {
				peers.Remove (p);
				return;
			}
			while (p.received.Count >= 4) {
				int length = BitConverter.ToInt32 (p.received.GetRange (0, 4).ToArray (), 0);
				if (p.received.Count < 4 + length) break;
				byte[] message = p.received.GetRange (4, length).ToArray ();
				p.received.RemoveRange (0, 4 + length);
				RPCMode mode = (RPCMode)BitConverter.ToInt32 (message, 2 + message[1] + 4);
				// The server hands what a client sends on to the other clients.
				if (isServer && mode != RPCMode.Server) {
					if (mode == RPCMode.OthersBuffered) buffered.Add (message);
					foreach (Peer other in peers)
						if (other != p) Transmit (other, message);
				}
				inbox.Add (message);
			}
		}

		// A message waits while its level is not loaded here, or its view not made yet.
		static void Deliver ()
		{
			while (inbox.Count > 0) {
				BinaryReader r = new BinaryReader (new MemoryStream (inbox[0]));
				byte kind = r.ReadByte ();
				string level = r.ReadString ();
				NetworkPlayer sender = new NetworkPlayer ();
				sender.id = r.ReadInt32 ();
				r.ReadInt32 ();
				if (kind == Welcome) {
					NetworkPlayer me = new NetworkPlayer ();
					me.id = r.ReadInt32 ();
					player = me;
					isClient = true;
					Engine.Broadcast ("OnConnectedToServer", null);
				} else if (level != Engine.loadedLevel || !levelReady) {
					return;
				} else if (kind == Spawn) {
					string path = r.ReadString ();
					int id = r.ReadInt32 ();
					GameObject go = (GameObject)Object.Instantiate (Resources.Load (path), ReadVector (r), ReadRotation (r));
					go.networkView.viewID.id = id;
					known.Add (id);
				} else {
					int id = r.ReadInt32 ();
					NetworkView view = View (id);
					if (view == null && !known.Contains (id)) return;
					if (view != null && kind == Pose) {
						view.transform.position = ReadVector (r);
						view.transform.rotation = ReadRotation (r);
					} else if (view != null) {
						string name = r.ReadString ();
						Invoke (view, name, ReadArgs (r), sender);
					}
				}
				inbox.RemoveAt (0);
			}
		}
	}

	public static class MasterServer
	{
		static HostData[] hosts = new HostData[0];
		static bool answer;

		static string file {
			get { return Environment.GetEnvironmentVariable ("AIRWARFARE_MASTER_SERVER") ?? Path.Combine (Path.GetTempPath (), "airwarfare-master-server.txt"); }
		}

		// One host a line: game type, name, comment, port and the process that serves it.
		static List<string[]> Read ()
		{
			List<string[]> result = new List<string[]> ();
			if (!File.Exists (file)) return result;
			foreach (string line in File.ReadAllLines (file)) {
				string[] f = line.Split ('\t');
				if (f.Length == 5 && Alive (int.Parse (f[4]))) result.Add (f);
			}
			return result;
		}

		static bool Alive (int pid)
		{
			try {
				return !Process.GetProcessById (pid).HasExited;
			} catch (ArgumentException) {
				return false;
			}
		}

		internal static void Write (string gameType, string gameName, string comment, int port)
		{
			string pid = Environment.ProcessId.ToString ();
			List<string> lines = new List<string> ();
			foreach (string[] f in Read ())
				if (f[4] != pid) lines.Add (string.Join ("\t", f));
			if (gameType != null) lines.Add (string.Join ("\t", gameType, gameName, comment, port.ToString (), pid));
			File.WriteAllLines (file, lines);
		}

		/// <summary>
		/// Registration raises no OnMasterServerEvent here, whereas Unity reports
		/// RegistrationSucceeded or a failure.
		/// </summary>
		public static void RegisterHost (string gameTypeName, string gameName, string comment)
		{
			Write (gameTypeName, gameName, comment, Network.port);
		}

		public static void RequestHostList (string gameTypeName)
		{
			List<HostData> found = new List<HostData> ();
			foreach (string[] f in Read ()) {
				if (f[0] != gameTypeName) continue;
				HostData h = new HostData ();
				h.gameType = f[0];
				h.gameName = f[1];
				h.comment = f[2];
				h.ip = new string[] { "127.0.0.1" };
				h.port = int.Parse (f[3]);
				found.Add (h);
			}
			hosts = found.ToArray ();
			answer = true;
		}

		// The answer comes the frame after the request.
		internal static void Poll ()
		{
			if (!answer) return;
			answer = false;
			Engine.Broadcast ("OnMasterServerEvent", MasterServerEvent.HostListReceived);
		}

		public static HostData[] PollHostList () { return hosts; }
	}
}
