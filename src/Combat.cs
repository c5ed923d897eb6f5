/*
 * Resolves an attack: it checks ammo, rolls a hit against a chance that falls with horizontal
 * distance, fires through AircraftShoot, mirrors the shot over the network when connected, and
 * counts a missile for the attacker's team. The constructor looks up GameState and
 * BattleNetworking, so an object tagged GameController must exist when Combat is created.
 */
using UnityEngine;

public class Combat {
	private GameState state;
	private BattleNetworking battleNet;
	public Combat(){
		state = GameObject.FindWithTag("GameController").GetComponent<GameState>();
		battleNet = GameObject.FindWithTag("GameController").GetComponent<BattleNetworking>();
	}
	public void beginCombat(GameObject attacker, GameObject defender, int weaponIndex){
		AircraftShoot shoot = attacker.GetComponent<AircraftShoot>();
		Attributes attr = attacker.GetComponent<Attributes>();
		AircraftWeapons attackerWeps = attacker.GetComponent<AircraftWeapons>();
		if(attackerWeps.getRemainingAmmo(weaponIndex) == 0){
			return;
		}
		bool hit = doesHit(attacker, defender, weaponIndex);
		shoot.ShootWeapon(defender, hit, weaponIndex);
		
		if(Network.isClient || Network.isServer){
			battleNet.callNetShoot(attacker.networkView.viewID, defender.networkView.viewID, weaponIndex, hit ? 1 : 0);
		}

		if(attr.team == GameState.Team.Red){
			state.redMissileFired();
		}else{
			state.blueMissileFired();
		}
		return;
	}
	private bool doesHit(GameObject attacker, GameObject target, int weaponIndex ){
		float chance = chanceToHit(attacker, target, weaponIndex);
		//a random number between 0 and 100
		float rand = Random.Range(0f, 100f);
		return (rand <= chance);
	}

	public static float chanceToHit(GameObject attacker, GameObject defender, int weaponIndex){
		WeaponAttributes wepAttributes = attacker.GetComponent<AircraftWeapons>().weapons[weaponIndex].GetComponent<WeaponAttributes>();
		return chanceToHit(attacker, defender, wepAttributes);
	}

	public static float chanceToHit(GameObject attacker, GameObject defender, WeaponAttributes wepAttribs){
		// A defender whose tag is not in the weapon's attackable list is never hit.
		if(!wepAttribs.attackable.Contains(defender.tag)){
			return 0;
		}
		Vector3 enemyPos = defender.transform.position;
		Vector3 pos = attacker.transform.position;
		enemyPos.y = 15; //compare both positions at the same height
		pos.y = 15;
		float distance = Vector3.Distance(pos, enemyPos);
		float effectiveRange = Utilities.milesToUnityUnits(wepAttribs.effectiveRange);
		if(distance > effectiveRange){
			return 0;
		}

		// Only tags starting with "Air " are scaled by stealthFactor; other defenders use 1.
		float stealth = !defender.tag.StartsWith("Air ") ? 1 : defender.GetComponent<AircraftAttributes>().stealthFactor ;
		//chance to hit decreases with distance
		float hitChance = (-distance/effectiveRange + 1) * stealth * 100;
		// Example with stealth 1: at the edge of range 0*1.5+25 gives 25; at half range 50*1.5+25
		// gives 100; anything nearer is clamped to 100.
		hitChance = hitChance*1.5f + 25; //to create non-linearity
		if(hitChance < 0){
			hitChance = 0;
		}
		if(hitChance > 100){
			hitChance = 100;
		}
		return hitChance;
	}
}
