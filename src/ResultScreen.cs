/*
 * Shows the end-of-match screen. Awake caches GameState from the GameController-tagged object so
 * that Start can use it. Start shows the win or the lose background and music, and OnGUI draws the
 * stats box and the Main Menu and Quit buttons, which disconnect any network session first.
 */
using UnityEngine;

/// <summary>
/// Result screen.
/// </summary>
public class ResultScreen : MonoBehaviour {
	private GameState state;
	private AudioSource musicPlayer;
	public AudioClip winMusic;
	public AudioClip loseMusic;
	public GUISkin skin;
	// Use this for initialization
	void Awake () {
		state = GameObject.FindWithTag("GameController").GetComponent<GameState>();
	}
	
	void Start () {
		// A win only counts when the flag of the player's own team is set; every other case,
		// including neither flag set, takes the lose branch.
		if ((state.blueWon && state.playerTeam == GameState.Team.Blue) || 
		    (state.redWon && state.playerTeam == GameState.Team.Red)) {
			GameObject.FindWithTag("WinBG").gameObject.GetComponent<GUITexture>().enabled = true;
			musicPlayer = GetComponent<AudioSource>();
			musicPlayer.clip = winMusic;
			musicPlayer.Play();
		}
		else {
			GameObject.FindWithTag("LoseBG").gameObject.GetComponent<GUITexture>().enabled = true;
			musicPlayer = GetComponent<AudioSource>();
			musicPlayer.clip = loseMusic;
			musicPlayer.Play();
		}
	}

	void OnGUI () {
		GUI.skin = skin;
		GUI.Box(new Rect(Screen.width/2 - 320, Screen.height/2 - 240,640, 480), state.getStats());
		if (GUI.Button(new Rect(Screen.width - 200, Screen.height - 100, 200, 100), "Main Menu")) {
			if (Network.isClient || Network.isServer) {
				Network.Disconnect();
			}
			Destroy(GameObject.FindWithTag("GameController"));
			Application.LoadLevel(0);
		}
		if (GUI.Button(new Rect(0, Screen.height - 100, 200, 100), "Quit")) {
			if (Network.isClient || Network.isServer) {
				Network.Disconnect();
			}
			Application.Quit();
		}

	}
}
