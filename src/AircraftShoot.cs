using UnityEngine;

public class AircraftShoot : MonoBehaviour {
	#region initialization 
	//Script Initialization
	private GameObject aircraft;
	private AircraftWeapons weps;
	private AircraftAttributes attributes;
	
	void Start(){
		aircraft = gameObject;
		weps = aircraft.GetComponent<AircraftWeapons>();  //only called once in Start to save computing time
		attributes = aircraft.GetComponent<AircraftAttributes>();
	}
	
	void Update(){
	}
	#endregion
	
	#region shooting
	public void ShootWeapon(GameObject target, bool hit, int weaponIndex){
		// One shot per turn, and nothing is fired from an empty slot.
		if(attributes.hasShot || weps.getRemainingAmmo(weaponIndex) == 0){
			return;
		}
		Vector3 targetPos = target.transform.position;
		// Height is fixed at 15 so range is measured horizontally; the range is in miles, the
		// distance in units.
		targetPos.y = 15;
		if(Vector3.Distance(transform.position, targetPos) > Utilities.milesToUnityUnits(weps.getWeaponRange(weaponIndex))){
			return;
		}
		GameObject bullet = (GameObject)Instantiate(weps.weapons[weaponIndex], transform.position, transform.rotation);
		bullet.GetComponent<WeaponAttributes>().team = aircraft.GetComponent<Attributes>().team;

		//Rotate bullet's forward point towards target
		bullet.transform.LookAt(target.transform);
		Vector3 shootPoint = target.transform.position;
		if(!hit) {
			// A miss aims 2 units above the target, so WeaponMovement sees the end point differ
			// from the target position and plays the miss explosion.
			shootPoint.y += 2.0f;
		}
		bullet.GetComponent<WeaponMovement>().setTarget(target, shootPoint);	//Send target to bullet for movement calc AND destruction call

		// Ammo and the shot flag change only after the bullet is created, so a rejected shot costs
		// nothing.
		weps.ammo[weaponIndex]--;
		attributes.hasShot = true;
		GameState state = GameObject.FindWithTag("GameController").GetComponent<GameState>();
		state.recordShoot(gameObject, target, weaponIndex, hit);
		
	}
	#endregion
}
