// Stands in for Unity's legacy network and its master server (the master server kept in a file on this machine).
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;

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
		static int sceneIds, localIds = 1000000;
		internal static int port;

		public static bool isClient { get; private set; }
		public static bool isServer { get; private set; }
		public static bool isMessageQueueRunning = true;
		public static NetworkPlayer player { get; private set; }
		public static NetworkPlayer[] connections { get { return new NetworkPlayer[0]; } }

		// Scene views are numbered in the order the level makes them, so every peer gives them the same ids.
		internal static void Register (NetworkView view)
		{
			view.viewID.id = Engine.buildingLevel ? ++sceneIds : ++localIds;
		}

		internal static void LevelLoaded () { sceneIds = 0; }

		internal static void Poll () { MasterServer.Poll (); }

		internal static void Send (NetworkView view, string name, RPCMode mode, object[] args) { }

		public static bool HavePublicAddress () { return false; }

		public static void InitializeServer (int connections, int listenPort, bool useNat) { port = listenPort; }

		public static void Connect (HostData host) { }

		public static void Disconnect () { }

		public static void CloseConnection (NetworkPlayer target, bool sendDisconnectionNotification) { }

		public static void SetSendingEnabled (int group, bool enabled) { }

		public static void SetLevelPrefix (int prefix) { }

		public static Object Instantiate (Object prefab, Vector3 position, Quaternion rotation, int group)
		{
			return Object.Instantiate (prefab, position, rotation);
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
