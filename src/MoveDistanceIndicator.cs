using UnityEngine;

/// <summary>
/// Move distance indicator.
/// </summary>
public class MoveDistanceIndicator : MonoBehaviour {
	private GameState state;
	// Use this for initialization
	void Start () {
		state = GameObject.FindWithTag("GameController").GetComponent<GameState>();
	
	}
	
	// Update is called once per frame
	void Update () {
		GameObject selection = state.getSelected();
		if (selection != null) {
			renderer.enabled = true;
			// Placed 0.2 below the selection so the ring draws under the aircraft.
			transform.position = new Vector3(selection.transform.position.x, selection.transform.position.y -0.2f, selection.transform.position.z);
			float radius;
			// Any tag containing "Group" is read as a group and must carry AircraftGrouping; other
			// selections must carry AircraftAttributes.
			if (!selection.tag.Contains("Group")) {
				//Individual aircraft selected; ignore pending spawns.
				radius = selection.GetComponent<AircraftAttributes>().getRemainingRange();
			}
			else {
				//Group of aircraft selected; get minimum range of members.
				radius = selection.GetComponent<AircraftGrouping>().max_movement;
			}
			// Scale is the diameter, e.g. a remaining range of 15 gives a 30 by 30 ring.
			Vector3 scaling = new Vector3(radius * 2, radius * 2 , 1f);
			transform.localScale = scaling;
		}
		else {
			renderer.enabled = false;
		}
	}
}
