using UnityEngine;
using System.Collections;

public class SAMShoot : MonoBehaviour {

	public GameObject weapon;
	public int ammo;
	private GameState state;
	private Attributes attributes;
	private WeaponAttributes wepAttributes;
	private BattleNetworking battleNet;

	// Use this for initialization
	void Start () {
		// Subscribes to the static turn event; OnDestroy unsubscribes so destroyed sites are not
		// called.
		GameState.OnTurnChanged += OnTurnChanged;
		attributes = GetComponent<Attributes>();
		wepAttributes = weapon.GetComponent<WeaponAttributes>();
		state = GameObject.FindWithTag("GameController").GetComponent<GameState>();
		battleNet = GameObject.FindWithTag("GameController").GetComponent<BattleNetworking>();
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void OnDestroy(){
		GameState.OnTurnChanged -= OnTurnChanged;
	}

	void OnTurnChanged(){
		// Only the server or a single-player game fires SAMs; clients get the shot through
		// callNetSamShoot.
		if(gameObject == null || Network.isClient){
			return;
		}
		if(state.teamsTurn.Equals(attributes.team)){
			// A SAM fires on its own team's turn at the single nearest enemy unit.
			ArrayList units = attributes.team == GameState.Team.Red ? state.getBlueUnits() : state.getRedUnits();
			if(units.Count == 0){
				return;
			}
			GameObject enemyClose = null;
			foreach (GameObject unit in units){
				if(enemyClose == null || Vector3.Distance(transform.position, unit.transform.position) < Vector3.Distance(transform.position, enemyClose.transform.position)){
					enemyClose = unit;
				}
			}
			// Only fires when it has ammo left and the hit chance is above 33 percent.
			if(ammo > 0 && enemyClose != null && Combat.chanceToHit(gameObject, enemyClose, wepAttributes) > 33F){
				float chance = Combat.chanceToHit(gameObject, enemyClose, wepAttributes);
				float rand = Random.Range(0f, 100f);
				bool hit = (rand <= chance);
				shootAtTarget(enemyClose, hit);
				if(Network.isClient || Network.isServer){
					battleNet.callNetSamShoot(networkView.viewID, enemyClose.networkView.viewID, hit ? 1 : 0);
				}
			}
		}
	}

	/// <summary>
	/// Also called for network replays, so the hit result is passed in rather than rolled here.
	/// </summary>
	public void shootAtTarget(GameObject target, bool hit){
		ammo--;
		//Instantiate bullet in the location of missile launcher, maintaining it's rotation
		GameObject bullet = (GameObject)Instantiate(weapon, transform.position, transform.rotation);
		bullet.GetComponent<WeaponAttributes>().team = gameObject.GetComponent<Attributes>().team;

		//Rotate bullet's forward point towards target
		bullet.transform.LookAt(target.transform.position);
		Vector3 shootPoint = target.transform.position;
		if(!hit) {
			shootPoint.y += 2.0f;
		}
		bullet.GetComponent<WeaponMovement>().setTarget(target, shootPoint);	//Send target to bullet for movement calc AND destruction call
	}
}
