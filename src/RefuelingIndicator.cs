using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Refueling indicator.
/// </summary>
public class RefuelingIndicator : MonoBehaviour {
	public enum Team {
		Red,
		Blue
	}

	/// <summary>
	/// Static so checkRefuel and checkRefuelAndRestock can reach the state without an instance; set
	/// by whichever indicator starts.
	/// </summary>
	private static GameState state;
	private static bool init = false;
	/// <summary>
	/// Shared reach for tankers and airfields; the indicators are scaled to twice this, 20 units
	/// across.
	/// </summary>
	private static float radius = 10.0f;
	// Use this for initialization
	void Start () {
		state = GameObject.FindWithTag("GameController").GetComponent<GameState>();
	}

	void Awake() {
	}
	
	// Update is called once per frame
	void Update () {
		//Executed when the game begins. Places indicator for all refueling features.
        //Red team = 0, Blue team = 1
		int numBases = 1;
		// Waits until blue units exist so the lists are filled, and init keeps the indicators from
		// being created more than once.
		if (!init && state.getBlueUnits().Count > 0) {
			ArrayList structures = new ArrayList();
			if (state.playerTeam == GameState.Team.Blue) {
				structures.AddRange(state.getBlueUnits());
				structures.AddRange(state.getBlueBases());
			} else {
				structures.AddRange(state.getRedUnits());
				structures.AddRange(state.getRedBases());
			}
			foreach (GameObject o in structures) {
				if (o.CompareTag("Air Tanker") || o.CompareTag("Ground Airfield")) {
					GameObject reInd = instantiatePrefab("Prefabs/RefuelingIndicator");
					//If Tanker.
					if (o.CompareTag("Air Tanker")) {
						// Tanker rings sit 0.2 below the tanker, airfield rings 0.2 above the
						// airfield.
						reInd.transform.position = new Vector3(o.transform.position.x, o.transform.position.y-0.2f, o.transform.position.z);
					}
					//If Airfield.
					if (o.CompareTag("Ground Airfield")) {
						reInd.transform.position = new Vector3(o.transform.position.x, o.transform.position.y+0.2f, o.transform.position.z);
					}
					reInd.renderer.enabled = true;
					reInd.transform.localScale = new Vector3(radius * 2, radius * 2 , 1f);
					// Parented so the ring follows a moving tanker.
					reInd.transform.parent = o.transform;
					numBases += 1;
				}
			}
			init = true;
		}
	}

	/// <summary>
	/// Checks to see if airplane is in range of Air Tanker.
	/// </summary>
	/// <param name="selected">Selected.</param>
	/// <param name="point">Point.</param>
	public static void checkRefuel(GameObject selected, Vector3 point) {
		ArrayList structures;
		if (selected.GetComponent<Attributes>().team == GameState.Team.Red) {
			structures = state.getRedUnits();
		} else {
			structures = state.getBlueUnits();
		}
		foreach (GameObject o in structures) {
			// Only the first tanker in range is used; break stops after one transfer.
			if (o.CompareTag("Air Tanker") && Vector3.Distance(point, o.transform.position) <= radius) {
				AircraftAttributes c = o.GetComponent<AircraftAttributes>();
				AircraftAttributes aa = selected.GetComponent<AircraftAttributes>();
				// Fuel needed to fill up. If the tanker holds more, it gives exactly that amount;
				// otherwise it gives everything it has and is left at 0. E.g. need 30, tanker 20,
				// so the aircraft gains 20.
				float diff = aa.MaxFuel - aa.fuelRange;
				if (diff < c.fuelRange) {
					c.fuelRange -= diff;
					aa.fuelRange += diff;
				} else {
					aa.fuelRange += c.fuelRange;
					c.fuelRange = 0;
				}
				break;
			}
		}
	}

	/// <summary>
	/// Checks to see if airplane is in range of Refuel/Rearm Airfield.
	/// </summary>
	/// <param name="selected">Selected.</param>
	/// <param name="point">Point.</param>
	public static void checkRefuelAndRestock(GameObject selected, Vector3 point) {
		ArrayList structures;
		if (selected.GetComponent<Attributes>().team == GameState.Team.Red) {
			structures = state.getRedBases();
		} else {
			structures = state.getBlueBases();
		}
		foreach (GameObject o in structures) {
			// Height is ignored: the airfield is measured at the point's own y, so only horizontal
			// distance counts.
			if (o.CompareTag("Ground Airfield") && Vector3.Distance(point, new Vector3(o.transform.position.x, point.y, o.transform.position.z)) <= radius) {
				AircraftAttributes aa = selected.GetComponent<AircraftAttributes>();
				AircraftWeapons aw = selected.GetComponent<AircraftWeapons>();
				float diff = aa.MaxFuel - aa.fuelRange;
				// Airfields refill fully with no limit on supply, then restock weapons.
				aa.fuelRange += diff;
				aw.restock();
				break;
			}
		}
	}

	/// <summary>
	/// Sets init boolean.
	/// </summary>
	public static void resetInit () {
		// Lets a new game place its indicators again, since init is static and survives the scene.
		init = false;
	}

	/// <summary>
	/// Instantiates the prefab.
	/// </summary>
	/// <returns>The prefab.</returns>
	/// <param name="name">Name.</param>
	private GameObject instantiatePrefab(string name) {
		// Resources.Load gives null for a missing path; the error is logged and the null result is
		// still returned.
		GameObject prefab = Instantiate(Resources.Load(name)) as GameObject;
		if (prefab == null) {
			Debug.Log("Error attempting to load resource: " + name);
		}
		return prefab;
	}
}
