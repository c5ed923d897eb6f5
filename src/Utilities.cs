/*
 * Holds coroutinesRunning, the shared count that CoroutineWaiter waits on before deferred calls
 * run, alongside static unit and distance helpers.
 */
using UnityEngine;

public class Utilities : MonoBehaviour {
	public static int coroutinesRunning = 0;

/* Static helpers for destroying units, converting between miles and Unity units,
 * and checking whether one unit can see another.
 */
	public static void DestroyObject(GameObject obj)
	{
		GameState state = GameObject.FindWithTag ("GameController").GetComponent<GameState>();
		Debug.Log ("test"); 
		Debug.Log ("before " + state.getBlueUnits ().Count); 
		// The first list that holds obj decides which GameState loss handler runs; the object is
		// destroyed either way.
		if (state.getBlueUnits ().Contains (obj)) {
			state.blueUnitDestroyed (obj);
		} else if (state.getRedUnits ().Contains (obj)) {
			state.redUnitDestroyed (obj); 
		} else if (state.getBlueBases ().Contains (obj)) {
			state.blueGroundDestroyed (obj); 
		} else if (state.getRedBases ().Contains (obj)) {
			state.redGroundDestroyed (obj);
		}
		
		DestroyImmediate(obj);
	}

	public static float milesToUnityUnits (float miles)
	{
		// Six miles per unit: 30 miles gives 5 units.
		return miles / 6;
	}

	public static float unityUnitsToMiles (float units)
	{
		return units * 6;
	}

	public static bool canSee (GameObject a,GameObject b)
	{
		float viewRange = milesToUnityUnits (a.GetComponent<Attributes> ().viewRange);
		// Both points share y 15, so height is ignored and only horizontal distance counts.
		Vector3 one = new Vector3 (a.transform.position.x, 15, a.transform.position.z);
		Vector3 two = new Vector3 (b.transform.position.x, 15, b.transform.position.z);
	
		// Units tagged "Air " see twice as far: a 10-mile view range covers 20 miles.
		if (a.tag.StartsWith ("Air ")) {
			viewRange*=2;	
		}
		return (Vector3.Distance (one, two) <= viewRange);
	}
}
