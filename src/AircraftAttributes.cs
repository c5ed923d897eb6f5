using UnityEngine;

//Script for aircraft attributes
//Handles max speed, range, etc.

public class AircraftAttributes : MonoBehaviour{
	public int price;
	public float movementRange;
	public float fuelRange;
	private float maxFuel;
	public float radarRange;
	public string type;
	public bool hasMoved, hasShot, noFuel, isGrouped;
	public Texture2D unitImage;
	public float stealthFactor;
	private float remainingRange;

	public float getRemainingRange(){
		return remainingRange;
	}

	public float MaxFuel{
		get{return maxFuel;}
		set{maxFuel = value;}
	}

	public void movedDistance(float distance){
		// Not clamped, so moving farther than the remaining range makes it negative.
		remainingRange -= distance;
	}

	public void resetRemainingRange(){
	// One turn allows a tenth of movementRange. For example, 200 gives 20 miles, which is then
	// converted to Unity units.
	remainingRange = Utilities.milesToUnityUnits(movementRange * 0.1f);
	}

	void Awake(){
		remainingRange = Utilities.milesToUnityUnits(movementRange*0.1f);
		// Fuel capacity is taken from the inspector value of fuelRange.
		maxFuel = fuelRange;
		hasMoved = hasShot = noFuel = false;
	}

	public void addToList(){

		//check for null, because for whatever reason this gets called when creating Red planes...
		GameObject temp = GameObject.FindWithTag("GameController");
		// Returns without registering the unit when the scene has no GameController.
		if(temp == null){
			return;
		}
		GameState state = temp.GetComponent<GameState>();

		if (GetComponent<Attributes>().team == GameState.Team.Red)
			state.addRed (gameObject);
		else
			state.addBlue (gameObject);

	}
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
