using UnityEngine;
using System.Collections;

/* Class that provides all the networking functions
 * 
 */

public class NetworkManager : MonoBehaviour {

	/* Hosts received from the master server */      
  	public HostData[] hostList = new HostData[0];
  	public string gameName = "Airwarfare Exercise";	        

  	public int lastLevelPrefix = 0;
		
	// Use this for initialization
	void Awake () {
      // LoadLevel disables sending only for group 0, so this view in group 1 can still send RPCs
      // during a level load.
      networkView.group = 1;
	}
  
  /* Registers a server with the master server (can select between joining an open game or a closed one) and starts the game */
  public void StartServer() {
    // Allows two connections on port 25000. NAT punchthrough is used only when there is no public
    // address.
    Network.InitializeServer(2, 25000, !Network.HavePublicAddress());
		register(true);
  }  

	public delegate void ClientJoined(NetworkPlayer player);
	public static event ClientJoined OnClientJoined;
	
	public delegate void MissionInfoSent(MissionInfo info);
	public static event MissionInfoSent OnMissionInfoSent;
	
	public delegate void PlayerReady();
	public static event PlayerReady OnPlayerReady;

	public void register(bool open)
	{
		string s = (open) ? "Open" : "Closed";
		// The game type must match the one in RequestHostList, or clients never see this host.
		MasterServer.RegisterHost("AirWarfareExercise", gameName, s);
	}

	
	public void StopServer()
	{
		Network.Disconnect();
	}
  
	/* Invoked when the server's ready to host a game */
  void OnServerInitialized() {
       
  }

// (The client starts here)
// Requests the host list from the master server
  public void RefreshHostList() {
     MasterServer.RequestHostList("AirWarfareExercise");   
  }

// Reads a list of hosts currently registered on the master server and saves it	
  void OnMasterServerEvent(MasterServerEvent msEvent) {
    if (msEvent == MasterServerEvent.HostListReceived) {
      // hostList starts as an empty array, so readers never see null before the first reply.
      hostList = MasterServer.PollHostList();
    }
  }

// Logs into a selected host game
// 1)Select the host from the window
// 2)Then this method is called
  public void JoinServer(HostData hostData)
  {
      Network.Connect(hostData);
  }

// Invoked on the client when connecting to a server was successful	
	void OnConnectedToServer() {
	}

	[RPC]
	void ReceiveMission(string serialized,byte[] mapData)
	{
		// A handler must be subscribed before this RPC arrives, since invoking an event with no
		// subscribers throws.
		OnMissionInfoSent(Mission.getInfo(serialized,mapData));
	}

	[RPC]
	void PlayerJoined(NetworkMessageInfo info)
	{
		// Unity fills info with the player who sent the RPC.
		OnClientJoined(info.sender);
	}
    
	[RPC]
	void SignalReady()
	{
		OnPlayerReady();
	}			

/* In Unity, we use Application.LoadLevel to switch between scenes
 * (a scene is a set of GameObjects, cameras, scripts, etc.)
 * However, when connected to a Unity multiplayer game, the server manages all the transmission of data,
 * so that new scene and its objects appear on the clients too. However, this only works if clients, applications,
 * and levels have the same number of componenets. Thus, the need of an additional LoadLevel method here,
 * one that makes sure levels are loaded correctly
 */
	[RPC]
	public IEnumerator LoadLevel( string level, int levelPrefix )
	{
		lastLevelPrefix = levelPrefix;
		// Sending and incoming messages are paused before the prefix changes and the level loads.
		// Messages tagged with the old prefix are then dropped instead of reaching objects in the
		// new scene.
		Network.SetSendingEnabled(0, false);
		Network.isMessageQueueRunning = false;
		Network.SetLevelPrefix(levelPrefix);
		Application.LoadLevel(level);
		// The level is loaded at the end of this frame, so the new scene is there two frames on;
		// then sending and the message queue run again.
		yield return null;
		yield return null;
		Network.isMessageQueueRunning = true;
		Network.SetSendingEnabled(0, true);
		// After the load every object gets OnNetworkLoadedLevel. Objects without that method are
		// skipped.
		foreach (GameObject go in FindObjectsOfType(typeof(GameObject)))
          go.SendMessage("OnNetworkLoadedLevel", SendMessageOptions.DontRequireReceiver);
    }
}
