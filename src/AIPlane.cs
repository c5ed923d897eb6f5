/*
 * Bundles one red unit with its attribute, movement and weapon components, fetched once at
 * construction so the AI reads them without repeated lookups; AIControllerHard sets InRange
 * through ifInWeaponRange.
 */
using UnityEngine;

public class AIPlane {
	bool inRange;
	GameObject plane;
	GameObject lastSeen;
	AircraftAttributes attributes;
	AircraftMovement movement;
	AircraftWeapons weapons;

	public AIPlane(GameObject redUnit) {
		plane = redUnit;
		lastSeen = null;
		attributes = plane.GetComponent<AircraftAttributes>();
		movement = plane.GetComponent<AircraftMovement>();
		weapons = plane.GetComponent<AircraftWeapons>();
		inRange = false;
	}

	public AircraftAttributes getAttributes() {
		return attributes;
	}

	public AircraftMovement getMovement() {
		return movement;
	}

	public AircraftWeapons getWeapons() {
		return weapons;
	}

	public GameObject getPlane() {
		return plane;
	}

	public GameObject LastSeen {
		get{return lastSeen;}
		set{lastSeen = value;}
	}

	/// <summary>
	/// Holds only the latest ifInWeaponRange result, so it can be stale once either plane moves.
	/// </summary>
	public bool InRange {
		get{return inRange;}
		set{inRange = value;}
	}

}
