using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;
using System.IO;
using System;

/// <summary>
/// Writes one replay file per instance: a Mission root that holds Turn elements, each containing
/// Action elements. Every call flushes, so the file holds everything up to the last action.
/// </summary>
public class ReplayRecorder
{
	private XmlWriter writer;
	private XmlWriterSettings settings;
	private StreamWriter stream;

/* Create the document and store all the information we need in this recording. This will record all the information for
 * the entire mission.
 */
	public ReplayRecorder ()
	{
		settings = new XmlWriterSettings();
		settings.OmitXmlDeclaration = true;
		settings.Indent = true;
		settings.IndentChars = "\t";
		// With CloseOutput set, writer.Close in endXml also closes the stream.
		settings.CloseOutput = true;

		// The name only goes down to the minute. A second recorder started in the same minute
		// truncates the same file.
		string filename = "Mission@" + System.DateTime.Now.ToString("dd-MM-yyyy_HH-mm") + ".xml";
		// The Saved Games folder must already exist, or CreateText throws.
		string path = System.Environment.ExpandEnvironmentVariables("%USERPROFILE%\\Saved Games");
		string filepath = Path.Combine(path, filename);

		stream = File.CreateText(filepath);
		writer = XmlWriter.Create (stream, settings);
		writer.WriteStartDocument ();
		writer.WriteStartElement ("Mission");
		writer.Flush ();
	}

	public void teamUnits (List<GameObject> redUnits, List<GameObject> blueUnits)
	{
		// Red units are always written before Blue.
		writer.WriteStartElement ("Red");
		foreach (GameObject unit in redUnits) {
			recordUnit(unit);
		}
		writer.WriteEndElement();
		writer.Flush();

		writer.WriteStartElement ("Blue");
		foreach (GameObject unit in blueUnits) {
			recordUnit (unit);
		}
		writer.WriteEndElement ();
		writer.Flush ();
	}
	
/* This records a single shoot action. This could be an aircraft shooting an aircraft or a SAM shooting
 * an aircraft.
 */
	public void recordShoot (GameObject attacker, GameObject defender, int wepIndex, bool didHit)
	{
		writer.WriteStartElement ("Action");
		writer.WriteAttributeString ("type","shoot");

		recordUnit (attacker);
		recordUnit (defender);

		writer.WriteStartElement ("Weapon");
		// Written as "True" or "False".
		writer.WriteAttributeString ("hit", didHit.ToString());
		writer.WriteString (wepIndex.ToString());
		writer.WriteEndElement();
		writer.WriteEndElement ();
		writer.Flush ();
	}

/* This records a move for an aircraft across the playing field
 */
	public void recordMove (GameObject unit, Vector3 newPosition)
	{
		writer.WriteStartElement ("Action");
		writer.WriteAttributeString ("type","move");
		recordUnit (unit);
		writer.WriteStartElement ("Position");
		// Each component is written with 4 significant digits, so (12.34567, 0, 3) becomes
		// "(12.35, 0, 3)".
		writer.WriteString (newPosition.ToString("G4"));
		writer.WriteEndElement ();
		writer.WriteEndElement ();
		writer.Flush ();
	}

/* This records a grouping. As of this writing, groups are not used as fully as originally intended.
 * This method will record if a unit is grouping with another unit.
 */
	public void recordGrouping (GameObject unit, GameObject target)
	{
		writer.WriteStartElement ("Action");
		writer.WriteAttributeString ("type", "group");

		recordUnit (unit);
		recordUnit (target);

		writer.WriteEndElement ();
		writer.Flush ();
	}

/* Will signal the beginning of a single turn
 */
	public void newTurn ()
	{
		// This Turn element stays open until endTurn, so each call must be paired with one. An
		// unpaired endTurn closes Mission instead.
		writer.WriteStartElement ("Turn");
		writer.Flush ();
	}

/* Will signal the end of a single turn
 */
	public void endTurn ()
	{
		writer.WriteEndElement ();
		writer.Flush ();
	}

	public void endXml ()
	{
		// Closes the Mission root, so it must come after the last endTurn.
		writer.WriteEndElement();
		writer.WriteEndDocument();
		writer.Flush();
		writer.Close();
	}/* End writing to the document at the end of the mission.
	  */

	private void recordUnit (GameObject obj)
	{
		writer.WriteStartElement ("Unit");
		// The instance ID ties the same unit together across actions within one run. It is not
		// stable between runs.
		writer.WriteAttributeString ("id", obj.GetInstanceID().ToString());
		// Removing "(Clone)" leaves the prefab name as it appears in mission files.
		string name = obj.name.Replace("(Clone)","");
		writer.WriteString (name);
		writer.WriteEndElement ();
		writer.Flush ();
	}

/* This is the same information we used when reading a Mission File. This will
 * record the same information.
 */
	public void recordMission (string title)
	{
		// This must run before any child element is written, while the Mission start tag is still
		// open, or XmlWriter throws.
		writer.WriteAttributeString ("mission", title);
		writer.Flush ();
	}

	public void recordRed (ArrayList redUnits)
	{
		writer.WriteStartElement ("Red");
		foreach (GameObject unit in redUnits) {
			recordUnit (unit);
		}
		writer.WriteEndElement ();
		writer.Flush ();
	}

	public void recordBlue (ArrayList blueUnits)
	{
		writer.WriteStartElement ("Blue");
		foreach (GameObject unit in blueUnits) {
			recordUnit (unit);
		}
		writer.WriteEndElement ();
		writer.Flush ();
	}

	private IEnumerator sleep (float sec)
	{
		// Counting this coroutine makes CoroutineWaiter hold back deferred work until the wait
		// ends.
		Utilities.coroutinesRunning++;

		yield return new WaitForSeconds (sec);

		Utilities.coroutinesRunning--;
	}
}
