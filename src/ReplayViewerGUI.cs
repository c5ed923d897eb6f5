using UnityEngine;
using System.Xml;
using System.Collections.Generic;
using System.IO; 
using System.Linq;

/// <summary>
/// Replay viewer GU.
/// </summary>
public class ReplayViewerGUI : MonoBehaviour {
	enum Pages
	{
		Main,
		Title,
		Map,
		Units,
		Placement
	};
	
	public GUISkin mySkin;
	
	public float missionSelectScrollviewPercent = 0.33f;				// Determines size of scrollview screen using a percentage.
	
	private Pages mainMenu;
	private int yScreenCenter;											// Height center of the screen
	private float scrollviewWidth;										// Width of the scrollview screen, based on the percentage
	private Vector2 scrollPosition = Vector2.zero;
	private string multiServerName = "Airwarfare Exercise";				// Name of a multiplayer game
	private bool hardAi = false;										// Used to identify if the AI is hard
	private MissionInfo selectedMission;								// Represents the mission information
	private int scrollAreaHeight;
	private HostData selectedHost;										// Server host information
	
	private string savedGamesPath = System.Environment.ExpandEnvironmentVariables("%USERPROFILE%\\Saved Games");		// Windows saved games directory. Location of missions
	
	/// <summary>
	/// Sets initial GUI variables.
	/// </summary>
	private void Awake()
	{
		yScreenCenter = Screen.height / 2;							// Get the y height of the center of the screen
		// Computed once, so a resolution change later keeps the old width.
		scrollviewWidth = Screen.width * missionSelectScrollviewPercent;				// Get the width of the screen according to the given percentage
	}
	
	/// <summary>
	/// Default Start.
	/// </summary>
	private void Start ()
	{
	}
	
	/// <summary>
	/// Default Update
	/// </summary>
	private void Update ()
	{
		
	}
	
	/// <summary>
	/// Raises the GUI event.
	/// </summary>
	private void OnGUI()
	{
		if(mySkin != null)
		{
			GUI.skin = mySkin;
		}

		drawSelectReplay();
		
	}
	
	/// <summary>
	/// Draws the replay selection.
	/// </summary>
	private void drawSelectReplay()
	{		
		scrollAreaHeight = 550;

		// The view height leaves room for the 60-pixel button row at the bottom; the content
		// height is fixed at 550.
		scrollPosition = GUI.BeginScrollView(new Rect(10, 10, scrollviewWidth, Screen.height - 20 - 60), scrollPosition, new Rect(0, 0, scrollviewWidth - 20, scrollAreaHeight));
		
		int y = 0;
		string mission = string.Empty;

		// Ten rows 55 apart need 550 pixels, which matches scrollAreaHeight.
		for(int i = 0; i < 10; i ++) {
			if(GUI.Button(new Rect(0, y, scrollviewWidth - 20, 50), "test " + i))
			{
				// The pressed label is held in a local that is reset every OnGUI pass.
				mission = "test " + i;
			}
			y += 55;
		}
		
		GUI.EndScrollView();
				
		if(GUI.Button(new Rect(10, Screen.height - 60, 100, 50), "Back"))
		{
			scrollPosition = Vector2.zero;
			// Reset to 0 so loadDefaultMissions can grow it again by 55 per mission.
			scrollAreaHeight = 0;
			
			loadReplays();
		}
		
		if(GUI.Button(new Rect(Screen.width - 110, Screen.height - 60, 100, 50), "Start"))
		{
			// The Start button does nothing until a mission has been chosen.
			if(selectedMission != null)
			{
				Mission.info = selectedMission;
				// Written after the assignment, so it changes the selected object itself.
				Mission.info.hardAi = hardAi;
				
				scrollPosition = Vector2.zero;
				scrollAreaHeight = 0;
			}
		}
	}
	
	/// <summary>
	/// Gets the mission information.
	/// </summary>
	/// <returns>The mission info.</returns>
	/// <param name="mission">Mission.</param>
	private string getMissionInfo(MissionInfo mission)
	{
		string info = string.Empty;
		
		info += mission.title + "\n";					// Add title and a newline character
		
		string win = string.Empty;
		
		foreach(string win_cond in mission.winCond)
		{
			win += win_cond + ", ";						// Construct the win condition
		}
		
		// Cuts off the trailing ", ". An empty winCond leaves win empty, and Substring(0, -2) then
		// throws.
		info += "Win Condition: " + win.Substring(0, win.Length - 2);
		
		return info;
	}
	
	/// <summary>
	/// Loads the default missions.
	/// </summary>
	/// <returns>The default missions.</returns>
	/// <param name="type">Type.</param>
	private List<MissionInfo> loadDefaultMissions(string type)
	{
		List<MissionInfo> missionList = new List<MissionInfo>();
		
		XMLParser parser = new XMLParser();												// Creating a XMLParser
		

		// Loads from a Resources folder named type plus "Missions".
		TextAsset[] missionArray = Resources.LoadAll<TextAsset>(type + "Missions");		// Load the pre-made missions into an array
		
		foreach(TextAsset asset in missionArray)
		{
			// Each mission adds a 55-pixel row, matching the button spacing.
			scrollAreaHeight += 55;
			
			XmlDocument xml = new XmlDocument();										// Create an xmlDocument for each pre-made mission
			// LoadXml throws on malformed text, which stops the whole load.
			xml.LoadXml(asset.text);													// Load the xml information into the xmlDocument
			
			missionList.Add( parser.Parse(xml, asset.name) );					// Parse the xml based on the requirements
		}
		
		return missionList;
	}
	
	/// <summary>
	/// Loads the custom replays.
	/// </summary>
	/// <returns>The replays.</returns>
	private string[] loadReplays()
	{
        XmlDocument xml = new XmlDocument();
		
		string[] replayPaths;
		
            // Returns bare file names, not full paths. Directory.GetFiles throws if the folder
            // does not exist.
            replayPaths = Directory.GetFiles(savedGamesPath).Select(path => Path.GetFileName(path)).ToArray();

        foreach (string str in replayPaths)
        {
            Debug.Log(str);
        }
		
		return replayPaths;
	}
}
