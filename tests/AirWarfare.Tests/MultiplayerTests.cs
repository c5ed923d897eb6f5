/*
 * Covers hosting, joining and a full two-player battle, each test using its own master server list
 * file named by an environment variable. One test hosts alone, another round-trips a mission
 * through its serialized form with an emptied list, and the main one drives two Peer games against
 * the same list and compares their dumped world text after each turn. The helpers parse that dump:
 * a model position by path, sorted lines with a given prefix, and a count of air models.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml;
using UnityEngine;
using Xunit;

public class MultiplayerTests
{
	/// <summary>
	/// A fresh temp file on each call keeps tests from seeing each other's listings, and the
	/// variable is set before any Game or Peer is created.
	/// </summary>
	static string MasterServer ()
	{
		string file = Path.Combine (Path.GetTempPath (), "airwarfare-tests-master-" + Guid.NewGuid () + ".txt");
		Environment.SetEnvironmentVariable ("AIRWARFARE_MASTER_SERVER", file);
		return file;
	}

	[Fact]
	public void HostingWaitsListedAsOpenAndBackStopsTheServer ()
	{
		string master = MasterServer ();
		Game game = new Game ();
		game.Run ("press Multiplayer", "press Host Match");
		Assert.True (game.Shows ("Air Duel"));
		game.Run ("press Air Duel", "press Airwarfare Exercise", "type Lone Host", "press Start", "frames 2");
		Assert.True (game.Shows ("Waiting for player to join..."));
		Assert.True (Network.isServer);
		// The listing line holds tab-separated fields and reads Open while no one has joined; Back
		// must stop the server and remove the line.
		Assert.Contains ("AirWarfareExercise\tLone Host\tOpen\t25000", File.ReadAllText (master));
		game.Run ("press Back");
		Assert.False (Network.isServer);
		Assert.DoesNotContain ("Lone Host", File.ReadAllText (master));
		Assert.True (game.Shows ("Single Player"));
	}

	static Vector3 Position (string world, string path)
	{
		// Matches a line of the form path/Model [...] (x, y, z) and parses the three numbers with
		// the invariant culture, so a locale that writes decimal commas cannot break the parse.
		Match m = Regex.Match (world, Regex.Escape (path) + @"/Model \[[^\]]*\] \((-?[\d.]+), (-?[\d.]+), (-?[\d.]+)\)");
		Assert.True (m.Success, path + " not in:\n" + world);
		return new Vector3 (float.Parse (m.Groups[1].Value, CultureInfo.InvariantCulture), float.Parse (m.Groups[2].Value, CultureInfo.InvariantCulture), float.Parse (m.Groups[3].Value, CultureInfo.InvariantCulture));
	}

	static string Lines (string world, string prefix)
	{
		// Sorting makes the two peers' dumps compare equal whatever order their objects appear in,
		// and refueling indicator lines are left out of the comparison.
		return string.Join ("\n", world.Split ('\n').Where (l => l.StartsWith (prefix) && !l.Contains ("RefuelingIndicator")).OrderBy (l => l));
	}

	static int Aircraft (string world)
	{
		// Counts Model lines that sit directly under Red/Air or Blue/Air at the start of a line.
		return Regex.Matches (world, @"^(Red|Blue)/Air/[^/]*/Model ", RegexOptions.Multiline).Count;
	}

	[Fact]
	public void AMissionWithAnEmptyListIsSentAndReadBack ()
	{
		new Game ();
		XmlDocument doc = new XmlDocument ();
		doc.LoadXml (((TextAsset)Resources.Load ("MultiMissions/duel", typeof (TextAsset))).text);
		MissionInfo sent = new XMLParser ().Parse (doc, "duel");
		// Emptying the red SAM list checks that an empty list survives serialization without
		// disturbing the other lists.
		sent.redSams.Clear ();
		MissionInfo read = Mission.getInfo (Mission.getSerialized (sent), Mission.getMap (sent));
		Assert.Empty (read.redSams);
		Assert.Equal (2, read.redBases.Count);
		Assert.Single (read.blueSams);
		Assert.Equal (3, read.redAircraft.Count);
	}

	[Fact]
	public void TwoPlayersJoinBuyAndPlayABattleToAWin ()
	{
		string master = MasterServer ();
		using (Peer host = new Peer (master))
		using (Peer guest = new Peer (master)) {
			host.Run ("press Multiplayer", "press Host Match", "press Air Duel", "press Airwarfare Exercise", "type Duel Host", "press Start", "gui");
			host.Expect ("Waiting for player to join...");
			Assert.Contains ("\tDuel Host\tOpen\t", File.ReadAllText (master));
			host.Run ("until Tanker 6000", "gui");
			// Join: the host is listed, and choosing it brings its mission.
			guest.Run ("press Multiplayer", "press Join Match", "press Refresh List", "frames 2", "gui");
			guest.Expect ("Button \"Duel Host\"");
			guest.Run ("press Duel Host", "until Join", "gui");
			string page = guest.Expect ("Button \"Join\" (1170,660,100,50)\n");
			Assert.Contains ("Box \"\" (640,10,310,310)", page);
			Assert.Contains ("Air Duel\\nWin Condition: DestroyAll Air", page);
			Assert.Contains ("Two commanders, one sky.", page);
			guest.Run ("press Join", "gui");
			guest.Expect ("Budget: $10 Million");
			host.Expect ("Button \"Tanker\"");
			// Once the guest has joined, the same listing reads Closed.
			Assert.Contains ("\tDuel Host\tClosed\t", File.ReadAllText (master));
			// Buying: each side its own aircraft, and Start waits for the other.
			host.Run ("press Tanker", "press Buy", "press Start", "gui");
			host.Expect ("Waiting for other player");
			host.Run ("until End Turn 6000", "frames 300");
			guest.Run ("press Fighter", "press Buy", "press Buy", "press Start", "until Please Wait 6000", "frames 300");
			string guestWorld = guest.World ();
			string hostWorld = host.World ();
			// Ground lines and the starting aircraft positions must match exactly on both peers,
			// and the guest must see all three aircraft: one tanker and two fighters.
			Assert.Equal (Lines (hostWorld, "Blue/Ground"), Lines (guestWorld, "Blue/Ground"));
			Assert.Equal (Lines (hostWorld, "Red/Ground"), Lines (guestWorld, "Red/Ground"));
			Assert.Equal (Position (hostWorld, "Blue/Air/Tanker Blue(Clone)"), Position (guestWorld, "Blue/Air/Tanker Blue(Clone)"));
			Assert.Equal (Position (hostWorld, "Red/Air/Fighter Red(Clone)"), Position (guestWorld, "Red/Air/Fighter Red(Clone)"));
			Assert.Equal (3, Aircraft (guestWorld));
			// The host moves first, and the move shows on the other side.
			host.Run ("clickon Tanker Blue(Clone)", "press Move", "clickat -3 5", "frames 150", "key F", "frames 1", "gui");
			host.Expect ("Please Wait");
			guest.Run ("until End Turn 6000");
			Vector3 tanker = Position (guest.World (), "Blue/Air/Tanker Blue(Clone)");
			// The guest must see the tanker within 0.6 of the clicked point at flight height 15.
			Assert.InRange (Vector3.Distance (tanker, new Vector3 (-3, 15, 5)), 0, 0.6f);
			// Red sends one fighter over the blue SAM site, and the other toward the tanker.
			guest.Run ("key E", "key E", "press Move", "clickat 6.04 2.6", "frames 150", "key Q", "press Move", "clickat 5 10", "frames 150", "key F", "frames 1");
			host.Run ("until End Turn 6000", "frames 5", "key F", "frames 1", "frames 100");
			hostWorld = host.World ();
			guest.Run ("until End Turn 6000", "frames 50");
			guestWorld = guest.World ();
			// One of the three aircraft is gone in both views, and the explosion lines agree.
			Assert.Equal (2, Aircraft (hostWorld));
			Assert.Equal (2, Aircraft (guestWorld));
			Assert.Equal (Lines (hostWorld, "Explosion"), Lines (guestWorld, "Explosion"));
			// The last fighter closes in and fires: the shot lands the same on both, and red wins.
			Vector3 fighter = Position (guestWorld, "Red/Air/Fighter Red(Clone)");
			// Aims 4 units from the tanker along the line toward the fighter; for example, a
			// fighter at (10,15,5) and a tanker at (-3,15,5) give (1,15,5). Only x and z are
			// clicked, written with the invariant culture.
			Vector3 target = tanker + (fighter - tanker).normalized * 4;
			guest.Run ("key E", "press Move", "clickat " + target.x.ToString (CultureInfo.InvariantCulture) + " " + target.z.ToString (CultureInfo.InvariantCulture), "frames 150", "press Missile", "clickon Tanker Blue(Clone)", "until Main Menu 6000", "gui");
			Assert.Contains ("Box \"Victory!\\n", guest.Expect ("Button \"Quit\""));
			host.Run ("until Main Menu 6000", "gui");
			Assert.Contains ("Box \"Defeat!\\n", host.Expect ("Button \"Quit\""));
			host.Run ("press Main Menu", "frames 1", "gui");
			host.Expect ("\"Single Player\"");
			// Going back to the main menu after the battle removes the host's listing.
			Assert.DoesNotContain ("Duel Host", File.ReadAllText (master));
			guest.Run ("press Main Menu", "frames 1", "gui");
			guest.Expect ("\"Single Player\"");
		}
	}
}
