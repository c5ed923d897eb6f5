/*
 * Each frame, centres this object just below the selected unit and scales it to the weapon range's
 * diameter, hiding it when no weapon is set.
 */
using UnityEngine;

public class WeaponDistanceIndicator : MonoBehaviour {
	private GameState state;
	public WeaponAttributes weapon;
	// Use this for initialization
	void Start () {
		state = GameObject.FindWithTag("GameController").GetComponent<GameState>();
	}
	
	// Update is called once per frame
	void Update () {
		GameObject unit = state.getSelected();
		if(weapon != null){
			renderer.enabled = true;
			// Lowered by 0.15 so the indicator sits beneath the unit.
			transform.position = new Vector3(unit.transform.position.x, unit.transform.position.y - 0.15f, unit.transform.position.z);
			float radius = Utilities.milesToUnityUnits(weapon.effectiveRange);
			Vector3 temp_scale = new Vector3(radius * 2, radius * 2, 1f);
			transform.localScale = temp_scale;
		} else {
			renderer.enabled = false;
		}
	}
}
