/*
 * Drives a scripted training battle through text commands to check that right-clicking one blue
 * aircraft onto another forms an air group, while right-clicking an enemy or an aircraft that is
 * still moving does not. The same run then checks the group object, its selection GUI and the
 * saved replay, so each step relies on the ones before it.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class GroupTests
{
	[Fact]
	public void ARightClickOnAnotherOwnAircraftGroupsThem ()
	{
		Game game = Game.Battle ("Training Sortie", false, "Fighter", "Tanker");
		GameObject fighter = Game.Blue (0), tanker = Game.Blue (1);
		// Right-clicking an enemy with the fighter selected must not create a group, and 150
		// frames give any movement time to finish.
		game.Run ("clickon " + fighter.name, "rclickon " + Game.Red (0).name, "frames 150");
		Assert.Null (GameObject.Find ("Group Blue(Clone)"));
		// A group ordered while the tanker flies, after its move, neither halts nor groups it.
		game.Run ("clickon " + tanker.name, "press Move", "clickat -22 -16", "frames 30", "rclickon " + fighter.name, "frames 150");
		Assert.InRange (Vector3.Distance (tanker.transform.position, new Vector3 (-22, 15, -16)), 0, 0.5f);
		Assert.Null (GameObject.Find ("Group Blue(Clone)"));
		// The running coroutine count must be back at zero, which shows the tanker's move has
		// finished before the next grouping attempt.
		Assert.Equal (0, Utilities.coroutinesRunning);
		Vector3 meeting = tanker.transform.position;
		game.Run ("clickon " + fighter.name, "rclickon " + tanker.name, "frames 150");
		GameObject group = GameObject.Find ("Group Blue(Clone)");
		Assert.Equal ("Air Group", group.tag);
		// The group is placed exactly where the tanker stopped, and the fighter flies to that
		// point.
		Assert.Equal (meeting, group.transform.position);
		Assert.InRange (Vector3.Distance (fighter.transform.position, meeting), 0, 0.5f);
		AircraftGrouping grouping = group.GetComponent<AircraftGrouping> ();
		Assert.Equal (new GameObject[] { fighter, tanker }, grouping.groupedUnits);
		Assert.Equal (600, grouping.max_movement);
		Assert.False (fighter.transform.FindChild ("Model").renderer.enabled || tanker.transform.FindChild ("Model").renderer.enabled);
		Assert.Equal (group.transform, fighter.transform.parent);
		game.Run ("clickat -40 0", "clickon " + group.name);
		Assert.Equal (fighter, Game.State.getSelected ());
		string gui = game.Run ("gui");
		Assert.Contains ("SelectionGrid \"Fighter\"", gui);
		Assert.Contains ("SelectionGrid \"Tanker\"", gui);
		game.Run ("key P", "press End Game", "frames 2");
		// The replay checked is the Mission@ file with the latest write time.
		string replay = File.ReadAllText (Directory.GetFiles (Game.SavedGames, "Mission@*.xml").OrderBy (f => File.GetLastWriteTimeUtc (f)).Last ());
		Assert.Equal (3, Game.Count (replay, "type=\"group\""));
	}
}
