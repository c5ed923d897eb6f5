using UnityEngine;
using System;
using System.Collections;

/// <summary>
/// Moves a plane on the ground plane within its fuel range, at most once per turn, and tracks
/// running coroutines in Utilities.coroutinesRunning so other code can wait for movement to settle.
/// </summary>
public class AircraftMovement : MonoBehaviour {
	private AircraftAttributes attributes;
	private GameObject aircraft;
	private bool isMoving;
	// TurnTo and MoveTo coroutines of this plane that have counted themselves and not yet ended.
	private int movesRunning;
	private Vector3 newPoint;
	private float turnSpeed = 8f, moveSpeed = 3f;
	
	void Start(){
		aircraft = gameObject;
		attributes = aircraft.GetComponent<AircraftAttributes>();
		isMoving = false;
	}
	
	//Using coroutine waiter to call normal Fly function
	public void WaitAndFly(Vector3 point){
		CoroutineWaiter waiter = new CoroutineWaiter();
		StartCoroutine(waiter.wait(new Func<Vector3, IEnumerator>(Fly), point));
	}

	//Using coroutine waiter to call checkFuel first
	public void waitAndCheckFuel(){
		CoroutineWaiter waiter = new CoroutineWaiter();
		StartCoroutine(waiter.wait(new Action(checkFuel)));
	} 
	//Destroys unit if no fuel available
	public void checkFuel(){
		// The counter is raised and lowered around the check so waiters see this call as running
		// work, even though it does not yield.
		Utilities.coroutinesRunning = Utilities.coroutinesRunning+1;
		if(attributes.noFuel){
			Instantiate(Resources.Load("Prefabs/Detonator-Insanity"), gameObject.transform.position, Quaternion.identity);
			Utilities.DestroyObject(gameObject);
		}
		Utilities.coroutinesRunning = Utilities.coroutinesRunning-1;
	}
	
	/*Function that can be called to calculate movement to a point
	* Point is leveled, therefore preserving the Y-coordinate of the piece
	* Prior to translation, another coroutine is called to rotate the piece.
	* Once rotated, move to the new point.
	*
	* Alt. To use AircraftMovement in scripts, use WaitAndFly().
	*/
	public IEnumerator Fly(Vector3 point){
		Utilities.coroutinesRunning = Utilities.coroutinesRunning+1;
			
		// Levelling first means range and fuel are measured in the horizontal plane at the plane's
		// current height.
		point = Level(point);
		bool flown = rangeCheck(point) && !attributes.hasMoved;
		if(flown){
			// Only an order that is flown stops the running turn or move, so a refused one never
			// halts the plane midway. A stopped coroutine never reaches its own decrement, so its
			// count is given back here. Stopping by string name only cancels coroutines that were
			// started by name, which is how TurnTo and MoveTo are started here.
			Utilities.coroutinesRunning = Utilities.coroutinesRunning-movesRunning;
			movesRunning = 0;
			StopCoroutine("TurnTo");
			StopCoroutine("MoveTo");
			// Waits for the turn to finish before translating, so the plane never moves sideways
			// while still rotating.
			yield return StartCoroutine("TurnTo", point);
			onMovement(point);
			// Set after onMovement so a second Fly in the same turn is rejected by the check
			// above.
			attributes.hasMoved = true;
		}
		isMoving = false;

		GameState state = GameObject.FindWithTag("GameController").GetComponent<GameState>();
		// Only a move that is flown is recorded, and only there can the unit refuel or restock.
		if(flown){
			state.recordMove(gameObject, point);
		}
		
		// Tankers are excluded so a tanker cannot refuel or restock itself at its own position.
		if(flown && !gameObject.CompareTag("Air Tanker")){
			RefuelingIndicator.checkRefuel(gameObject, point);
			RefuelingIndicator.checkRefuelAndRestock(gameObject, point);
		}

		Utilities.coroutinesRunning = Utilities.coroutinesRunning-1;
	}
	//Version of move for group movement
	public IEnumerator Group(GameObject obj){
		Utilities.coroutinesRunning = Utilities.coroutinesRunning+1;
		isMoving = true;
		Vector3 point = obj.transform.position;

		point = Level(point);
		bool flown = rangeCheck(point) && !attributes.hasMoved;
		if(flown){
			// As in Fly, only a flown order stops the running turn or move, and gives back its count.
			Utilities.coroutinesRunning = Utilities.coroutinesRunning-movesRunning;
			movesRunning = 0;
			StopCoroutine("TurnTo");
			StopCoroutine("MoveTo");
			yield return StartCoroutine("TurnTo", point);
			onMovement(point);
			attributes.hasMoved = true;
		}
		isMoving = false;
		// A plane that did not fly to obj is neither grouped with it nor refuelled there.
		if(!flown){
			Utilities.coroutinesRunning = Utilities.coroutinesRunning-1;
			yield break;
		}

		GameState state = GameObject.FindWithTag("GameController").GetComponent<GameState>();
		AircraftGrouping airGroup;
		// A tag containing "Group" marks obj as an existing formation; otherwise obj is a single
		// plane and a new group object is built around it.
		if(obj.tag.Contains("Group")){
			airGroup = obj.GetComponent<AircraftGrouping>();	
			airGroup.addUnit(gameObject);
		}else{
			GameObject prefab;
			if(obj.GetComponent<Attributes>().team == state.playerTeam){
				prefab = (GameObject)Instantiate(Resources.Load("Prefabs/Blue/Air/Group Blue"));
				prefab.transform.parent = GameObject.Find("Blue").transform.FindChild("Air");
			} else {
				prefab = (GameObject)Instantiate(Resources.Load("Prefabs/Red/Air/Group Red"));
				prefab.transform.parent = GameObject.Find("Red").transform.FindChild("Air");
			}
			airGroup = prefab.GetComponent<AircraftGrouping>();
			airGroup.addUnit(obj);
			airGroup.addUnit(gameObject);
			// The group takes obj's pose before both planes are parented, so the group's origin
			// sits on obj.
			prefab.transform.position = obj.transform.position;
			prefab.transform.rotation = obj.transform.rotation;
			gameObject.transform.parent = prefab.transform;
			obj.transform.parent = prefab.transform;
			// Member colliders are disabled so clicks and hits resolve against the group object
			// rather than individual planes.
			obj.collider.enabled = false;
			gameObject.collider.enabled = false;
		}
		state.recordGroup(gameObject, obj);
		Debug.Log("Fuel Before " + attributes.fuelRange);
		if(!gameObject.CompareTag("Air Tanker")){
			RefuelingIndicator.checkRefuel(gameObject, point);
			RefuelingIndicator.checkRefuelAndRestock(gameObject, point);
		}
		Debug.Log("Fuel After " + attributes.fuelRange);
		Utilities.coroutinesRunning = Utilities.coroutinesRunning-1;
	}

	/// <summary>
	/// Polls every 0.1 seconds until isMoving clears; only Group sets isMoving to true, so after a
	/// Fly call this returns at once.
	/// </summary>
	public IEnumerator WaitForFly(){
		Utilities.coroutinesRunning = Utilities.coroutinesRunning+1;
		while(isMoving){
			yield return new WaitForSeconds(.1f);
		}
		Utilities.coroutinesRunning = Utilities.coroutinesRunning-1;
	}
	#region private methods
	//Movement coroutine call
	private IEnumerator MoveTo(Vector3 point){
		Utilities.coroutinesRunning = Utilities.coroutinesRunning+1;
		movesRunning++;

		// Lerp covers a fraction of the remaining gap each frame, so the plane slows near the
		// point; the 0.5 unit threshold stops the loop because Lerp never reaches the point
		// exactly.
		while(Vector3.Distance(transform.position, point) > 0.5f) {
			transform.position = Vector3.Lerp(transform.position, point, moveSpeed * Time.deltaTime);
			yield return null;
		}

		Utilities.coroutinesRunning = Utilities.coroutinesRunning-1;
		movesRunning--;
	}
	
	//Turn coroutine call
	public IEnumerator TurnTo(Vector3 point){
		Utilities.coroutinesRunning = Utilities.coroutinesRunning+1;
		movesRunning++;
		// The target rotation is found by briefly looking at the point and then restoring the
		// start rotation, so the turn can be animated from where the plane was.
		Quaternion startAngles = transform.rotation;
		transform.LookAt(point);
		Flatten(transform);
		Quaternion destAngles = transform.rotation;
		transform.rotation = startAngles;
		Quaternion rot = new Quaternion();
		// Stops within 0.5 degrees for the same reason MoveTo stops short: Lerp approaches but
		// never reaches the destination.
		while(Quaternion.Angle(transform.rotation, destAngles) > 0.5f) {
			rot = Quaternion.Lerp(transform.rotation, destAngles, turnSpeed * Time.deltaTime);
			transform.rotation = rot;
			yield return null;
		}
		Utilities.coroutinesRunning = Utilities.coroutinesRunning-1;
		movesRunning--;
	}
	//Keeps the planes flat during translation
	private void Flatten(Transform t){
		Quaternion q = new Quaternion();
		// Zeroing the x angle removes pitch, so a plane looking at a lower or higher point stays
		// level.
		q.eulerAngles = new Vector3(0, t.rotation.eulerAngles.y, t.rotation.eulerAngles.z);
		t.rotation = q;
	}
	//Preserves Y-coordinate of point (height)
	private Vector3 Level(Vector3 point){
		return new Vector3(point.x, transform.position.y, point.z);
	}
	#endregion 
	
	
	#region extra
	//Interaction Methods for other Objects
	/*
	* OnMovement calculates individual attribute changes related
	* to movement
	*/
	public bool onMovement(Vector3 desiredPosition) {
		
		// Range is checked again so callers other than Fly and Group cannot move beyond the
		// remaining range.
		if(!rangeCheck(desiredPosition)) {
			return false;
		}
		
		float dist = Vector3.Distance(desiredPosition, transform.position);
		// Flying farther than the fuel allows flags the unit as out of fuel; checkFuel later
		// destroys units with this flag.
		if(Utilities.unityUnitsToMiles(dist) > attributes.fuelRange){
			attributes.noFuel = true;
		}
		attributes.fuelRange -= Utilities.unityUnitsToMiles(dist);
		// Clamped at zero so the remaining range never goes negative after an overlong move.
		if(attributes.fuelRange < 0){
			attributes.fuelRange = 0;
		}
		attributes.movedDistance(attributes.getRemainingRange());
		StartCoroutine("MoveTo", desiredPosition);
		return true;
	}
	
	public bool rangeCheck(Vector3 desiredPosition) {
		Vector3 position = transform.position;

		//computes distance between desired position and current position
		float dist = Vector3.Distance(desiredPosition, position);

		//range checking
		if(dist > attributes.getRemainingRange()) {
			return false;
		}
		return true;
	}
	#endregion
}
