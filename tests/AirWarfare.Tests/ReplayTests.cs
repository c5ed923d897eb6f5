/*
 * Plays a short training battle with a fixed random source, then reads the newest saved replay to
 * check its file name pattern, mission attribute, side lists and recorded turn actions. A second
 * test checks that the replay viewer logs the saved files.
 */
using System.IO;
using System.Linq;
using System.Xml;
using UnityEngine;
using Xunit;

public class ReplayTests
{
	[Fact]
	public void ABattleLeavesAWellFormedReplayOfItsTurns ()
	{
		Game game = Game.Battle ("Training Sortie", false, "Fighter", "Tanker");
		GameObject fighter = Game.Blue (0), tanker = Game.Blue (1), enemy = Game.Red (0);
		Game.Place (enemy, -14, -5);
		// A fixed roll of 0.99 makes the shot's outcome repeatable, and the replay then records it
		// with hit False.
		UnityEngine.Random.generator = new Rolls (0.99);
		game.Run ("clickon " + fighter.name, "press Move", "clickat -20 -10", "frames 150");
		game.Run ("press Missile", "clickon " + enemy.name, "frames 60");
		// The first tanker move is replaced by a second Move after 5 frames, and only the final
		// destination is recorded, as a single move.
		game.Run ("clickon " + tanker.name, "press Move", "clickat -40 -40", "frames 5", "press Move", "clickat -15 -20", "frames 150");
		game.Run ("press End Turn", "frames 1", "until End Turn", "frames 100", "key P", "press End Game", "frames 2");
		string file = Directory.GetFiles (Game.SavedGames, "Mission@*.xml").OrderBy (f => File.GetLastWriteTimeUtc (f)).Last ();
		Assert.Matches (@"Mission@\d\d-\d\d-\d{4}_\d\d-\d\d\.xml$", file);
		XmlDocument doc = new XmlDocument ();
		doc.Load (file);
		XmlElement mission = doc.DocumentElement;
		Assert.Equal ("training", mission.GetAttribute ("mission"));
		Assert.Equal (new string[] { "Red", "Blue", "Turn", "Turn", "Turn" }, mission.ChildNodes.Cast<XmlNode> ().Select (n => n.Name));
		Assert.Equal ("Fighter Red", mission["Red"].FirstChild.InnerText);
		Assert.Equal (new string[] { "Fighter Blue", "Tanker Blue" }, mission["Blue"].ChildNodes.Cast<XmlNode> ().Select (n => n.InnerText));
		XmlNodeList actions = mission.ChildNodes[2].ChildNodes;
		Assert.Equal (new string[] { "move", "shoot", "move" }, actions.Cast<XmlElement> ().Select (a => a.GetAttribute ("type")));
		Assert.Equal ("Fighter Blue(-20, 15, -10)", actions[0].InnerText);
		Assert.Equal (new string[] { "Fighter Blue", "Fighter Red", "0" }, actions[1].ChildNodes.Cast<XmlNode> ().Select (n => n.InnerText));
		Assert.Equal ("False", ((XmlElement)actions[1]["Weapon"]).GetAttribute ("hit"));
		// The shooter element carries the fighter's instance id as an attribute.
		Assert.Equal (fighter.GetInstanceID ().ToString (), ((XmlElement)actions[1].FirstChild).GetAttribute ("id"));
		Assert.Equal ("Tanker Blue(-15, 15, -20)", actions[2].InnerText);
		Assert.Equal ("Fighter Red", mission.ChildNodes[3].FirstChild.FirstChild.InnerText);
	}

	[Fact]
	public void TheReplayViewerListsTheSavedReplays ()
	{
		Game game = new Game ("ReplayViewer");
		// A file written after the viewer has started is still logged when Back is pressed.
		File.WriteAllText (Path.Combine (Game.SavedGames, "Mission@01-01-2026_00-00.xml"), "<Mission />");
		Assert.Contains ("log: Mission@01-01-2026_00-00.xml\n", game.Run ("press Back"));
	}
}
