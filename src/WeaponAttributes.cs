/*
 * Weapon data: range in miles, projectile speed, firing team, and tags of targets it can hit.
 */
using UnityEngine;
using System.Collections.Generic;

public class WeaponAttributes : MonoBehaviour {
	public float effectiveRange;
	public float speed;
	public string Type;

	public GameState.Team team {get; set;}
	public List<string> attackable;
	public string description;
	void Awake () {
	}
	
}
