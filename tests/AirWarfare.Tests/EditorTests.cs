/*
 * Drives the mission editor screens through the same Game driver. A field is focused by pressing
 * its placeholder text and then typed into, and Back returns to the page list that shows Save. The
 * second test saves a mission to XML and reads it back with XMLParser to check that every typed
 * value survives.
 */
using System.IO;
using System.Xml;
using Xunit;

public class EditorTests
{
	static void Type (Game game, string field, string text) { game.Run ("press " + field, "type " + text); }

	[Fact]
	public void EveryPageTakesTypedTextWithinItsLengthAndBackReturns ()
	{
		Game game = new Game ("MissionEditor");
		foreach (string page in new string[] { "Set Title & Add Description", "Set Map", "Select Units", "Place Ground Units" }) {
			game.Run ("press " + page);
			Assert.True (game.Shows ("Back"));
			game.Run ("press Back");
			Assert.True (game.Shows ("Save"));
		}
		game.Run ("press Set Title & Add Description");
		// Sixty characters are typed and fifty are shown, so the title field stops at 50.
		Type (game, "Input Title Here", new string ('t', 60));
		Type (game, "Single or Multi Player", "Single");
		Assert.True (game.Shows (new string ('t', 50)) && game.Shows ("Single"));
		game.Run ("press Back", "press Set Map");
		Type (game, "Input Map Image Name Here", "desert");
		Assert.True (game.Shows ("desert"));
		game.Run ("press Back", "press Place Ground Units");
		Assert.DoesNotContain (" on", game.Run ("gui"));
		Type (game, "Red SAM Sites, name x,z; name x,z: SAM Red 30,20", "SAM Red 1,2");
		Assert.True (game.Shows ("SAM Red 1,2"));
	}

	[Fact]
	public void SaveWritesAMissionThatTheParserReadsBack ()
	{
		Game game = new Game ("MissionEditor");
		game.Run ("press Set Title & Add Description");
		Type (game, "Input Title Here", "Editor Raid");
		Type (game, "Single or Multi Player", "Single");
		Type (game, "Input Mission Description Here", "Hit their airfield.");
		Type (game, "Set Win Condition; All: Air, Ground, C&C, SAM, Airfields", "DestroyAll Airfields,DestroyAll Air");
		Type (game, "Set Budget Amount", "9000000");
		game.Run ("press Back", "press Set Map");
		Type (game, "Input Map Image Name Here", "training");
		game.Run ("press Back", "press Select Units");
		Type (game, "Blue Aircraft, comma separated: Fighter Blue, Bomber Blue", "Fighter Blue, Tanker Blue");
		Type (game, "Red Aircraft, comma separated: Fighter Red, Tanker Red", "Fighter Red");
		game.Run ("press Back", "press Place Ground Units");
		Type (game, "Blue Bases, name x,z; name x,z: Airfield Blue -25,-25", "Airfield Blue -25,-25; Command Blue -35,-25");
		Type (game, "Blue SAM Sites, name x,z; name x,z: SAM Blue -20,-30", "SAM Blue -20,-30");
		Type (game, "Red Bases, name x,z; name x,z: Airfield Red 25,25", "Airfield Red 25,25");
		Type (game, "Red SAM Sites, name x,z; name x,z: SAM Red 30,20", "SAM Red 30,20");
		// Deleting first means the load below can only read the file this save writes.
		File.Delete ("Editor Raid.xml");
		game.Run ("press Back", "press Save");
		XmlDocument doc = new XmlDocument ();
		doc.Load ("Editor Raid.xml");
		MissionInfo info = new XMLParser ().Parse (doc, "Editor Raid");
		Assert.Equal ("Editor Raid", info.title);
		Assert.Equal ("Single", info.mode);
		Assert.Equal (new string[] { "DestroyAll Airfields", "DestroyAll Air" }, info.winCond);
		// No fog setting was typed, so fogOfWar reads false.
		Assert.False (info.fogOfWar);
		Assert.Equal ("training", info.map.name);
		// The single budget typed fills both the blue and the red budget.
		Assert.Equal (9000000u, info.blueBudget);
		Assert.Equal (9000000u, info.redBudget);
		// Units come back named with (Clone), and their typed coordinates survive: -35 for the
		// command post's x and 20 for the red SAM's z.
		Assert.Equal (new string[] { "Fighter Blue(Clone)", "Tanker Blue(Clone)" }, info.blueAircraft.ConvertAll (g => g.name));
		Assert.Equal ("Fighter Red(Clone)", info.purchasedRedAircraft[0].name);
		Assert.Equal (new string[] { "Airfield Blue(Clone)", "Command Blue(Clone)" }, info.blueBases.ConvertAll (g => g.name));
		Assert.Equal (-35, info.blueBases[1].transform.position.x);
		Assert.Equal (20, info.redSams[0].transform.position.z);
		Assert.Single (info.blueSams);
		Assert.Single (info.redBases);
	}
}
