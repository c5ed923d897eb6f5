/*
 * Runs the game's front-end menu as a state machine drawn with Unity's immediate-mode GUI: OnGUI
 * dispatches on menuPage, and each draw method both renders its page and switches menuPage when a
 * button is clicked. Single player goes main, mission list, unit purchase, then the Battle scene;
 * multiplayer hosts pick a mission, start a server and send it by RPC, while joiners pick a host
 * and receive the mission through a NetworkManager event. The chosen mission and purchases live in
 * the static Mission.info, which the Battle scene is loaded after. The pages share one
 * scrollPosition and scrollAreaHeight, which are reset to zero whenever a list page is left.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Xml;

public class MainMenuGUI : MonoBehaviour {
	/// <summary>
	/// Computed once in Awake, so the button layout does not follow later screen resizes.
	/// </summary>
	private int yScreenCenter;
	private float unitPurchaseScrollviewWidth;
	
	private enum MenuPage {
		Main,
		SingleMissionSelect,
		UnitPurchase,
		HowToPlay,
		HowToPlay2,
		Multiplayer,
		MultiMissionSelect,
		MultiHost,
		MultiHostWait,
		MultiJoin,
		WaitForGame
	};
	private MenuPage menuPage;

	public GUISkin mySkin;
	private NetworkManager netManager;
	private bool otherReady;
	public float unitPurchaseScrollviewPercent = 0.5f;
	private GameObject selectedUnit;
	private float scrollviewWidth;
	public float missionSelectScrollviewPercent = 0.33f;
	private MissionInfo selectedMission;
	/// <summary>
	/// Content height of whichever scroll view is showing, 55 px per row; loadDefaultMissions adds
	/// to it, so it must already be zero when a mission list is loaded.
	/// </summary>
	private int scrollAreaHeight;
	private List<MissionInfo> missions = new List<MissionInfo>();
	private Vector2 scrollPosition = Vector2.zero;
	private string multiServerName = "Airwarfare Exercise";
	private HostData selectedHost;
	public Texture2D[] howToTextures;
	private bool hardAi = true;

	/// <summary>
	/// Scroll widths are fractions of the screen, e.g. 1920 px at 0.33 gives a 633.6 px mission
	/// list; the handlers are attached to static NetworkManager events.
	/// </summary>
	void Awake () {
		// Listen for players being joined or otherplayers being ready
		yScreenCenter = Screen.height/2;
		scrollviewWidth = Screen.width*missionSelectScrollviewPercent;
		unitPurchaseScrollviewWidth = Screen.width*unitPurchaseScrollviewPercent;
		netManager = GetComponent<NetworkManager>();
		NetworkManager.OnClientJoined += onPlayerJoined;
		NetworkManager.OnPlayerReady += onOtherPlayerReady;
		NetworkManager.OnMissionInfoSent += onMissionInfoReceived;
	}
	// Update is called once per frame
	void Update () {
		// quit
		if (Input.GetKeyDown(KeyCode.Escape)) {
			Application.Quit();
		}
	}
	/// <summary>
	/// Unity may call OnGUI several times per frame for layout and repaint, so a page change made
	/// in one draw method shows on the next call.
	/// </summary>
	void OnGUI(){
		if (mySkin != null) {
			GUI.skin = mySkin;
		}
		switch (menuPage) {
		case MenuPage.Main:
			drawMain();
			break;
		case MenuPage.HowToPlay:
			drawHowToPlay();
			break;
		case MenuPage.HowToPlay2:
			drawHowToPlay2();
			break;
		case MenuPage.SingleMissionSelect:
			drawSingleMissionSelect();
			break;
		case MenuPage.UnitPurchase:
			drawUnitPurchase();
			break;
		case MenuPage.Multiplayer:
			drawMultiplayer();
			break;
		case MenuPage.MultiMissionSelect:
			drawMultiMissionSelect();
			break;
		case MenuPage.MultiHost:
			drawMultiHost();
			break;
		case MenuPage.MultiHostWait:
			drawMultiHostWait();
			break;
		case MenuPage.MultiJoin:
			drawMultiJoin();
			break;
		case MenuPage.WaitForGame:
			drawWaitForGame();
			break;
		}
	}

	void drawHowToPlay() {
		string labelText = "Click on units to select them.\n\n"+
			"Click on an empty part of the map to deselect a unit.\n\n"+
			"Click on the buttons at the bottom to select "+
			"an action or weapon.\n\n"+
			"Click on the map or another unit to execute "+
			"the selected action.\n\n"+
			"Press escape to cancel an action.";
		// The screen is split into quadrants of half width and height/2-30, leaving 60 px at the
		// bottom for the Back/Next buttons; at 1080 px high the rows start at 0 and 510 and the
		// buttons at 1020.
		GUI.Label(new Rect(0,0,Screen.width/2, Screen.height/2-30), labelText, mySkin.customStyles[3]);
		GUI.Label(new Rect(Screen.width/2, 0, Screen.width/2, Screen.height/2-30), howToTextures[0], mySkin.customStyles[4]);
		GUI.Label(new Rect(0, Screen.height/2-30, Screen.width/2, Screen.height/2-30), howToTextures[2], mySkin.customStyles[4]);
		GUI.Label(new Rect(Screen.width/2, Screen.height/2-30, Screen.width/2, Screen.height/2-30), "Gray circles represent the selected unit's movement range.\n\nRed rings are the selected weapon's range.\n\nMove your units through green circles to refuel and re-arm.", mySkin.customStyles[3]);
		if (GUI.Button(new Rect(10, Screen.height-60, 100, 50), "Back")) {
			menuPage = MenuPage.Main;
		}
		if (GUI.Button(new Rect(Screen.width-110, Screen.height-60, 100, 50), "Next")) {
			menuPage = MenuPage.HowToPlay2;
		}
	}
	void drawHowToPlay2() {
		GUI.Label(new Rect(0,0,Screen.width/2, Screen.height/2-30), howToTextures[1], mySkin.customStyles[4]);
		GUI.Label(new Rect(Screen.width/2,0,Screen.width/2, Screen.height/2-30), "Press 'p' to quit, go back to the main menu, or see your "+
			"mission objectives.", mySkin.customStyles[3]);
		GUI.Label(new Rect(0, Screen.height/2-30,Screen.width, Screen.height/2-30), "<size=20>Other controls:</size>\n\n"+
			"Right Mouse Button: Click and drag to pan and tilt the camera\n"+
			"W, A, S, D: Move the camera around the map.\n"+
			"Q and E: Cycle through all of your units.\n"+
			"F: End your turn.", mySkin.customStyles[3]);
		if (GUI.Button(new Rect(10, Screen.height-60, 100, 50), "Back")) {
			menuPage = MenuPage.HowToPlay;
		}
		if (GUI.Button(new Rect(Screen.width-110, Screen.height-60, 100, 50), "Done")) {
			menuPage = MenuPage.Main;
		}
	}
	void drawWaitForGame() {
		// Polled on every GUI call; once onOtherPlayerReady sets otherReady the Battle scene is
		// loaded.
		GUI.Label(new Rect (0, 0, Screen.width, Screen.height), "Waiting for other player", mySkin.customStyles[2]);
		
		if (otherReady) {
			Application.LoadLevel("Battle");
		}
	}
	void drawMultiHostWait () {
		GUI.Label(new Rect (0, 0, Screen.width, Screen.height), "Waiting for player to join...", mySkin.customStyles[2]);
		if (GUI.Button(new Rect(10, Screen.height-60, 100, 50), "Back")){
			// Leaving the wait page shuts the server down again before returning to the main page.
			netManager.StopServer();
			menuPage = MenuPage.Main;
		}
	}
	void drawMultiMissionSelect() {
		// The viewport stops 80 px above the screen bottom to leave room for the buttons; rows are
		// 50 px tall with a 5 px gap, hence the 55 px step.
		scrollPosition = GUI.BeginScrollView( new Rect(10,10, scrollviewWidth, Screen.height-20-60), scrollPosition, new Rect(0,0,scrollviewWidth-20, scrollAreaHeight));
		int i=0;
		foreach (var mission in missions) {
			if (GUI.Button(new Rect(0,i,scrollviewWidth-20,50), mission.title)) {
				selectedMission = mission;
			}
			i+=55;
		}
		GUI.EndScrollView();
		if (selectedMission != null) {
			// Everything in the group is placed relative to the right half of the screen.
			GUI.BeginGroup(new Rect(Screen.width/2, 0, Screen.width/2, Screen.height));
				GUI.Box(new Rect(0,10,Screen.width/4-10,Screen.width/4-10), selectedMission.map);
				GUI.Label (new Rect(Screen.width/4, 10, Screen.width/4-10, Screen.width/4-10), getMissionInfo(selectedMission));
				// textfield to specify name
				GUI.Label(new Rect(0, Screen.height/2-25, 125, 25), "Server Name:");
				multiServerName = GUI.TextField(new Rect(125, Screen.height/2-25, 250,24), multiServerName);
				GUI.Label (new Rect(0, Screen.height/2+10, Screen.width/2, Screen.height/2-105), selectedMission.description);
			GUI.EndGroup();
		}
		if (GUI.Button(new Rect(10, Screen.height-60, 100, 50), "Back")) {
			scrollPosition = Vector2.zero;
			scrollAreaHeight = 0;
			menuPage = MenuPage.Multiplayer;
			selectedMission = null;
		}
		if (selectedMission == null) {
			// Greys out Start until a mission is chosen; GUI.enabled is set back to true
			// afterwards so later controls are not disabled.
			GUI.enabled = false;
		}
		if (GUI.Button(new Rect(Screen.width-110, Screen.height-60, 100, 50), "Start")) {
			// set the server name
			netManager.gameName = multiServerName;
			netManager.StartServer();
			Mission.info = selectedMission;
			// OthersBuffered keeps the call on the server, so a client that connects later still
			// gets the serialized mission and its map.
			networkView.RPC ("ReceiveMission", RPCMode.OthersBuffered, Mission.getSerialized(Mission.info), Mission.getMap(Mission.info));
			scrollPosition = Vector2.zero;
			scrollAreaHeight = 0;
			menuPage = MenuPage.MultiHostWait;
		}
		GUI.enabled = true;
	}
	void drawMultiJoin () {
		scrollPosition = GUI.BeginScrollView( new Rect(10,10, scrollviewWidth, Screen.height-20-60), scrollPosition, new Rect(0,0,scrollviewWidth-20, scrollAreaHeight));
		int i=0;
		if (GUI.Button(new Rect(0,i,scrollviewWidth-20,50), "Refresh List")) {
			netManager.RefreshHostList();
		}
		i+=55;
		// Hosts whose comment is "Closed" are skipped and take no row, so they do not add to the
		// scroll height.
		for (int j=0; j<netManager.hostList.Length; j++) {
			HostData data = netManager.hostList[j];
			if (data.comment == "Closed") {
				continue;
			}
			if (GUI.Button(new Rect(0,i,scrollviewWidth-20,50), data.gameName)) {
				selectedHost = data;
				// Clicking a host connects at once; selectedMission is filled later by
				// onMissionInfoReceived when the host's buffered mission arrives.
				netManager.JoinServer(selectedHost);
			}
			i+=55;
		}
		// The next frame's scroll view holds the Refresh row and every listed host.
		scrollAreaHeight = i;
		GUI.EndScrollView();
		if (selectedMission != null) {
			GUI.BeginGroup(new Rect(Screen.width/2, 0, Screen.width/2, Screen.height));
				GUI.Box(new Rect(0,10,Screen.width/4-10,Screen.width/4-10), selectedMission.map);
				GUI.Label (new Rect(Screen.width/4, 10, Screen.width/4-10, Screen.width/4-10), getMissionInfo(selectedMission));
				GUI.Label (new Rect(0, Screen.height/2+10, Screen.width/2, Screen.height/2-105), selectedMission.description);
			GUI.EndGroup();
		}
		if (GUI.Button(new Rect(10, Screen.height-60, 100, 50), "Back")) {
			scrollPosition = Vector2.zero;
			scrollAreaHeight = 0;
			menuPage = MenuPage.Multiplayer;
			selectedHost = null;
			selectedMission = null;
		}
		// Join stays disabled until both a host has been clicked and its mission has been
		// received.
		if (selectedHost == null || selectedMission == null) {
			GUI.enabled = false;
		}
		if (GUI.Button(new Rect(Screen.width-110, Screen.height-60, 100, 50), "Join")) {
			// The server is told a player joined; this client then goes straight to buying red
			// aircraft.
			networkView.RPC ("PlayerJoined", RPCMode.Server, new object[0]);
			scrollPosition = Vector2.zero;
			scrollAreaHeight = 0;
			Mission.info = selectedMission;
			menuPage = MenuPage.UnitPurchase;
		}
		GUI.enabled = true; // turn this back on
	}
	void drawMultiHost () {
		if (GUI.Button(new Rect(10, Screen.height-60, 100, 50), "Back")) {
			menuPage = MenuPage.Multiplayer;
		}
	}
	void drawMultiplayer () {
		if (GUI.Button (new Rect (Screen.width/2-100, yScreenCenter-150, 200, 100), "Host Match")) {
			// The multiplayer mission list is loaded only when hosting; joiners get their mission
			// from the host.
			missions = loadDefaultMissions("Multi");
			menuPage = MenuPage.MultiMissionSelect;
		}
		if (GUI.Button (new Rect(Screen.width/2-100, yScreenCenter, 200, 100), "Join Match")) {
			menuPage = MenuPage.MultiJoin;
		}
		if (GUI.Button(new Rect(10, Screen.height-60, 100, 50), "Back")) {
			menuPage = MenuPage.Main;
		}
	}
	void drawMain () {
		if (GUI.Button (new Rect(Screen.width/2-100, yScreenCenter-175, 200, 100), "Single Player")) {
			missions = loadDefaultMissions("Single");
			menuPage = MenuPage.SingleMissionSelect;
		}
		if (GUI.Button (new Rect(Screen.width/2-100, yScreenCenter-50, 200, 100), "Multiplayer")) {
			// The host list is refreshed here so it is ready by the time the Join page opens.
			netManager.RefreshHostList();
			menuPage = MenuPage.Multiplayer;
		}
		if (GUI.Button (new Rect(Screen.width/2-100, yScreenCenter+75, 200, 100), "How To Play")) {
			menuPage = MenuPage.HowToPlay;
		}
		if (GUI.Button(new Rect(10, Screen.height-60, 100, 50), "Exit")) {
			Application.Quit();
		}
	}
	void drawUnitPurchase () {
		// The content rect uses the height from the previous call, since scrollAreaHeight is
		// zeroed and recounted below it.
		scrollPosition = GUI.BeginScrollView(new Rect(10, 10, unitPurchaseScrollviewWidth, Screen.height-20-60), scrollPosition, new Rect(0,0,unitPurchaseScrollviewWidth-20, scrollAreaHeight));
		scrollAreaHeight = 0;
		int i = 0;
		List<GameObject> units;
		// A network client plays the red side; the host and single player play blue.
		if (Network.isClient) {
			units = Mission.info.redAircraft;
		} else {
			units = Mission.info.blueAircraft;
		}
		for (int j=0; j<units.Count; j++) {
			GameObject unit = units[j];
			if (GUI.Button (new Rect(0, i, unitPurchaseScrollviewWidth-20, 50), unit.GetComponent<AircraftAttributes>().type)) {
				selectedUnit = unit;
			}
			i+=55;
			scrollAreaHeight+=55;
		}
		GUI.EndScrollView();
		if (selectedUnit != null) {
			GUI.BeginGroup(new Rect(Screen.width/2, 0, Screen.width/2, Screen.height));
				AircraftAttributes att = selectedUnit.GetComponent<AircraftAttributes>();
				GUI.Box(new Rect(0,10,Screen.width/4-10,Screen.width/4-10), att.unitImage);
				GUI.Label (new Rect(Screen.width/4, 10, Screen.width/4-10, Screen.width/4-10), getUnitInfo(selectedUnit));
				// Shows "1 Unit" for exactly one and "N Units" otherwise, e.g. "0 Units" or "3
				// Units".
				GUI.Label (new Rect(0, Screen.height/2, Screen.width/4-10, 50), getNumberPurchased(selectedUnit) == 1 ? getNumberPurchased(selectedUnit) + " Unit" : getNumberPurchased(selectedUnit) + " Units", mySkin.customStyles[0]);
				if (GUI.Button(new Rect(Screen.width/4,Screen.height/2,100,50), "Sell")) {
					removeUnit(selectedUnit);
				}
				if (GUI.Button(new Rect(Screen.width/4+110,Screen.height/2,100,50), "Buy")) {
					buyUnit(selectedUnit);
				}
			GUI.EndGroup();
		}
		uint budget;
		if (Network.isClient) {
			budget = Mission.info.redBudget;
		} else {
			budget = Mission.info.blueBudget;
		}
		double realNumber = 0;
		// Whole millions print as an integer, e.g. 5000000 gives "$5 Million"; otherwise the value
		// is shown in currency format with one decimal, e.g. 2500000 gives 2.5, "$2.5 Million"
		// under an en-US culture.
		if (budget % 1000000 == 0) {
			realNumber = budget/1000000;
			GUI.Label (new Rect(10, Screen.height-60, 250, 50), String.Format("Budget: ${0:G} Million", realNumber), mySkin.customStyles[0]);
		} else {
			realNumber = (double)budget/1000000;
			GUI.Label (new Rect(10, Screen.height-60, 250, 50), String.Format("Budget: {0:C1} Million", realNumber), mySkin.customStyles[0]);
		}
		
		// Start is enabled only once at least one unit is bought: in multiplayer by counting the
		// side's recorded names, in single player by the instantiated blue aircraft.
		GUI.enabled = false;
		if (Network.isClient || Network.isServer) {
			// for multiplayer, ensure that at least one unit has been purchased
			if (Network.isClient) {
				foreach (GameObject unit in Mission.info.redAircraft) {
					if (getNumberPurchased(unit) > 0) {
						GUI.enabled = true;
					}
				}
			} else {
				foreach (GameObject unit in Mission.info.blueAircraft) {
					if (getNumberPurchased(unit) > 0) {
						GUI.enabled = true;
					}
				}
			}
		} else if (Mission.info.purchasedBlueAircraft.Count > 0) {
			GUI.enabled = true;
		}
		if (GUI.Button(new Rect(Screen.width-110, Screen.height-60, 100, 50), "Start")) {
			// clear scroll position for next time
			scrollAreaHeight = 0;
			// do not destroy bases or purchased items
			foreach (GameObject obj in Mission.info.blueBases) {
				// Bases, SAMs and purchased aircraft are kept alive across the load of the Battle
				// scene.
				DontDestroyOnLoad(obj);
			}
			foreach (GameObject obj in Mission.info.redBases) {
				DontDestroyOnLoad(obj);
			}
			foreach (GameObject obj in Mission.info.blueSams) {
				DontDestroyOnLoad(obj);
			}
			foreach (GameObject obj in Mission.info.redSams) {
				DontDestroyOnLoad(obj);
			}
			foreach (GameObject aircraft in Mission.info.purchasedRedAircraft) {
				DontDestroyOnLoad(aircraft);
			}
			foreach (GameObject aircraft in Mission.info.purchasedBlueAircraft) {
				DontDestroyOnLoad(aircraft);
			}
			RefuelingIndicator.resetInit();
			if (Network.isClient || Network.isServer) {
				// In multiplayer the other side is told this player is ready, and this page waits
				// until the other's SignalReady arrives before loading Battle.
				networkView.RPC ("SignalReady", RPCMode.OthersBuffered, new object[0]);
				menuPage = MenuPage.WaitForGame;
			} else {
				Application.LoadLevel("Battle");
			}
		}
	}
	void drawSingleMissionSelect () {
		scrollPosition = GUI.BeginScrollView( new Rect(10,10, scrollviewWidth, Screen.height-20-60), scrollPosition, new Rect(0,0,scrollviewWidth-20, scrollAreaHeight));
		int i=0;
		foreach (var mission in missions) {
			if (GUI.Button(new Rect(0,i,scrollviewWidth-20,50), mission.title)) {
				selectedMission = mission;
			}
			i+=55;
		}
		GUI.EndScrollView();
		if (selectedMission != null) {
			GUI.BeginGroup(new Rect(Screen.width/2, 0, Screen.width/2, Screen.height));
				GUI.Box(new Rect(0,10,Screen.width/4-10,Screen.width/4-10), selectedMission.map);
				GUI.Label (new Rect(Screen.width/4, 10, Screen.width/4-10, Screen.width/4-10), getMissionInfo(selectedMission));
				GUI.Label(new Rect(0, Screen.height/2-25, 150, 25), "AI Difficulty:");
				// Both toggles mirror the one hardAi flag, so exactly one shows as checked;
				// clicking Normal when it is unchecked sets hardAi to false, and clicking Hard
				// when unchecked sets it to true.
				hardAi = !GUI.Toggle(new Rect(150, Screen.height/2-25, 75, 25), !hardAi, "Normal");
				hardAi = GUI.Toggle(new Rect(225, Screen.height/2-25, 75, 25), hardAi, "Hard");
				GUI.Label (new Rect(0, Screen.height/2+10, Screen.width/2, Screen.height/2-105), selectedMission.description);
			GUI.EndGroup();
		}
		if (GUI.Button(new Rect(10, Screen.height-60, 100, 50), "Back")) {
			scrollPosition = Vector2.zero;
			scrollAreaHeight = 0;
			menuPage = MenuPage.Main;
			selectedMission = null;
		}
		if (selectedMission == null) {
			GUI.enabled = false;
		}
		if (GUI.Button(new Rect(Screen.width-110, Screen.height-60, 100, 50), "Start")) {
			Mission.info = selectedMission;
			// The difficulty is copied into the mission only at Start, so toggling after that has
			// no effect on Mission.info.
			Mission.info.hardAi = hardAi;
			scrollPosition = Vector2.zero;
			scrollAreaHeight = 0;
			menuPage = MenuPage.UnitPurchase;
		}
		GUI.enabled = true;
	}

	/// <summary>
	/// Raised through NetworkManager when the host's mission arrives on a joining client;
	/// drawMultiJoin then shows it and enables Join.
	/// </summary>
	private void onMissionInfoReceived(MissionInfo mission) {
		selectedMission = mission;
	}
	private void onOtherPlayerReady() {
		otherReady = true;
	}
	/// <summary>
	/// Drops every connection other than the joining player and this machine, so a match holds just
	/// two players, then moves the host to unit purchase.
	/// </summary>
	private void onPlayerJoined(NetworkPlayer player) {
		for (int i=0; i<Network.connections.Length; i++) {
			// need to do direct comparison
			// using equals fails
			if (Network.connections[i] != player 
				&& Network.connections[i] != Network.player) {
				Network.CloseConnection(Network.connections[i], false);
			}
		}
		netManager.register(false);
		menuPage = MenuPage.UnitPurchase;
	}
	/// <summary>
	/// In multiplayer the count is of recorded names with "(Clone)" stripped and trimmed, e.g.
	/// "F16(Clone)" counts as "F16"; in single player it is the number of bought copies with the
	/// same AircraftAttributes type.
	/// </summary>
	private int getNumberPurchased(GameObject unit) {
		int result = 0;
		if (Network.isClient || Network.isServer) {
			List<string> multiList;
			string searchFor = unit.name.Replace("(Clone)",String.Empty).Trim();
			if (Network.isClient) {
				multiList = Mission.info.multiPurchasedRed;
			} else {
				multiList = Mission.info.multiPurchasedBlue;
			}
			foreach (var item in multiList) {
				if (item == searchFor) {
					result++;
				}
			}
		} else {
			var purchasedList = Mission.info.purchasedBlueAircraft;
			foreach (var item in purchasedList) {
				if (item.GetComponent<AircraftAttributes>().type == 
					unit.GetComponent<AircraftAttributes>().type) {
						result++;
				}
			}
		}
		return result;
	}
	/// <summary>
	/// Deducts the price from the current side's budget, then records the purchase: a name string
	/// in multiplayer, or a copy kept across the scene load in single player.
	/// </summary>
	private void buyUnit (GameObject unit) {
		uint budget;
		if (Network.isClient) {
			budget = Mission.info.redBudget;
		} else {
			budget = Mission.info.blueBudget;
		}
		// The price is deducted only when it is within the budget, so the uint subtraction that
		// follows cannot wrap.
		if (unit.GetComponent<AircraftAttributes>().price <= budget) {
			// deduct amount previously set
			if (Network.isClient) {
				Mission.info.redBudget -= (uint)unit.GetComponent<AircraftAttributes>().price;
			} else {
				Mission.info.blueBudget -= (uint)unit.GetComponent<AircraftAttributes>().price;
			}
			if (Network.isClient || Network.isServer) {
				// in this case, we just need to count the total number of
				// each unit being purchased
				string purchase = unit.name.Replace("(Clone)",String.Empty).Trim();
				if (Network.isClient) {
					Mission.info.multiPurchasedRed.Add(purchase);
				} else {
					Mission.info.multiPurchasedBlue.Add(purchase);
				}
			} else {
				// add to spawn list
				GameObject purchasedObject = Instantiate(unit) as GameObject;
				DontDestroyOnLoad(purchasedObject.gameObject);
				Mission.info.purchasedBlueAircraft.Add(purchasedObject);
			}
		}
	}
	/// <summary>
	/// Undoes one purchase of the unit's kind and refunds its price, doing nothing when none are
	/// bought.
	/// </summary>
	private void removeUnit (GameObject unit) {
		// make sure you have some to remove
		if (getNumberPurchased(unit) > 0) {
			if (Network.isClient || Network.isServer) {
				string purchase = unit.name.Replace("(Clone)",String.Empty).Trim();
				if (Network.isClient) {
					// List.Remove drops only the first matching name, so one sale removes one
					// unit.
					Mission.info.multiPurchasedRed.Remove(purchase);
				} else {
					Mission.info.multiPurchasedBlue.Remove(purchase);
				}
			} else {
				var purchasedList = Mission.info.purchasedBlueAircraft;
				// Removes and destroys the first bought copy of the same type, then stops so only
				// one is sold.
				for (int i=0; i<purchasedList.Count; i++) {
					var item = purchasedList[i];
					if (item.GetComponent<AircraftAttributes>().type == 
						unit.GetComponent<AircraftAttributes>().type) {
							Mission.info.purchasedBlueAircraft.Remove(item);
							Destroy(item);
							break;
					}
				}
			}
			// either way, return money to the bank
			if (Network.isClient) {
				Mission.info.redBudget += (uint)unit.GetComponent<AircraftAttributes>().price;
			} else {
				Mission.info.blueBudget += (uint)unit.GetComponent<AircraftAttributes>().price;
			}
		}
	}
	/// <summary>
	/// Builds a multi-line text block of type, price, fuel range and each weapon with its ammo
	/// count; ammo[i] is paired with weapons[i].
	/// </summary>
	private string getUnitInfo(GameObject aircraft) {
		AircraftAttributes att = aircraft.GetComponent<AircraftAttributes>();
		double realNumber = 0;
		string info = string.Empty;
		info += att.type + "\n";
		// Price uses the same formatting as the budget, e.g. 3000000 gives "$3 Million".
		if (att.price % 1000000 == 0) {
			realNumber = att.price/1000000;
			info += "Price: " + String.Format("${0:G} Million", realNumber) + "\n";
		} else {
			realNumber = (double)att.price/1000000;
			info += "Price: " + String.Format("{0:C1} Million", realNumber) + "\n";
		}
		info += "Range: " + att.fuelRange + " mi.\n";
		info += "Weapons:\n";
		AircraftWeapons weapons = aircraft.GetComponent<AircraftWeapons>();
		for (int i=0; i<weapons.weapons.Length; i++) {
			info += weapons.ammo[i] + "X " + weapons.weapons[i].GetComponent<WeaponAttributes>().Type + "\n";
		}
		return info;
	}
	/// <summary>
	/// Joins the win conditions with ", " and cuts the trailing two characters, e.g. A and B give
	/// "A, B, " then "A, B"; it expects at least one win condition.
	/// </summary>
	public static string getMissionInfo(MissionInfo mission) {
		string info = string.Empty;
		info += mission.title + "\n";
		string s = string.Empty;
		foreach (var item in mission.winCond) {
			s += item + ", ";
		}
		info += "Win Condition: " + s.Substring(0, s.Length-2);
		return info;
	}
	/// <summary>
	/// Loads every text asset under the Resources folder named type+"Missions", e.g.
	/// "SingleMissions", parses each as XML into a MissionInfo and adds 55 px of scroll height per
	/// mission.
	/// </summary>
	private List<MissionInfo> loadDefaultMissions(string type) {
		List<MissionInfo> missions = new List<MissionInfo>();
		XMLParser parser = new XMLParser();
		TextAsset[] xmls = Resources.LoadAll<TextAsset>(type+"Missions");
		foreach (var xml in xmls) {
			scrollAreaHeight += 55;
			XmlDocument doc = new XmlDocument();
			doc.LoadXml(xml.text);
			missions.Add(parser.Parse(doc, xml.name));
		}
		return missions;
	}
}
