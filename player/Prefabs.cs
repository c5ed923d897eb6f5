// Stands in for the Unity editor's prefabs: registered under their Resources path, with the values the game plays with.
using System.Collections.Generic;
using UnityEngine;

public static class Prefabs
{
	/// <summary>
	/// Make sets this on its first call and returns at once on every later one. Host.Start calls
	/// Make on each start and never clears Resources.prefabs, so restarts reuse the same registered
	/// prefabs.
	/// </summary>
	static bool made;

	internal static T Add<T> (GameObject go) where T : Component { return go.AddComponent<T> (); }

	// A child that carries a renderer, as every unit's model does.
	internal static GameObject Child (GameObject parent, string name)
	{
		GameObject child = new GameObject (name);
		Add<Renderer> (child);
		child.transform.parent = parent.transform;
		return child;
	}

	static GameObject Register (string path, GameObject go)
	{
		// Registering again under the same path replaces the earlier entry.
		Resources.prefabs[path] = go;
		return go;
	}

	// A blank placeholder for the art.
	internal static Texture2D Blank (string name)
	{
		Texture2D t = new Texture2D (64, 64);
		t.name = name;
		return t;
	}

	static GameObject Effect (string name)
	{
		GameObject go = new GameObject (name);
		Add<Renderer> (go);
		return Register ("Prefabs/" + name, go);
	}

	static GameObject Weapon (string type, float range, float speed, string description, params string[] attackable)
	{
		GameObject go = new GameObject (type);
		Add<Renderer> (go);
		WeaponAttributes w = Add<WeaponAttributes> (go);
		w.Type = type;
		w.effectiveRange = range;
		w.speed = speed;
		w.description = description;
		w.attackable = new List<string> (attackable);
		WeaponMovement m = Add<WeaponMovement> (go);
		// The explosions are looked up by key, so the effects must be registered first, as Make
		// does; a missing key throws.
		m.hitExplosion = Resources.prefabs["Prefabs/Explosion"] as GameObject;
		m.missExplosion = Resources.prefabs["Prefabs/Miss Explosion"] as GameObject;
		return Register ("Prefabs/Weapons/" + type, go);
	}

	static GameObject Unit (string name, string tag, GameState.Team team, float viewRange, Vector3 size)
	{
		GameObject go = new GameObject (name);
		go.tag = tag;
		Add<NetworkView> (go);
		// This box collider is what Physics.Raycast hits when a click lands on the unit.
		Add<BoxCollider> (go).size = size;
		Attributes a = Add<Attributes> (go);
		a.team = team;
		a.viewRange = viewRange;
		// Every unit has a Model child with a renderer. world lists that child, and Tag shows the
		// unit's own tag for it.
		Child (go, "Model");
		return go;
	}

	static void Aircraft (GameState.Team team, string kind, int price, float move, float fuel, float radar, float view, float stealth, GameObject[] weapons, int[] ammo)
	{
		string side = team.ToString ();
		// The name and tag come from the kind and team. A blue fighter is named Fighter Blue,
		// tagged Air Fighter and registered as Prefabs/Blue/Air/Fighter Blue.
		GameObject go = Unit (kind + " " + side, "Air " + kind, team, view, new Vector3 (4, 2, 4));
		AircraftAttributes a = Add<AircraftAttributes> (go);
		a.type = kind;
		a.price = price;
		a.movementRange = move;
		a.fuelRange = fuel;
		a.radarRange = radar;
		a.stealthFactor = stealth;
		a.unitImage = Blank (kind + " Image");
		AircraftWeapons w = Add<AircraftWeapons> (go);
		// Weapons and ammo pair up by index: a fighter's 2 goes with its missile and its 10 with
		// its gun.
		w.weapons = weapons;
		w.ammo = ammo;
		a.enabled = w.enabled = false;
		Add<AircraftMovement> (go).enabled = false;
		Add<AircraftShoot> (go).enabled = false;
		Register ("Prefabs/" + side + "/Air/" + go.name, go);
	}

	static void Ground (GameState.Team team, string kind, string tag, GameObject samMissile)
	{
		string side = team.ToString ();
		// Every ground unit sees 60 and has a 6 by 2 by 6 box. The tag passed in, such as Ground
		// C&C for Command, is the name the weapons' lists use.
		GameObject go = Unit (kind + " " + side, tag, team, 60, new Vector3 (6, 2, 6));
		Add<BaseAttributes> (go).enabled = false;
		// Only the SAM gets a launcher, holding 10 rounds of the given missile, and a Radar Dish
		// child spinning at 90.
		if (samMissile != null) {
			SAMShoot s = Add<SAMShoot> (go);
			s.weapon = samMissile;
			s.ammo = 10;
			s.enabled = false;
			Add<DishSpinner> (Child (go, "Radar Dish")).spinSpeed = 90;
		}
		Register ("Prefabs/" + side + "/Ground/" + go.name, go);
	}

	static void Group (GameState.Team team)
	{
		string side = team.ToString ();
		GameObject go = new GameObject ("Group " + side);
		go.tag = "Air Group";
		Add<BoxCollider> (go).size = new Vector3 (4, 2, 4);
		Add<Attributes> (go).team = team;
		Add<AircraftGrouping> (go);
		Child (go, "Model");
		Register ("Prefabs/" + side + "/Air/" + go.name, go);
	}

	// Ranges in miles, six to a unit: a fighter moves 15 units a turn and its missile reaches 10.
	public static void Make ()
	{
		if (made) return;
		made = true;
		// This is set while the prefabs are made. Engine.Clone clears it while copying and
		// restores it afterwards.
		Engine.makingAssets = true;
		Effect ("Explosion");
		Effect ("Miss Explosion");
		Effect ("Detonator-Insanity");
		Effect ("RefuelingIndicator");
		// Weapons come after the effects they point at. Their lists hold unit tags, so the gun and
		// the bomb can hit a Ground SAM, while the missiles hit aircraft only.
		GameObject missile = Weapon ("Missile", 60, 40, "Air-to-air missile", "Air Fighter", "Air Bomber", "Air Tanker");
		GameObject gun = Weapon ("Gun", 18, 60, "Cannon, short range", "Air Fighter", "Air Bomber", "Air Tanker", "Ground SAM");
		GameObject bomb = Weapon ("Bomb", 30, 20, "Bomb for ground targets", "Ground Airfield", "Ground C&C", "Ground SAM");
		GameObject sam = Weapon ("SAM Missile", 90, 40, "Surface-to-air missile", "Air Fighter", "Air Bomber", "Air Tanker");
		foreach (GameState.Team team in new GameState.Team[] { GameState.Team.Blue, GameState.Team.Red }) {
			Aircraft (team, "Fighter", 3000000, 900, 360, 120, 60, 0.8f, new GameObject[] { missile, gun }, new int[] { 2, 10 });
			Aircraft (team, "Bomber", 5000000, 600, 480, 90, 48, 0.6f, new GameObject[] { bomb, gun }, new int[] { 4, 6 });
			Aircraft (team, "Tanker", 2000000, 600, 900, 60, 48, 1, new GameObject[0], new int[0]);
			Ground (team, "Airfield", "Ground Airfield", null);
			Ground (team, "Command", "Ground C&C", null);
			Ground (team, "SAM", "Ground SAM", sam);
			Group (team);
		}
		Engine.makingAssets = false;
	}
}
