/*
 * Keeps a unit's weapon prefabs with ammo counts at matching indexes, and can reset the ammo to
 * its value at Start.
 */
using UnityEngine;

public class AircraftWeapons : MonoBehaviour {
	public GameObject[] weapons;
	public int[] ammo;
	private int[] ammoCopy;
	public int gunAmmo;
	
	void Start(){
		// Cloned so that decrements to ammo leave this snapshot intact.
		ammoCopy = (int[])ammo.Clone();
	}
	
	void Update(){
	}
	
	#region Ammo Methods
	public int getRemainingAmmo(int weaponIndex){
		return ammo[weaponIndex];
	}
	
	public float getWeaponRange(int weaponIndex){
		return weapons[weaponIndex].GetComponent<WeaponAttributes>().effectiveRange;
	}
	
	public void restock(){
		ammo = (int[])ammoCopy.Clone();
	}	
	#endregion
}
