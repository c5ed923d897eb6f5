/*
 * Holds the battle's shared state: per-team lists of aircraft, bases and SAM sites, the selected
 * unit, whose turn it is, the local player's team and the mission's win conditions. Other code
 * registers units through the add methods and reports losses through the destroyed methods. Those
 * update a private stat tracker and load scene 2 once a listed win condition is met. A turn change
 * fires OnTurnChanged, then waits for running coroutines before flipping teams, resetting the new
 * team's aircraft and, offline, running the red AI and passing the turn straight back. Actions are
 * forwarded to a ReplayRecorder, which is closed when scene 2 loads or the application quits.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/* This is a singleton class that deals with the game logic, containing lists of units, the current turn, etc.
 */

public class GameState : MonoBehaviour
{
	public delegate void SelectionChanged ();

	public static event SelectionChanged OnSelectionChanged;

	public enum Team
	{
		Red,
		Blue
	}

	public Team teamsTurn { get; private set; }

	public Team playerTeam { get; private set; }
	
	public delegate void TurnChanged ();
	
	public static event TurnChanged OnTurnChanged;

	void Awake ()
	{
		// Awake builds all the lists, so add and get calls are valid only after it has run. The
		// static instance is set later, in Start.
		ai = ScriptableObject.CreateInstance ("AIController") as AIController;
		aiHard = GetComponent<AIControllerHard>(); 
		blueUnits = new ArrayList ();
		redUnits = new ArrayList ();
		blueSams = new ArrayList();
		redSams = new ArrayList ();
		redBases = new ArrayList ();
		blueBases = new ArrayList ();
		selectedUnit = null;
		
		statTracker = new StatTracker ();
		replay = new ReplayRecorder ();
		
		teamsTurn = Team.Blue;
		
		// A networked client plays Red; a server or offline player plays Blue. Blue always moves
		// first.
		if (Network.isClient) {
			playerTeam = Team.Red;
		} else {
			playerTeam = Team.Blue;
		}
		combat = new Combat ();
		
		blueWon = false;
		
		winConds = new List<string>();

		// Mission.info must already be set when this object wakes.
		isHardAI = Mission.info.hardAi;
	}
	
	/// <summary>
	/// Entries are appended, not replaced, and are later matched as exact strings such as
	/// "DestroyAll Air".
	/// </summary>
	public void setWinCond (string [] winCond){
		for (int i = 0; i < winCond.Length; i++) {
			winConds.Add(winCond[i]);
		}
	}

	public void addBlue (GameObject blue)
	{
		blueUnits.Add (blue);
	}

	public void addRed (GameObject red)
	{
		redUnits.Add (red);
	}

	public void addBlueBase (GameObject blue)
	{
		blueBases.Add (blue);
	}
	
	public void addRedBase (GameObject red)
	{
		redBases.Add (red);
	}
	
	public void addRedSam (GameObject red)
	{
		redSams.Add(red);
	}
	
	public void addBlueSam (GameObject blue)
	{
		blueSams.Add (blue);
	}
	
	/// <summary>
	/// The getters return the live lists, so changes made by callers show up here.
	/// </summary>
	public ArrayList getBlueUnits ()
	{
		return blueUnits;
	}
	
	public ArrayList getRedUnits ()
	{
		return redUnits;
	}
	
	public ArrayList getBlueBases ()
	{
		return blueBases;
	}
	
	public ArrayList getRedBases ()
	{
		return redBases;
	}
	
	public ArrayList getRedSams ()
	{
		return redSams;
	}
	
	public ArrayList getBlueSams ()
	{
		return blueSams;
	}
	
	public GameObject getSelected ()
	{
		return selectedUnit;
	}
	
	/// <summary>
	/// Returns a new list in the order units, bases, SAM sites; adding to it does not change the
	/// stored lists.
	/// </summary>
	public ArrayList getAllRed ()
	{
		ArrayList result = new ArrayList ();
		result.AddRange (getRedUnits ());
		result.AddRange (getRedBases ());
		result.AddRange(getRedSams());
		return result;
	}
	
	public ArrayList getAllBlue ()
	{
		ArrayList result = new ArrayList ();
		result.AddRange (getBlueUnits ());
		result.AddRange (getBlueBases ());
		result.AddRange(getBlueSams());
		return result;
	}
	
	public void setSelected (GameObject obj)
	{
		selectedUnit = obj;
		
		if (OnSelectionChanged != null) {
			OnSelectionChanged ();
		}
	}
	
	/// <summary>
	/// Listeners hear OnTurnChanged before the team flips, because nextTurn is deferred until
	/// Utilities.coroutinesRunning reaches zero.
	/// </summary>
	public void turnIncrement ()
	{
		if (OnTurnChanged != null) {
			OnTurnChanged ();
		}
		
		CoroutineWaiter wait = new CoroutineWaiter ();
		StartCoroutine (wait.wait (nextTurn));
	}
	
	private void nextTurn ()
	{
		// Closing and reopening the Turn element keeps one replay Turn per team turn; recordBlue
		// opened the first one.
		statTracker.turnsTaken++;
		replay.endTurn ();
		replay.newTurn ();
		
		// Only the team whose turn begins has its range and its shot and move flags reset.
		if (teamsTurn == Team.Red) {
			teamsTurn = Team.Blue;
			
			foreach (GameObject obj in blueUnits) {
				AircraftAttributes attrib = obj.GetComponent<AircraftAttributes> ();
				attrib.resetRemainingRange ();
				attrib.hasShot = attrib.hasMoved = false;
			}
		} else {
			teamsTurn = Team.Red;
			
			foreach (GameObject obj in redUnits) {
				AircraftAttributes attrib = obj.GetComponent<AircraftAttributes> ();
				attrib.resetRemainingRange ();
				attrib.hasShot = attrib.hasMoved = false;
			}
			
			// With no network, red is the AI: it plays its turn, then turnIncrement hands play
			// back to blue through the same deferred path.
			if (!Network.isClient && !Network.isServer) {
				if (isHardAI) {
					aiHard.redTurn ();
				} else {
					ai.redTurn ();
				}
				
				this.turnIncrement ();
			}
		}
	}

	public void redUnitDestroyed(GameObject obj)
	{
		this.redUnits.Remove(obj);
		statTracker.redUnitsDestroyed++;
		// Winning depends on the mission's conditions: without a "DestroyAll Air" entry, losing
		// every aircraft does not end the game.
		if (redUnits.Count == 0 && winConds.Contains("DestroyAll Air"))
		{
			blueWon = true;
			redWon = false;
			Application.LoadLevel(2);
		}
	}
	
	public void redGroundDestroyed(GameObject obj)
	{
		// The tag decides the list: any tag containing "SAM" counts as a SAM site, and every other
		// tag as a base.
		if (obj.tag.Contains("SAM"))
		{
			redSams.Remove(obj);
			statTracker.redSamsDestroyed++;	
		}
		else
		{
			redBases.Remove (obj);
			statTracker.redBasesDestroyed++;
		}
		// && binds tighter than ||, so each clause is a separate condition. For example, with
		// "DestroyAll Ground", 0 bases plus 1 SAM left sums to 1, and blue has not yet won.
		if (redBases.Count == 0 && (winConds.Contains("DestroyAll C&C") || winConds.Contains("DestroyAll Airfields")) ||
		    redSams.Count == 0 &&winConds.Contains("DestroyAll SAMS")|| redSams.Count+redBases.Count==0 && winConds.Contains("DestroyAll Ground"))
		{
			blueWon = true;
			redWon = false;
			Application.LoadLevel(2);
		}

	}
		
	public void redMissileFired()
	{
		statTracker.redMissilesFired++;
	}
		

	public void blueUnitDestroyed(GameObject obj)
	{
		this.blueUnits.Remove(obj);
		statTracker.blueUnitsDestroyed++;
		if (blueUnits.Count == 0 && winConds.Contains("DestroyAll Air"))
		{
			blueWon = false;
			redWon = true;
			Application.LoadLevel(2);
		}
	}
	
	public void blueGroundDestroyed(GameObject obj)
	{
		if (obj.tag.Contains("SAM"))
		{
			blueSams.Remove(obj);
			statTracker.blueSamsDestroyed++;
		}
		else {
			blueBases.Remove (obj);
			statTracker.blueBasesDestroyed++;
		}
		if (blueBases.Count == 0 && (winConds.Contains("DestroyAll C&C") || winConds.Contains("DestroyAll Airfields")) ||
		    blueSams.Count == 0 &&winConds.Contains("DestroyAll SAMS")|| blueSams.Count+blueBases.Count==0 && winConds.Contains("DestroyAll Ground"))
		{
			blueWon = false;
			redWon = true;
			Application.LoadLevel(2);
		}

	}

	public void blueMissileFired()
	{
		statTracker.blueMissilesFired++;
	}

	public string getStats()
	{
		string result = string.Empty;

		// The result is from the local player's view: a blue win reads as Defeat on the red
		// client.
		if ((blueWon && playerTeam == Team.Blue) || (redWon && playerTeam == Team.Red))
		{
			result += "Victory!\n";
		} else {
			result += "Defeat!\n";
		}
		result += statTracker.ToString();
		
		return result;
	}
	
	private class StatTracker
	{
		public int redUnitsDestroyed;
		public int redMissilesFired;
		public int redBasesDestroyed;
		public int turnsTaken;
		public int blueUnitsDestroyed;
		public int blueMissilesFired;
		public int blueBasesDestroyed;
		public int redSamsDestroyed;
		public int blueSamsDestroyed;

		public StatTracker ()
		{
			redUnitsDestroyed = 0;
			redMissilesFired = 0;
			blueUnitsDestroyed = 0;
			blueMissilesFired = 0;
			// Starts at 1 so the opening turn counts; each nextTurn adds one.
			turnsTaken = 1;
			blueBasesDestroyed = 0;
			redBasesDestroyed=0;
			redSamsDestroyed = 0;
			blueSamsDestroyed = 0;
		}
		
		public override string ToString ()
		{
			string result = string.Empty;
			
			result += "Red Team Units Lost: " + redUnitsDestroyed + "\n";
			result += "Blue Team Units Lost: " + blueUnitsDestroyed + "\n";
			result += "Red Team Missiles Fired: " + redMissilesFired + "\n";
			result += "Blue Team Missiles Fired: " + blueMissilesFired + "\n";
			result += "Red Team Bases Lost: "+ redBasesDestroyed + "\n";
			result += "Blue Team Bases Lost: "+ blueBasesDestroyed + "\n";
			result += "Red Team SAMS Lost: "+ redSamsDestroyed + "\n";
			result += "Blue Team SAMS Lost: "+ blueSamsDestroyed + "\n";
			result += "Total turns taken: " + turnsTaken + "\n";

			return result;
		}
	}
	
	public const float turnTime = 0.1f;
	private ArrayList blueUnits;
	private ArrayList redUnits;
	private ArrayList redBases;
	private ArrayList blueBases;
	private ArrayList redSams;
	private ArrayList blueSams;
	private GameObject selectedUnit;
	private StatTracker statTracker;
	private AIController ai;
	private AIControllerHard aiHard;
	public bool blueWon;
	public bool redWon;
	public ReplayRecorder replay;
	public Combat combat;
	/// <summary>
	/// Set in Start, not Awake, so it is still null while other objects run Awake.
	/// </summary>
	public static GameState instance;
	private bool isHardAI;

	private List<string> winConds;
	
	public void recordShoot (GameObject shooter, GameObject defender, int wepIndex, bool didHit)
	{
		replay.recordShoot (shooter, defender, wepIndex, didHit);
	}
	
	public void recordMove (GameObject unit, Vector3 newPosition)
	{
		replay.recordMove (unit, newPosition);
	}
	
	public void recordGroup (GameObject unit, GameObject target)
	{
		replay.recordGrouping (unit, target);
	}

	public void recordMission (string title)
	{
		replay.recordMission (title);
	}
	
	public void recordRed ()
	{
		replay.recordRed (redUnits);
	}
	
	/// <summary>
	/// Blue is the last part of the setup, so the first turn opens after it.
	/// </summary>
	public void recordBlue ()
	{
		replay.recordBlue (blueUnits);
		replay.newTurn ();
	}

	// The battle ends when the Results screen loads, or when the game quits; the replay closes then.
	void OnLevelWasLoaded (int level)
	{
		if (level == 2) {
			OnApplicationQuit ();
		}
	}

	void OnApplicationQuit ()
	{
		// replay is set to null after closing, so a later quit or scene-2 load does not end the
		// XML a second time.
		if (replay != null) {
			replay.endTurn ();
			replay.endXml ();
			replay = null;
		}
	}


	// Update is called once per frame
	void Update ()
	{

	}
	
	void Start ()
	{
		instance = this;
		// DontDestroyOnLoad keeps this object, with its stats and replay, alive into the results
		// scene loaded as level 2.
		DontDestroyOnLoad (this.gameObject);
	}
}
