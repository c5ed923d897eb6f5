/*
 * Reads bundled mission XML files into XmlMission records kept in missionList. Start loads the
 * Resources text assets Missions/mission1, mission2 and onward, and stops at the first missing
 * number. The root element's children are matched by name: Title, Description and Mode fill the
 * record, while Red and Blue go to buildRedLists and buildBlueLists, which log the Budget,
 * Aircraft, Samsite and Base entries they find.
 */
using UnityEngine;
using System.Xml;
using System.Collections;
using System.Collections.Generic;

public class ReadXML : MonoBehaviour {


    /// <summary>
    /// Rebuilt in Start, with one XmlMission per file in file order.
    /// </summary>
    public static ArrayList missionList;
	
    private static Dictionary<string, int> attributeIndex;
    private static Dictionary<string, int> redIndex;
    private static Dictionary<string, int> blueIndex;

    void Start(){
        int missionID = 1;
        missionList = new ArrayList();

        // IDs must run without gaps: with mission1, mission2 and mission4, only the first two are
        // read.
        while (true)
        {
            TextAsset mitext = Resources.Load("Missions/mission" + missionID) as TextAsset;

            if (mitext == null)
            {
                Debug.Log("Failed to read/find xml: mission" + missionID);
                break;
            }

            XmlDocument xmlDoc = new XmlDocument();
            // With no resolver, the parser does not fetch external DTDs or entities referenced
            // from the text.
            xmlDoc.XmlResolver = null;
            xmlDoc.LoadXml(mitext.text);
            XmlNode node = xmlDoc.DocumentElement;
            XmlMission mission = new XmlMission();

            // Element names not listed in the switch are skipped.
            foreach (XmlNode values in node.ChildNodes)
            {
                switch (values.Name)
                {
                    case "Title":
                        mission.title = values.InnerText;
                        Debug.Log("Title: " + values.InnerText);

                        break;
                    case "Description":
                        mission.description = values.InnerText;
                        Debug.Log("Description: " + values.InnerText);
                        break;
                    case "Mode":
                        mission.mode = values.InnerText;
                        Debug.Log("Mode: " + values.InnerText);
                        break;
                    case "Red":
                        buildRedLists(values, mission);
                        break;
                    case "Blue":
                        buildBlueLists(values, mission);
                        break;
                }
            }

            missionList.Add(mission);

            missionID++;
        }
    }
    /// <summary>
    /// Logs the inner text of each recognised child of the Red element.
    /// </summary>
    private void buildRedLists(XmlNode node, XmlMission xmlMission)
    {
        foreach (XmlNode entries in node.ChildNodes)
        {
            switch (entries.Name)
            {
                case "Budget":
                    Debug.Log("Red Budget: " + entries.InnerText);
                    break;
                case "Aircraft":
                    Debug.Log("Red Aircraft: " + entries.InnerText);
                    break;
                case "Samsite":
                    Debug.Log("Red Samsite: " + entries.InnerText);
                    break;
                case "Base":
                    Debug.Log("Red Base: " + entries.InnerText);
                    break;
            }
        }
    }
    /// <summary>
    /// Does the same as buildRedLists for the Blue element.
    /// </summary>
    private void buildBlueLists(XmlNode node, XmlMission xmlMission)
    {
        foreach (XmlNode entries in node.ChildNodes)
        {
            switch (entries.Name)
            {
                case "Budget":
                    Debug.Log("Blue Budget: " + entries.InnerText);
                    break;
                case "Aircraft":
                    Debug.Log("Blue Aircraft: " + entries.InnerText);
                    break;
                case "Samsite":
                    Debug.Log("Blue Samsite: " + entries.InnerText);
                    break;
                case "Base":
                    Debug.Log("Blue Base: " + entries.InnerText);
                    break;
            }
        }
    }
	
  	// Update is called once per frame
  	void Update () {

	}
}

/// <summary>
/// A plain record for one parsed mission; ReadXML sets its title, description and mode.
/// </summary>
public class XmlMission
{
    public string title;
    public string description;
    public string mode;
    public string winCond;

    public int redBudget;
    public int blueBudget;

    public ArrayList redAircraft;
    public ArrayList redSams;
    public ArrayList redBases;

    public ArrayList blueAircraft;
    public ArrayList blueSams;
    public ArrayList blueBases;
}
