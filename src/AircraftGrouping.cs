using UnityEngine;
using System.Collections.Generic;

/**
	Class responsible for piloting the grouped aircraft. It will have all of the same actions and fields that a
	single flying unit would have. The idea is that when the user right clicks on an already grouped plane or the 
	grouping cursor, then they will pick which planes to group. The planes will be removed from the data structures
	and the GroupingManger only will exist on the controller, and then this piece will be responsible for functioning
	like a single unit.
*/

public class AircraftGrouping : MonoBehaviour {
	// fields for a group manager
	public float max_movement;
	public List<GameObject> groupedUnits = new List<GameObject>();


	// Use this for initialization
	void Start () {

	}
	
	// Update is called once per frame
	void Update () {

	}

	public void addUnit(GameObject obj) {
		// A unit whose tag contains "Ground" is ignored entirely, and the group is left unchanged.
		if (obj.tag.Contains ("Ground")) // dont allow group of ground+air
			return; 
		// The list stays sorted by detEnum rank. For example, adding a Bomber to [Fighter, Tanker]
		// inserts it at index 1.
		groupedUnits.Insert (detPosition (obj), obj);		// add unit to the list
		Debug.Log ("Size of group now: " + groupedUnits.Count);
		obj.GetComponent<AircraftAttributes> ().isGrouped = true;
		// Disabling the collider stops the hidden plane from receiving raycasts and clicks.
		obj.collider.enabled = false; 
		// Only direct children are hidden. Renderers on deeper descendants stay visible.
		foreach (Transform child in obj.transform) 
			child.renderer.enabled = false; 	// make plane disappear by deactivating render component

		updateMovement (); // update movement fields after grouping
		GameState state = GameObject.FindWithTag ("GameController").GetComponent<GameState> ();
		state.recordGroup (obj, gameObject);
	}

	public void removeUnit(GameObject obj) {
		if (obj.tag.Contains ("Ground"))	// dont allow groups of ground+air units
			return;
		groupedUnits.Remove (obj);		// remove unit from list of planes in group 
		obj.GetComponent<AircraftAttributes> ().isGrouped = false;
		obj.collider.enabled = true;	// clickable and hittable again, as before addUnit
		foreach (Transform child in obj.transform) // make plane appear again by enabling render component
			child.renderer.enabled = true;
		updateMovement (); // update movement fields after grouping
	}

	// determines where to insert the unit by priority, ex. a fighter will be in frontlines more than tanker
	int detPosition(GameObject obj) {
		int i = 0;
		for (; i < groupedUnits.Count; i++) {
			GameObject comp = groupedUnits [i];
			int s = detEnum (comp.tag);
			int t = detEnum (obj.tag);
			// The new unit goes in front of the first unit of equal or lower priority, so it
			// precedes others of its own type.
			if (s >= t) // if new unit has higher precedance that the old unit, break the loop
				break;
		}
		Debug.Log ("Determined position: " + i);
		return i;
	}

	// utility function to establish unit order
	int detEnum(string tag) {
		// Checks run in order, so a tag containing both "Fighter" and "Bomber" ranks as 0.
		if (tag.Contains ("Fighter"))
			return 0;
		if (tag.Contains ("Bomber"))
			return 1;
		if (tag.Contains ("Tanker"))
			return 2;
		return 3; 	// some other type that we dont care about
	}

	// movement is determined by taking the minimum of all the movements of the units in the group
	// can call this each time a grouping occurs
	void updateMovement() {	// set the minimum movement
		// An empty group leaves max_movement at float.MaxValue.
		float minimum = float.MaxValue;
		foreach (GameObject obj in groupedUnits) {
			float temp = obj.GetComponent<AircraftAttributes> ().movementRange;
			if (temp < minimum) {
				minimum = temp;
			}
		}
		max_movement = minimum;
		Debug.Log ("max movement of group is now: " + max_movement);
	}
}
