using UnityEngine;
using System.Collections;
using System.Collections.Generic;

// This class manages the AI for the red units
public class AIControllerHard : MonoBehaviour {
	GameState state;
	List<AIPlane> AIUnits;
	List<GameObject> blueBases;
	ArrayList blueUnits;
	HashSet<GameObject> seenBlueUnits;

	// Use this for initialization
	void Start () {
		state = GameObject.FindWithTag ("GameController").GetComponent<GameState> ();
		ArrayList redUnits = state.getRedUnits ();
		ArrayList baseUnits = state.getBlueBases ();
		AIUnits = new List<AIPlane>();
		blueBases = new List<GameObject>();
		foreach (GameObject i in redUnits) {
			AIUnits.Add (new AIPlane(i));
		}
		foreach(GameObject i in baseUnits) {
			blueBases.Add(i); 
		}
		seenBlueUnits = new HashSet<GameObject>();
	}

	// Update is called once per frame
	void Update () {

	}

	// Awake is called once when the class is created
	void Awake () {
	
	}

	// Called by GameState.cs to start the AI turn
	public void redTurn() {
		// Refreshing first drops units that are no longer listed and clears hasShot and hasMoved
		// before any plane acts.
		refreshAIList();
		attackGroup(AIUnits);
	}

	// Method for determining the algorithm for the AI to attack
	IEnumerator attack(AIPlane plane, GameObject closestUnit, Vector3 flightLocation) {
		Utilities.coroutinesRunning++;

		// This runs again for each plane, so targets are picked from the positions as they are
		// when that plane's coroutine runs.
		refreshAIList();
		findNearbyPlanes();

		// check to see if any planes are within radar range
		closestUnit = getClosestUnit(plane);
		if(closestUnit != null) {
			// if an enemy is within firing range, fly right next to it
			if(ifInWeaponRange(plane, closestUnit, 0)) {
				// Offset is at most one unit on x and z, and the point is then pulled back inside
				// remaining range.
				flightLocation = getRandomPoint(closestUnit.transform.position, 1);
				flightLocation = lerpWithinRange(flightLocation, plane);
				plane.getMovement().WaitAndFly(flightLocation);
				shootEffective(plane, closestUnit);
			}
			// otherwise, fly towards the enemy
			else {
				flightLocation = getRandomPoint(closestUnit.transform.position, 10);
				flightLocation = lerpWithinRange(flightLocation, plane);
				plane.getMovement().WaitAndFly(flightLocation);
				if(ifInWeaponRange(plane, closestUnit, 0)) {
					shootEffective(plane, closestUnit);
				}
			}
		}
		// if there are no enemies within radar range, fly to a base
		else {
			closestUnit = getClosestBase(plane);
			flightLocation = getRandomPoint(closestUnit.transform.position, 50);
			flightLocation = lerpWithinRange(flightLocation, plane);
			plane.getMovement().WaitAndFly(flightLocation);
			closestUnit = getClosestUnit(plane);
			if(closestUnit != null && ifInWeaponRange(plane, closestUnit, 0)) {
				shootEffective(plane, closestUnit);
			}
		}
		
		// Waiting one frame before decrementing keeps coroutinesRunning above zero at least until
		// the next frame.
		yield return null;
		Utilities.coroutinesRunning--;
	}

	// method to attack with multiple planes
	void attackGroup(List<AIPlane> attackTeam) {
		GameObject closestUnit = null;
		Vector3 flightLocation;
		flightLocation = new Vector3();
		foreach (AIPlane plane in attackTeam) {
			CoroutineWaiter cw = new CoroutineWaiter();
			// closestUnit and flightLocation are passed by value, and attack only reassigns its
			// own copies, so these stay null and zero.
			StartCoroutine(cw.wait(attack, plane, closestUnit, flightLocation));
			// small delay between each plane moving
			StartCoroutine (cw.wait (sleep, 0.1f)); 
		}
	}

	// method to find all the planes that are within range of the AI units
	void findNearbyPlanes() {
		HashSet<GameObject> protoseenBlueUnits = new HashSet<GameObject>();
		foreach (AIPlane plane in AIUnits) {
			foreach(GameObject blueUnit in blueUnits) {
				//If Within Radar Range + movement range
				if(Vector3.Distance(blueUnit.transform.position, plane.getPlane().transform.position) <= (Utilities.milesToUnityUnits(plane.getAttributes().radarRange)+ plane.getAttributes().getRemainingRange())) {
					protoseenBlueUnits.Add(blueUnit);
				}
			}
		}
		// The set is replaced rather than merged, so units that have left range are no longer
		// seen.
		seenBlueUnits = protoseenBlueUnits;
	}

	// converts an angle to a 3D Vector
	Vector3 convertAngle(float angle) {
		// Takes radians. 0 gives (0,0,-1) and PI/2 gives (1,0,0).
		return new Vector3(Mathf.Sin(angle), 0, -Mathf.Cos(angle));
	}

	// method to return the x, y, and z coordinates of a group's center
	Vector3 getCenter(List<AIPlane> group) {
		float x = 0;
		float y = 0;
		float z = 0;
		foreach (AIPlane plane in group) {
			x += plane.getPlane().transform.position.x;
			y += plane.getPlane().transform.position.y;
			z += plane.getPlane().transform.position.z;
		}
		// An empty group divides 0 by 0 and gives NaN in every component.
		return new Vector3 (x / group.Count, y / group.Count, z / group.Count);
	}

	// method to generate a random point near a given position, with a maximum distance from that point
	Vector3 getRandomPoint(Vector3 point, int range) {
		// The int overload of Random.Range excludes the maximum, so range 10 gives whole offsets
		// from -10 to 9.
		return new Vector3(point.x + Random.Range(-range, range), point.y, point.z + Random.Range(-range, range));
	}
	
	// determines if an enemy is in weapon range of a plane, and assigns either the missile or the machinegun
	bool ifInWeaponRange(AIPlane plane, GameObject enemy, float percentage) {
		// for each weapon
		for(int i = 0; i < plane.getWeapons().weapons.Length; i += 2) {
			// if chance to hit exceeds the given percentage
			if(Combat.chanceToHit(plane.getPlane(), enemy, i) > percentage) {
				plane.InRange = true;
				return true;
			}
		}
		plane.InRange = false;
		return false;
	}

	// method to compare the chance to hit for the 2 weapons, and then shoot with the one that is the most effective
	void shootEffective(AIPlane attacker, GameObject defender){
		int bestWeapon = 0;
		float bestHit = 0;
		// Strict > keeps the lower index on ties. If no chance is above 0, weapon 0 stays
		// selected.
		for(int i = 0; i < attacker.getWeapons().weapons.Length; i += 2) {
			float chance = Combat.chanceToHit(attacker.getPlane(), defender, i);
			if(chance > bestHit){
				bestWeapon = i;
				bestHit = chance;
			}
		}
		// A shot is started only when the best weapon's chance exceeds 1. Otherwise the plane does
		// not fire this turn.
		if(Combat.chanceToHit(attacker.getPlane(), defender, bestWeapon) > 1) {
			CoroutineWaiter cw = new CoroutineWaiter();
			StartCoroutine(cw.wait(ShootMissile, attacker, defender, bestWeapon));
		}
	}

	// method to make a plane look, and then fire, at an enemy
	IEnumerator ShootMissile(AIPlane attacker, GameObject defender, int weaponIndex) {
		Utilities.coroutinesRunning++;
		yield return GameState.instance.StartCoroutine(attacker.getMovement().TurnTo(defender.transform.position));
		state.combat.beginCombat(attacker.getPlane(), defender, weaponIndex);
		Utilities.coroutinesRunning--;
	}
	
	// sleep for a given amount of seconds
	IEnumerator sleep(float sec) {
		Utilities.coroutinesRunning++;
		yield return new WaitForSeconds(sec);
		Utilities.coroutinesRunning--;
	}

	// method to refresh the list of planes that the AI has control of
	void refreshAIList() {
		List<AIPlane> temp = new List<AIPlane> ();
		foreach (GameObject red in state.getRedUnits()) {
			// Find gives null for a red unit that had no AIPlane built at Start. Order follows the
			// state's red list.
			temp.Add(AIUnits.Find( x => x.getPlane() == red));
		}
		AIUnits = temp;
		refreshEnemyUnits ();
		foreach (AIPlane plane in AIUnits) {
			plane.getAttributes().hasShot = false;
			plane.getAttributes().hasMoved = false;
		}
	}

	// method to find the closest base to the plane in question
	GameObject getClosestBase(AIPlane plane) {
		// Needs at least one blue base, since index 0 is read first. Ties keep the earlier base.
		GameObject closestUnit = blueBases[0];
		for(int i = 0; i < blueBases.Count; i++) {
			if(Vector3.Distance(plane.getPlane().transform.position, closestUnit.transform.position) >
			       Vector3.Distance(plane.getPlane().transform.position, blueBases[i].transform.position)) {
				closestUnit = blueBases[i];
			}
		}
		return closestUnit;
	}

	// method to refresh the list of planes and bases of the enemy
	void refreshEnemyUnits() {
		ArrayList temp = new ArrayList();
		// Copied into a new list so this snapshot is separate from the collection GameState
		// returns.
		temp.AddRange (state.getAllBlue());
		blueUnits = temp;
	}

	// method to find the closest known enemy to a plane
	GameObject getClosestUnit(AIPlane plane) {
		GameObject closestUnit = null;
		foreach (GameObject blueUnit in seenBlueUnits) {
			//If Within Radar Range + movementRange
			if(Vector3.Distance(blueUnit.transform.position, plane.getPlane().transform.position) <= Utilities.milesToUnityUnits(plane.getAttributes().radarRange) + plane.getAttributes().getRemainingRange()) {
				// HashSet order is unspecified, so which of two equally distant units wins is
				// arbitrary.
				if(closestUnit == null || Vector3.Distance(blueUnit.transform.position, plane.getPlane().transform.position) <= Vector3.Distance(closestUnit.transform.position, plane.getPlane().transform.position)) {
					closestUnit = blueUnit;
				}
			}
		}
		return closestUnit;
	}

	// method to move a plane to a point while keeping it inside it's range
	Vector3 lerpWithinRange(Vector3 final, AIPlane plane) {
		// while the ai's remaining range is less than the distance to the final destination
		while(Vector3.Distance(final, plane.getPlane().transform.position) > plane.getAttributes().getRemainingRange()) {
			// lerp towards the ai plane
			final = Vector3.Lerp(final, plane.getPlane().transform.position, .01f);
		}
		return final;
	}

}
