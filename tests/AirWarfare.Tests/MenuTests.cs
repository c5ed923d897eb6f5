/*
 * Walks the front-end menus by pressing buttons and reading the dumped GUI text. It checks page
 * contents, mission select and the difficulty toggles, the purchase budget, the battle layout
 * after Start, and how missions with absent prefabs or unreadable numbered files are logged. Each
 * fact starts its own Game, so state carries over only through static fields such as Mission.info
 * and Host.quit.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class MenuTests
{
	[Fact]
	public void MainMenuButtonsLeadToTheirPagesAndExitEnds ()
	{
		Game game = new Game ();
		Assert.True (game.Shows ("Single Player") && game.Shows ("How To Play"));
		game.Run ("press Multiplayer");
		Assert.True (game.Shows ("Host Match") && game.Shows ("Join Match"));
		// Back returns to the main menu before Exit is pressed, and Escape on a fresh game must
		// also quit.
		game.Run ("press Back", "press Exit");
		Assert.True (Host.quit);
		new Game ().Run ("key Escape");
		Assert.True (Host.quit);
	}

	[Fact]
	public void HowToPlayHasTwoPages ()
	{
		Game game = new Game ();
		game.Run ("press How To Play");
		Assert.Contains ("Click on units to select them.", game.Run ("gui"));
		game.Run ("press Next");
		Assert.Contains ("F: End your turn.", game.Run ("gui"));
		game.Run ("press Back");
		Assert.True (game.Shows ("Next"));
		game.Run ("press Next", "press Done");
		Assert.True (game.Shows ("Single Player"));
	}

	[Fact]
	public void MissionSelectShowsTheChosenMissionAndItsDifficulty ()
	{
		Game game = new Game ();
		game.Run ("press Single Player");
		Assert.True (game.Shows ("Training Sortie") && game.Shows ("Night Strike") && game.Shows ("Scorched Earth"));
		Assert.Contains ("Button \"Start\" (1170,660,100,50) disabled", game.Run ("gui"));
		game.Run ("press Night Strike");
		string gui = game.Run ("gui");
		Assert.Contains ("Box \"strike\"", gui);
		Assert.Contains ("Win Condition: DestroyAll C&C, DestroyAll SAMS", gui);
		Assert.Contains ("Under cover of darkness", gui);
		// Night Strike preselects Hard, and pressing Normal must move the on state rather than add
		// a second one.
		Assert.Contains ("Toggle \"Hard\" (865,335,75,25) on", gui);
		game.Run ("press Normal");
		gui = game.Run ("gui");
		Assert.Contains ("Toggle \"Normal\" (790,335,75,25) on", gui);
		Assert.DoesNotContain ("Toggle \"Hard\" (865,335,75,25) on", gui);
		game.Run ("press Back");
		Assert.True (game.Shows ("Single Player"));
		game.Run ("press Single Player", "press Training Sortie", "press Start");
		Assert.True (game.Shows ("Budget: $10 Million"));
		Assert.False (Mission.info.hardAi);
	}

	[Fact]
	public void UnitPurchaseBuysAndSellsWithinTheBudget ()
	{
		Game game = new Game ();
		game.Run ("press Single Player", "press Training Sortie", "press Start");
		Assert.True (game.Shows ("Fighter") && game.Shows ("Bomber") && game.Shows ("Tanker"));
		// Pressing Start with nothing bought must leave the purchase page in place, with Start
		// still disabled.
		game.Run ("press Start");
		Assert.Contains ("Button \"Start\" (1170,660,100,50) disabled", game.Run ("gui"));
		game.Run ("press Bomber");
		Assert.Contains ("Price: $5 Million\\nRange: 480 mi.\\nWeapons:\\n4X Bomb\\n6X Gun", game.Run ("gui"));
		game.Run ("press Buy");
		Assert.True (game.Shows ("1 Unit") && game.Shows ("Budget: $5 Million"));
		game.Run ("press Buy");
		// Two bombers at 5 each use the whole budget of 10 (10 - 5 - 5 = 0), so a purchase equal
		// to the remaining budget is accepted.
		Assert.True (game.Shows ("2 Units") && game.Shows ("Budget: $0 Million"), "a buy of the whole budget is paid");
		game.Run ("press Tanker", "press Buy");
		// The unit counter follows the selected type, so with Tanker selected it reads 0 Units,
		// and the refused buy leaves the budget at 0.
		Assert.True (game.Shows ("0 Units") && game.Shows ("Budget: $0 Million"), "a buy the budget cannot pay is refused");
		game.Run ("press Bomber", "press Sell");
		Assert.True (game.Shows ("1 Unit") && game.Shows ("Budget: $5 Million"));
		Assert.Single (Mission.info.purchasedBlueAircraft);
		// The line ends right after the rectangle with no disabled flag, so Start becomes enabled
		// once a unit is owned.
		Assert.Contains ("Button \"Start\" (1170,660,100,50)\n", game.Run ("gui"));
	}

	[Fact]
	public void StartLoadsTheBattleAsTheMissionLaysItOut ()
	{
		Game game = Game.Battle ("Training Sortie", false, "Fighter", "Fighter");
		GameState state = Game.State;
		Assert.Equal (2, state.getBlueUnits ().Count);
		Assert.Equal (2, state.getRedUnits ().Count);
		Assert.Equal (2, state.getBlueBases ().Count);
		Assert.Single (state.getRedSams ());
		GameObject map = GameObject.FindWithTag ("Map");
		Assert.Equal ("training", map.renderer.material.mainTexture.name);
		foreach (GameObject unit in state.getBlueUnits ().Cast<GameObject> ().Concat (state.getRedUnits ().Cast<GameObject> ())) {
			// Each aircraft must be at height 15 and about 5 units from its own side's ground
			// airfield; the side is taken from Blue appearing in the object name.
			Vector3 airfield = (unit.name.Contains ("Blue") ? state.getBlueBases () : state.getRedBases ()).Cast<GameObject> ().First (b => b.CompareTag ("Ground Airfield")).transform.position;
			Assert.Equal (15, unit.transform.position.y);
			Assert.InRange (Vector3.Distance (unit.transform.position, new Vector3 (airfield.x, 15, airfield.z)), 4.9f, 5.1f);
			Assert.True (unit.transform.FindChild ("Model").renderer.enabled);
		}
		Assert.Equal (state.getBlueBases ()[0], Mission.info.blueBases[0]);
		Assert.Equal (new Vector3 (-25, 0, -25), GameObject.Find ("Camera Target").transform.position);
		Assert.True (game.Shows ("End Turn"));
		Assert.Null (state.getSelected ());
	}

	[Fact]
	public void AMissionNamingAMissingPrefabIsPlayedWithoutIt ()
	{
		// A copy of the training mission is written into the resources folder with a new title, an
		// extra red aircraft whose prefab fails to load, and the blue command base renamed to a
		// prefab that also fails to load.
		string folder = Path.Combine (AppContext.BaseDirectory, "Resources", "SingleMissions"), file = Path.Combine (folder, "missing.xml");
		File.WriteAllText (file, File.ReadAllText (Path.Combine (folder, "training.xml"))
			.Replace ("Training Sortie", "Missing Parts").Replace ("<Budget>0</Budget>", "<Budget>0</Budget><Aircraft>Zeppelin Red</Aircraft>").Replace ("Command Blue", "Hangar Blue"));
		try {
			Game game = new Game ();
			game.Run ("press Single Player");
			Assert.Contains ("log: Error attempting to load resource: Prefabs/Blue/Ground/Hangar Blue", game.Log);
			Assert.Contains ("log: Error attempting to load resource: Prefabs/Red/Air/Zeppelin Red", game.Log);
			game.Run ("press Missing Parts", "press Start", "press Fighter", "press Buy", "press Start", "frames 5");
			Assert.True (game.Shows ("End Turn"));
			// The red aircraft with no prefab is left out, so red keeps two units, and blue keeps
			// only the base that loaded.
			Assert.Equal (2, Game.State.getRedUnits ().Count);
			Assert.Single (Game.State.getBlueBases ());
		} finally {
			// The file is deleted even when an assertion fails, so later tests do not list the
			// extra mission.
			File.Delete (file);
		}
	}

	[Fact]
	public void ReadXmlLogsTheNumberedMissions ()
	{
		Game game = new Game ();
		Assert.Contains ("log: Title: mission01", game.Log);
		Assert.Contains ("log: Blue Base: -30,-30", game.Log);
		// A numbered mission that cannot be read is logged and skipped, which leaves two entries
		// in the mission list.
		Assert.Contains ("log: Failed to read/find xml: mission3", game.Log);
		Assert.Equal (2, ReadXML.missionList.Count);
	}
}
