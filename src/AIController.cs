using UnityEngine;
using System.Collections;
using System.Collections.Generic;

// This class manages the AI for the red units
public class AIController : ScriptableObject {
	GameState state;
	GameObject firstBlueBase;
	GameObject closestUnit;
	AircraftAttributes redAttributes;
	AircraftMovement redMovement;
	ArrayList redUnits;
	ArrayList blueUnits;
	bool isFiring;
	
	// Use this for initialization
	void Start () {
		state = GameObject.FindWithTag ("GameController").GetComponent<GameState>();
		redUnits = state.getRedUnits();
		blueUnits = state.getBlueUnits();
		isFiring = false;
	}
	
	// Update is called once per frame
	void Update () {

	}

	// Called by GameState.cs to start the AI turn
	public void redTurn() {
		Debug.Log ("Starting AI turn");
		// ScriptableObject gets no Start call from Unity, so it runs here at the start of every
		// turn to fetch GameState and the current red and blue lists.
		Start ();
		foreach (GameObject currentRed in redUnits) {
			redAttributes = currentRed.GetComponent<AircraftAttributes>();
			redMovement = currentRed.GetComponent<AircraftMovement>();
			bool hasMissile = false;

			//Determine closest blue unit based off of distance
			GameObject closestBlue = null;
			float distance = Mathf.Infinity;
			foreach (GameObject currentBlue in blueUnits) {
				float tempDistance = Vector3.Distance (currentRed.transform.position, currentBlue.transform.position);
				// With <= a later blue unit at exactly the same distance replaces the earlier one.
				if(tempDistance <= distance){
					closestBlue = currentBlue;
					distance = Vector3.Distance(currentRed.transform.position, currentBlue.transform.position);
				}
			}

			//No visible blue, flee to first blue base
			if(closestBlue == null){
				firstBlueBase = (GameObject)state.getBlueBases()[0];
				// The ratio is taken of the distance to the base, a hair inside the range as below.
				distance = Vector3.Distance(currentRed.transform.position, firstBlueBase.transform.position);
				float ratioAgain = (redAttributes.getRemainingRange() - 0.001f) / distance;
				Vector3 flightLocation = Vector3.Lerp(currentRed.transform.position, firstBlueBase.transform.position, ratioAgain);
				redMovement.WaitAndFly(flightLocation);
				continue;
			}

			//Determines if unit has a missile, and the first weapon that reaches
			int weaponIndex = 0;
			for(int i=0; i<currentRed.GetComponent<AircraftWeapons>().weapons.Length; i++)
			{
				if(!hasMissile && distance <= Utilities.milesToUnityUnits(currentRed.GetComponent<AircraftWeapons>().weapons[i].GetComponent<WeaponAttributes>().effectiveRange))
				{
					hasMissile = true;
					weaponIndex = i;
				}
			}

			if(hasMissile) { //if has closets and can fire, fire

				GameState.instance.StartCoroutine(ShootMissile(currentRed, closestBlue, weaponIndex));
				GameState.instance.StartCoroutine(DoLast());
			} else{ //else fly toward closest with attributes
				
				// Example: remaining range 5 and distance 20 give ratio 0.25, a point a quarter of
				// the way to the target. Lerp clamps the ratio to 1, so the plane never flies past
				// the target. A hair is kept inside the range, so rounding never puts the point
				// beyond it and rangeCheck never refuses the move.
				float ratio = (redAttributes.getRemainingRange() - 0.001f) / distance;
				Vector3 flightLocation = Vector3.Lerp(currentRed.transform.position, closestBlue.transform.position, ratio);
				redMovement.WaitAndFly(flightLocation);
			}
			
		}
	}
	
	
	IEnumerator ShootMissile(GameObject red, GameObject blue, int weaponIndex)
	{
		Utilities.coroutinesRunning++;
		isFiring = true;
		// Waiting on the nested coroutine means the turn finishes before combat begins.
		yield return GameState.instance.StartCoroutine(redMovement.TurnTo(blue.transform.position));
		state.combat.beginCombat(red, blue, weaponIndex);
		isFiring = false;
		Utilities.coroutinesRunning--;
	}
	
	IEnumerator DoLast()//End AI turn only after all Coroutines are done
	{
		Utilities.coroutinesRunning++;
		// Polls every 0.1 seconds so coroutinesRunning stays above zero until the shot has been
		// resolved.
		while(isFiring == true){
			yield return new WaitForSeconds(0.1f);
		}
		Utilities.coroutinesRunning--;
	}

}
