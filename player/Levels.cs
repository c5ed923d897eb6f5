// Stands in for the Unity editor's scenes and build settings: what each level holds when it loads.
using UnityEngine;

public static class Levels
{
	/// <summary>
	/// The order gives each level its index, which OnLevelWasLoaded receives: MainMenu 0, Battle 1,
	/// Results 2, MissionEditor 3, ReplayViewer 4.
	/// </summary>
	public static readonly string[] buildSettings = { "MainMenu", "Battle", "Results", "MissionEditor", "ReplayViewer" };

	static T Add<T> (GameObject go) where T : Component { return Prefabs.Add<T> (go); }

	/// <summary>
	/// Five empty custom styles, so scripts that index customStyles from 0 to 4 always find a
	/// style.
	/// </summary>
	static GUISkin Skin ()
	{
		GUISkin skin = new GUISkin ();
		skin.customStyles = new GUIStyle[5];
		for (int i = 0; i < 5; i++) skin.customStyles[i] = new GUIStyle ();
		return skin;
	}

	/// <summary>
	/// The indicator's renderer sits on its Marker child and is hidden unless shown is true.
	/// </summary>
	static GameObject Indicator (string name, bool shown)
	{
		GameObject go = new GameObject (name);
		Prefabs.Child (go, "Marker").renderer.enabled = shown;
		return go;
	}

	/// <summary>
	/// Each side gets empty Air and Ground children, so an object placed under one shows in world
	/// as, for example, Blue/Air/Fighter Blue.
	/// </summary>
	static GameObject Side (string name)
	{
		GameObject side = new GameObject (name);
		new GameObject ("Air").transform.parent = side.transform;
		new GameObject ("Ground").transform.parent = side.transform;
		return side;
	}

	/// <summary>
	/// This runs inside Engine.LoadNow with buildingLevel set. LoadNow calls Awake on the scripts
	/// waiting in pendingAwake only after this returns. An unknown level name builds nothing and
	/// leaves the scene empty.
	/// </summary>
	public static void Build (string level)
	{
		switch (level) {
		case "MainMenu":
			GameObject menu = new GameObject ("Menu");
			Add<NetworkView> (menu);
			Add<NetworkManager> (menu);
			MainMenuGUI gui = Add<MainMenuGUI> (menu);
			gui.mySkin = Skin ();
			gui.howToTextures = new Texture2D[] { Prefabs.Blank ("How To Play 1"), Prefabs.Blank ("How To Play 2"), Prefabs.Blank ("How To Play 3") };
			Add<ReadXML> (menu);
			break;
		case "Battle":
			GameObject controller = new GameObject ("GameController");
			controller.tag = "GameController";
			Add<NetworkView> (controller);
			Add<GameState> (controller);
			Add<BattleNetworking> (controller);
			Add<InitializeMap> (controller);
			Add<AIControllerHard> (controller);
			Side ("Blue");
			Side ("Red");
			GameObject target = new GameObject ("Camera Target");
			GameObject moveCursor = Indicator ("Move Cursor", false);
			GameObject camera = new GameObject ("Main Camera");
			// Camera.main finds only an enabled camera with this tag. Host.ScreenPoint needs it,
			// so clickon and clickat fail without it.
			camera.tag = "MainCamera";
			Add<Camera> (camera);
			BattleGUI battleGui = Add<BattleGUI> (camera);
			battleGui.skin = Skin ();
			battleGui.mapDotBlue = Prefabs.Blank ("Map Dot Blue");
			battleGui.mapDotRed = Prefabs.Blank ("Map Dot Red");
			battleGui.mapDotSelected = Prefabs.Blank ("Map Dot Selected");
			battleGui.attack_Cursor = Prefabs.Blank ("Attack Cursor");
			battleGui.join_Cursor = Prefabs.Blank ("Join Cursor");
			battleGui.moveCursor = moveCursor;
			Add<ViewMovement> (camera).target = target.transform;
			Add<InputManager> (camera);
			GameObject selection = Indicator ("Selection Indicator", false);
			selection.tag = "SelectionIndicator";
			Add<IndicatorBounce> (selection);
			GameObject weaponRange = new GameObject ("Weapon Range");
			// Both range markers start with their renderers hidden.
			Add<Renderer> (weaponRange).enabled = false;
			Add<WeaponDistanceIndicator> (weaponRange);
			GameObject moveRange = new GameObject ("Move Range");
			Add<Renderer> (moveRange).enabled = false;
			Add<MoveDistanceIndicator> (moveRange);
			Add<RefuelingIndicator> (new GameObject ("Refueling"));
			Add<FogOfWar> (new GameObject ("Fog"));
			break;
		case "Results":
			GameObject results = new GameObject ("Results");
			Add<AudioSource> (results);
			ResultScreen screen = Add<ResultScreen> (results);
			screen.skin = Skin ();
			screen.winMusic = new AudioClip ();
			screen.winMusic.name = "Win";
			screen.loseMusic = new AudioClip ();
			screen.loseMusic.name = "Lose";
			// Each background is named and tagged the same, WinBG or LoseBG, and its GUITexture
			// starts disabled.
			foreach (string tag in new string[] { "WinBG", "LoseBG" }) {
				GameObject background = new GameObject (tag);
				background.tag = tag;
				Add<GUITexture> (background).enabled = false;
				Add<GuiRatioFixer> (background);
			}
			break;
		case "MissionEditor":
			Add<MissionEditor> (new GameObject ("Mission Editor"));
			break;
		case "ReplayViewer":
			Add<ReplayViewerGUI> (new GameObject ("Replay Viewer"));
			break;
		}
	}
}
