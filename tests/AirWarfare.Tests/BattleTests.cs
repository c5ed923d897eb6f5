/*
 * Plays battles through a scripted Game driver. Each test sets up a mission with chosen aircraft
 * and moves units with Game.Place. It then feeds clicks, keys, button presses and frame counts to
 * Run, and checks positions, fuel, ammo, renderer flags, stats text and the GUI dump that Run
 * returns. Game.Blue and Game.Red index each team's aircraft, and Game.State exposes the turn
 * state. A destroyed object compares equal to null, so enemy == null is how the tests check a
 * kill.
 */
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class BattleTests
{
	static bool Shown (GameObject go) { return go.transform.FindChild ("Model").renderer.enabled; }

	[Fact]
	public void SelectingShowsTheAircraftAndFollowsIt ()
	{
		Game game = Game.Battle ("Training Sortie", false, "Fighter", "Tanker");
		GameObject fighter = Game.Blue (0), tanker = Game.Blue (1);
		game.Run ("clickon " + fighter.name, "frames 2");
		Assert.Equal (fighter, Game.State.getSelected ());
		string gui = game.Run ("gui");
		// The GUI dump writes line breaks as an escaped \n, so the whole info panel is matched as
		// one string.
		foreach (string part in new string[] { "SelectionGrid \"Fighter\"", "View Range: 60 Miles\\nRange: 90 Miles\\nFuel: 360 Miles", "Missile: 2\\nGun: 10", "Button \"Move\"", "Button \"Missile\"", "Button \"Gun\"" })
			Assert.Contains (part, gui);
		Assert.Equal (5, Game.Count (gui, "Map Dot Blue"));
		Assert.Equal (4, Game.Count (gui, "Map Dot Red"));
		Transform marker = GameObject.FindWithTag ("SelectionIndicator").transform.FindChild ("Marker");
		Assert.True (marker.renderer.enabled);
		Assert.Equal (fighter.transform.position.x, marker.position.x);
		GameObject ring = GameObject.Find ("Move Range");
		Assert.True (ring.renderer.enabled);
		// The third argument is the decimal precision, so the ring's x scale must be 30 to three
		// places.
		Assert.Equal (30, ring.transform.localScale.x, 3);
		// Clicking empty ground clears the selection and hides the marker.
		game.Run ("clickat -40 0");
		Assert.Null (Game.State.getSelected ());
		Assert.False (marker.renderer.enabled);
		// Two E presses land on the tanker and the camera target follows it. One Q then returns to
		// the fighter.
		game.Run ("key E", "key E");
		Assert.Equal (tanker, Game.State.getSelected ());
		Assert.Equal (tanker.transform.position.x, GameObject.Find ("Camera Target").transform.position.x);
		game.Run ("key Q");
		Assert.Equal (fighter, Game.State.getSelected ());
	}

	[Fact]
	public void MoveFliesWithinRangeBurnsFuelAndOnlyOnce ()
	{
		Game game = Game.Battle ("Training Sortie", false, "Fighter");
		GameObject fighter = Game.Blue (0);
		AircraftAttributes attributes = fighter.GetComponent<AircraftAttributes> ();
		Vector3 start = fighter.transform.position;
		// The first target at -25,0 is refused. Position and hasMoved stay as they were, so a
		// refused click leaves the move available for the next order.
		game.Run ("clickon " + fighter.name, "press Move", "clickat -25 0", "frames 150");
		Assert.Equal (start, fighter.transform.position);
		Assert.False (attributes.hasMoved);
		game.Run ("press Move", "clickat -15 -10", "frames 150");
		Vector3 end = fighter.transform.position;
		// The aircraft arrives within half a unit of the clicked point and keeps its altitude of
		// 15.
		Assert.InRange (Vector3.Distance (end, new Vector3 (-15, 15, -10)), 0, 0.5f);
		Assert.Equal (15, end.y);
		// The bounds are 360 - 85.2 = 274.8 and 360 - 84.6 = 275.4.
		Assert.InRange (attributes.fuelRange, 360 - 6 * 14.2f, 360 - 6 * 14.1f);
		Assert.True (attributes.hasMoved);
		// Once the aircraft has moved, the Move button is drawn disabled, and a further move order
		// leaves the position unchanged.
		Assert.Contains ("Button \"Move\" (900,600,62,57) disabled", game.Run ("gui"));
		game.Run ("press Move", "clickat -15 -5", "frames 150");
		Assert.Equal (end, fighter.transform.position);
	}

	[Fact]
	public void AnAircraftThatFliesPastItsFuelIsDestroyed ()
	{
		Game game = Game.Battle ("Training Sortie", false, "Fighter", "Fighter");
		GameObject fighter = Game.Blue (0);
		// With fuel cut to 30, the ordered flight outruns the tank. The fighter is gone, one blue
		// unit remains, the explosion clone exists and the loss is counted.
		fighter.GetComponent<AircraftAttributes> ().fuelRange = 30;
		game.Run ("clickon " + fighter.name, "press Move", "clickat -25 -5", "frames 150");
		Assert.True (fighter == null);
		Assert.Single (Game.State.getBlueUnits ());
		Assert.NotNull (GameObject.Find ("Detonator-Insanity(Clone)"));
		Assert.Contains ("Blue Team Units Lost: 1", Game.State.getStats ());
	}
}

public class CombatTests
{
	// A blue fighter six units from the first red fighter, selected, with its missile armed.
	static Game Armed (double roll, out GameObject fighter, out GameObject enemy)
	{
		Game game = Game.Battle ("Training Sortie", false, "Fighter");
		fighter = Game.Blue (0);
		enemy = Game.Red (0);
		Game.Place (fighter, -20, -10);
		Game.Place (enemy, -14, -10);
		// Replacing the generator with a fixed roll makes the hit decision repeatable. The tests
		// below use 0 for a hit and 0.99 for a miss.
		UnityEngine.Random.generator = new Rolls (roll);
		game.Run ("clickon " + fighter.name, "press Missile", "frames 1");
		return game;
	}

	[Fact]
	public void AnArmedWeaponShowsItsRangeAndHitChanceAndAHitDestroys ()
	{
		GameObject fighter, enemy;
		Game game = Armed (0, out fighter, out enemy);
		GameObject ring = GameObject.Find ("Weapon Range");
		Assert.True (ring.renderer.enabled);
		// The missile ring's scale is 20, against 30 for the move ring.
		Assert.Equal (20, ring.transform.localScale.x, 3);
		float x, y;
		// ScreenPoint projects the enemy into GUI coordinates so that the hover lands on it. At
		// six units away the label reads 73%.
		Assert.True (Host.ScreenPoint (enemy.transform.position, out x, out y));
		game.Run ("hover " + x + " " + y);
		Assert.Contains ("Label \"73%\"", game.Run ("gui"));
		// The selection is cleared while the fighter turns; the fighter still fires.
		game.Run ("clickon " + enemy.name, "clickat -40 0", "frames 60");
		Assert.Null (Game.State.getSelected ());
		// Ammo falls from 2 to 1 for the one missile fired.
		Assert.Equal (1, fighter.GetComponent<AircraftWeapons> ().ammo[0]);
		Assert.True (enemy == null);
		Assert.NotNull (GameObject.Find ("Explosion(Clone)"));
		Assert.Contains ("Red Team Units Lost: 1", Game.State.getStats ());
		Assert.Contains ("Blue Team Missiles Fired: 1", Game.State.getStats ());
		// After the shot the Gun button is disabled as well, so one attack uses up the turn's
		// fire.
		Assert.Contains ("Button \"Gun\" (1025,600,62,57) disabled", game.Run ("clickon " + fighter.name, "gui"));
	}

	[Fact]
	public void AMissShowsTheMissExplosionAndEscapeDisarms ()
	{
		GameObject fighter, enemy;
		Game game = Armed (0.99, out fighter, out enemy);
		// Moved out to 20,-10, the enemy is beyond reach. The click fires nothing: ammo stays 2
		// and hasShot stays false.
		Game.Place (enemy, 20, -10);
		game.Run ("clickon " + enemy.name, "frames 60");
		Assert.Equal (2, fighter.GetComponent<AircraftWeapons> ().ammo[0]);
		Assert.False (fighter.GetComponent<AircraftAttributes> ().hasShot);
		Game.Place (enemy, -14, -10);
		// Escape hides the ring and resets buttonSelection to -1, so Missile has to be pressed
		// again before the next shot.
		game.Run ("key Escape", "frames 1");
		Assert.False (GameObject.Find ("Weapon Range").renderer.enabled);
		Assert.Equal (-1, Camera.main.GetComponent<BattleGUI> ().buttonSelection);
		// With the 0.99 roll the missile misses. Ammo still falls to 1 and hasShot is set, the
		// enemy survives, and a miss explosion appears.
		game.Run ("press Missile", "clickon " + enemy.name, "frames 60");
		Assert.Equal (1, fighter.GetComponent<AircraftWeapons> ().ammo[0]);
		Assert.True (enemy != null);
		Assert.NotNull (GameObject.Find ("Miss Explosion(Clone)"));
		Assert.True (fighter.GetComponent<AircraftAttributes> ().hasShot);
	}

	[Theory]
	[InlineData (false)]
	[InlineData (true)]
	public void RedPlaysItsTurnClosesInAndFires (bool hard)
	{
		Game game = Game.Battle ("Training Sortie", hard, "Fighter", "Fighter");
		GameObject near = Game.Blue (0), far = Game.Blue (1);
		// The near fighter sits close to red. The far one is put in a corner and then flown to
		// -35,-35 before the turn ends.
		Game.Place (near, 22, 38);
		Game.Place (far, -40, -40);
		Assert.Equal (hard, Mission.info.hardAi);
		// Normal's AI fires any weapon that reaches, not only the first: here the gun is first.
		if (!hard)
			for (int i = 0; i < 2; i++) {
				// Weapons and ammo are reversed together so that each count stays paired with its
				// weapon.
				Array.Reverse (Game.Red (i).GetComponent<AircraftWeapons> ().weapons);
				Array.Reverse (Game.Red (i).GetComponent<AircraftWeapons> ().ammo);
			}
		Vector3 redStart = Game.Red (1).transform.position;
		game.Run ("clickon " + far.name, "press Move", "clickat -35 -35", "frames 120", "press End Turn");
		// While red plays, the GUI shows Please Wait, and until End Turn runs frames until that
		// button returns.
		Assert.True (game.Shows ("Please Wait"));
		game.Run ("until End Turn", "frames 100");
		Assert.Contains ("Red Team Missiles Fired: ", Game.State.getStats ());
		Assert.DoesNotContain ("Red Team Missiles Fired: 0", Game.State.getStats ());
		Assert.Equal (GameState.Team.Blue, Game.State.teamsTurn);
		Assert.NotEqual (redStart, Game.Red (1).transform.position);
		AircraftAttributes attributes = far.GetComponent<AircraftAttributes> ();
		// On blue's new turn hasMoved is cleared, and the far fighter reports 15 as its remaining
		// range.
		Assert.False (attributes.hasMoved);
		Assert.Equal (15, attributes.getRemainingRange (), 3);
	}
}

public class RuleTests
{
	[Fact]
	public void SamSitesFireAtTheNearestEnemyAtTheEndOfTheirTurn ()
	{
		Game game = Game.Battle ("Training Sortie", false, "Fighter");
		GameObject enemy = Game.Red (0), far = Game.Red (1);
		// The enemy at -20,-27 is hit and the one at -18,-40 survives. The SAM fires once, at the
		// nearer target, and its ammo falls from 10 to 9.
		Game.Place (enemy, -20, -27);
		Game.Place (far, -18, -40);
		game.Run ("press End Turn", "frames 40");
		Assert.True (enemy == null);
		Assert.True (far != null);
		SAMShoot sam = GameObject.Find ("SAM Blue(Clone)").GetComponent<SAMShoot> ();
		Assert.Equal (9, sam.ammo);
		// With no ammo left it holds fire.
		sam.ammo = 0;
		game.Run ("until End Turn");
		Game.Place (far, -20, -27);
		// An enemy now on the same spot survives and ammo stays 0.
		game.Run ("press End Turn", "frames 40");
		Assert.True (far != null);
		Assert.Equal (0, sam.ammo);
	}

	[Fact]
	public void SamSitesHoldFireWhenTheChanceIsLow ()
	{
		Game game = Game.Battle ("Training Sortie", false, "Fighter");
		// At -20,-15.5 a target is present, yet all 10 rounds remain, so a low chance holds fire.
		Game.Place (Game.Red (0), -20, -15.5f);
		game.Run ("press End Turn", "frames 5");
		Assert.Equal (10, GameObject.Find ("SAM Blue(Clone)").GetComponent<SAMShoot> ().ammo);
	}

	[Fact]
	public void TankersAndAirfieldsRefuelAndAirfieldsRestock ()
	{
		Game game = Game.Battle ("Training Sortie", false, "Fighter", "Tanker");
		GameObject fighter = Game.Blue (0), tanker = Game.Blue (1);
		// The tanker and the blue airfield each carry a refueling indicator.
		Assert.True (tanker.transform.FindChild ("RefuelingIndicator(Clone)").renderer.enabled);
		Assert.NotNull (GameObject.Find ("Airfield Blue(Clone)").transform.FindChild ("RefuelingIndicator(Clone)"));
		AircraftAttributes a = fighter.GetComponent<AircraftAttributes> ();
		a.fuelRange = 100;
		Game.Place (tanker, -10, -10);
		// Fuel of 100 returns to a full 360 after a leg ending near the tanker at -10,-10. The
		// tanker's own tank drops to about 555 as it gives fuel.
		game.Run ("clickon " + fighter.name, "press Move", "clickat -15 -10", "frames 150");
		Assert.Equal (360, a.fuelRange, 3);
		Assert.InRange (tanker.GetComponent<AircraftAttributes> ().fuelRange, 554, 556);
		a.fuelRange = 100;
		fighter.GetComponent<AircraftWeapons> ().ammo[0] = 0;
		game.Run ("press End Turn", "until End Turn", "frames 100");
		// A leg to -30,-30 restores neither fuel nor ammo. The next leg, to -24,-22, restores 360
		// fuel and 2 missiles.
		game.Run ("clickon " + fighter.name, "press Move", "clickat -30 -30", "frames 150");
		Assert.Equal (100, a.fuelRange, 3);
		Assert.Equal (0, fighter.GetComponent<AircraftWeapons> ().ammo[0]);
		game.Run ("press Move", "clickat -24 -22", "frames 150");
		Assert.Equal (360, a.fuelRange, 3);
		Assert.Equal (2, fighter.GetComponent<AircraftWeapons> ().ammo[0]);
	}

	[Fact]
	public void FogHidesEnemiesOutOfSightButNotTheirBases ()
	{
		Game game = Game.Battle ("Night Strike", false, "Fighter");
		// In Night Strike the red fighter at 0,10 and the red SAM are hidden while the command
		// post stays shown, giving 2 red dots. Moving the blue fighter to 0,-5 reveals the fighter
		// and adds a third dot.
		Game.Place (Game.Red (0), 0, 10);
		game.Run ("frames 2");
		Assert.False (Game.Red (0).transform.FindChild ("Model").renderer.enabled);
		Assert.False (GameObject.Find ("SAM Red(Clone)").transform.FindChild ("Model").renderer.enabled);
		Assert.True (GameObject.Find ("Command Red(Clone)").transform.FindChild ("Model").renderer.enabled);
		Assert.Equal (2, Game.Count (game.Run ("gui"), "Map Dot Red"));
		Game.Place (Game.Blue (0), 0, -5);
		game.Run ("frames 2");
		Assert.True (Game.Red (0).transform.FindChild ("Model").renderer.enabled);
		Assert.Equal (3, Game.Count (game.Run ("gui"), "Map Dot Red"));
	}
}

public class EndTests
{
	[Fact]
	public void WinningShowsVictoryAndTheMainMenuStartsASecondGame ()
	{
		Game game = Game.Battle ("Training Sortie", false, "Fighter");
		// Destroying one of the two red fighters leaves the battle running. The second gives
		// Victory with 2 losses, the win background and the Win clip.
		Game.State.redUnitDestroyed (Game.Red (0));
		game.Run ("frames 2");
		Assert.True (game.Shows ("End Turn"));
		Game.State.redUnitDestroyed (Game.Red (0));
		game.Run ("frames 2");
		Assert.Contains ("Box \"Victory!\\nRed Team Units Lost: 2\\n", game.Run ("gui"));
		Assert.True (GameObject.FindWithTag ("WinBG").GetComponent<GUITexture> ().enabled);
		Assert.Equal ("Win", GameObject.Find ("Results").GetComponent<AudioSource> ().clip.name);
		// Returns through the menus and starts a second Training Sortie with one fighter bought.
		game.Run ("press Main Menu", "frames 2", "press Single Player", "press Training Sortie", "press Start", "press Fighter", "press Buy", "press Start", "frames 5");
		// The first battle's components no longer hear selection changes.
		Delegate handlers = (Delegate)typeof (GameState).GetField ("OnSelectionChanged", BindingFlags.NonPublic | BindingFlags.Static).GetValue (null);
		// The count of 3 belongs to the second battle alone; handlers left over from the first
		// would raise it.
		Assert.Equal (3, handlers.GetInvocationList ().Length);
		GameObject fighter = Game.Blue (0);
		// The 2000 argument lets the until step wait longer. The log must then show no until
		// timeout, and the fighter is expected near z = -10.
		game.Run ("clickon " + fighter.name, "press Move", "clickat -20 -10", "frames 150", "key F", "until End Turn 2000");
		Assert.InRange (fighter.transform.position.z, -11, -9);
		Assert.False (fighter.GetComponent<AircraftAttributes> ().hasMoved);
		Assert.DoesNotContain ("until: timed out", game.Log);
		Game.State.blueUnitDestroyed (fighter);
		game.Run ("frames 2");
		Assert.Contains ("Box \"Defeat!\\n", game.Run ("gui"));
		game.Run ("press Quit");
		Assert.True (Host.quit);
	}

	[Theory]
	[InlineData ("Night Strike", true, "SAM Red(Clone)")]
	[InlineData ("Night Strike", true, "Airfield Red(Clone)", "Command Red(Clone)")]
	[InlineData ("Scorched Earth", true, "Airfield Red(Clone)", "Command Red(Clone)")]
	[InlineData ("Scorched Earth", false, "Airfield Blue(Clone)", "Command Blue(Clone)")]
	public void EachGroundWinConditionEndsTheBattle (string mission, bool red, params string[] targets)
	{
		Game game = Game.Battle (mission, false, "Fighter");
		for (int i = 0; i < targets.Length; i++) {
			// End Turn must still show before each target is destroyed, so only the last listed
			// target ends the battle.
			Assert.True (game.Shows ("End Turn"));
			GameObject target = GameObject.Find (targets[i]);
			if (red) Game.State.redGroundDestroyed (target);
			else Game.State.blueGroundDestroyed (target);
			game.Run ("frames 2");
		}
		Assert.Contains ("Box \"" + (red ? "Victory!" : "Defeat!") + "\\n", game.Run ("gui"));
	}

	[Fact]
	public void PauseMenuShowsObjectivesAndEndsTheGame ()
	{
		Game game = Game.Battle ("Training Sortie", false, "Fighter");
		game.Run ("key P");
		Assert.True (game.Shows ("End Game") && game.Shows ("Objectives") && game.Shows ("Quit"));
		game.Run ("press Objectives");
		string gui = game.Run ("gui");
		Assert.Contains ("Box \"training\"", gui);
		Assert.Contains ("Training Sortie\\nWin Condition: DestroyAll Air", gui);
		Assert.Contains ("Two enemy fighters patrol", gui);
		game.Run ("key P", "press End Game", "frames 2");
		Assert.Contains ("Box \"Defeat!\\n", game.Run ("gui"));
	}

	[Fact]
	public void FuelTurnsRedBelowAQuarterOfTheTank ()
	{
		Game game = Game.Battle ("Training Sortie", false, "Fighter");
		game.Run ("clickon " + Game.Blue (0).name);
		Game.Blue (0).GetComponent<AircraftAttributes> ().fuelRange = 100;
		// A quarter of the 360 tank is 90, so 100 is drawn plainly and 80 is wrapped in a red
		// colour tag.
		Assert.Contains ("\\nFuel: 100 Miles\\n", game.Run ("frames 1", "gui"));
		Game.Blue (0).GetComponent<AircraftAttributes> ().fuelRange = 80;
		Assert.Contains ("<color=Red>Fuel: 80 Miles</color>", game.Run ("frames 1", "gui"));
	}

	[Fact]
	public void TheCameraPansOrbitsAndZoomsWithinItsLimits ()
	{
		Game game = Game.Battle ("Training Sortie", false, "Fighter");
		Transform target = GameObject.Find ("Camera Target").transform, camera = Camera.main.transform;
		// Ten frames each of W and D move the target to -5,0,-5, 75 units from the camera.
		game.Run ("key W 10", "key D 10");
		Assert.Equal (new Vector3 (-5, 0, -5), target.position);
		Assert.Equal (75, Vector3.Distance (camera.position, target.position), 2);
		// Hovering at the left screen edge pans x by a further -2 units.
		game.Run ("hover 0 300", "hover 640 360");
		Assert.Equal (-7, target.position.x, 3);
		float yaw = camera.rotation.eulerAngles.y;
		// A 100-pixel drag orbits the camera by 15 degrees of yaw.
		game.Run ("drag 100 0");
		Assert.Equal (yaw + 15, camera.rotation.eulerAngles.y, 2);
		float distance = Vector3.Distance (camera.position, target.position);
		game.Run ("scroll 1");
		Assert.Equal (distance - 30, Vector3.Distance (camera.position, target.position), 2);
		// The first notch zooms 30 units in and the second is stopped by the near limit. Nine
		// notches out then move only 150 units, to distance + 120, because the far limit stops
		// them.
		game.Run ("scroll 1");
		Assert.Equal (distance - 30, Vector3.Distance (camera.position, target.position), 2);
		game.Run ("scroll -5", "scroll -4");
		Assert.Equal (distance + 120, Vector3.Distance (camera.position, target.position), 2);
	}
}
