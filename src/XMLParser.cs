/*
 * Turns a mission XML document into a MissionInfo. It reads the title, description, mode, win
 * conditions and fog-of-war flag from the first matching elements, then per-team budgets and units
 * from the Red and Blue elements, then the map texture. Each unit is a prefab loaded from
 * Resources by team and kind, then instantiated. Ground units are also placed. Each unit is hidden
 * by disabling its children's renderers and added to the mission's lists. A missing required
 * element or a malformed number ends parsing with an exception.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Xml;

public class XMLParser
{
	private static Dictionary<string, int> planeDictionary;
	private static Dictionary<string, int> structureDictionary;

    public XMLParser()
    {
    }

    public MissionInfo Parse(XmlDocument xmlDoc, string filename)
    {
        MissionInfo result = new MissionInfo();

        result.filename = filename;
        result.title = xmlDoc.GetElementsByTagName("Title")[0].InnerText;
        result.description = xmlDoc.GetElementsByTagName("Description")[0].InnerText;
        result.mode = xmlDoc.GetElementsByTagName("Mode")[0].InnerText;
        // Split keeps any spaces, so "DestroyAll Air, DestroyAll SAMS" yields " DestroyAll SAMS"
        // with a leading space.
        result.winCond = xmlDoc.GetElementsByTagName("WinCond")[0].InnerText.Split(',');
        // Only "true", in any letter case, turns fog of war on; any other text turns it off.
        result.fogOfWar = xmlDoc.GetElementsByTagName("FogOfWar")[0].InnerText.ToLower() == "true";

        buildLists(result, xmlDoc);

        string mapfile = xmlDoc.GetElementsByTagName("Map")[0].InnerText;
        // Mode chooses the Resources folder for the map, and any value other than "Single" uses
        // MultiMissions. A missing texture leaves map null.
        if (result.mode == "Single")
        {
            result.map = Resources.Load("SingleMissions/" + mapfile, typeof(Texture2D)) as Texture2D;
        }
        else
        {
            result.map = Resources.Load("MultiMissions/" + mapfile, typeof(Texture2D)) as Texture2D;
        }
        return result;
    }

    /*
     * Building Aircraft & Structure Lists
     */
    private void buildLists(MissionInfo mission, XmlDocument xmlDoc)
    {
        // Only the first Red and Blue elements are read; a document without them throws on
        // ChildNodes.
        XmlNode red = xmlDoc.GetElementsByTagName("Red")[0];
        XmlNode blue = xmlDoc.GetElementsByTagName("Blue")[0];

        // Children are handled in document order, and unknown names are ignored; a second Budget
        // overwrites the first.
        foreach (XmlNode child in red.ChildNodes)
        {
            switch (child.Name)
            {
                case "Budget":
                    // uint.Parse rejects negative or non-numeric budgets with an exception.
                    mission.redBudget = uint.Parse(child.InnerText);
                    break;
                case "Aircraft":
                    GameObject go = instantiatePrefab("Prefabs/Red/Air/" + child.InnerText);
                    if (go != null)
                    {
                        disableRenderers(go);
                        mission.redAircraft.Add(go);
                    }
                    // Red aircraft in single-player missions are also marked as purchased, so the
                    // same object sits in both lists; blue aircraft never are.
                    if (go != null && mission.mode == "Single")
                    {
                        mission.purchasedRedAircraft.Add(go);
                    }
                    break;
                case "Samsite":
                    // Ground kinds come from the type attribute and positions from the element
                    // text; the position is parsed even when the prefab failed to load.
                    go = instantiatePrefab("Prefabs/Red/Ground/" + child.Attributes["type"].Value);
                    int[] parse = posStringToInt(child.InnerText);
                    if (go != null)
                    {
                        // The two numbers become x and z, with y set to 0: "12, 40" places the
                        // unit at (12, 0, 40).
                        go.transform.position = new Vector3(parse[0], 0, parse[1]);
                        disableRenderers(go);
                        mission.redSams.Add(go);
                    }
                    break;
                case "Ground":
                    go = instantiatePrefab("Prefabs/Red/Ground/" + child.Attributes["type"].Value);
                    parse = posStringToInt(child.InnerText);
                    if (go != null)
                    {
                        go.transform.position = new Vector3(parse[0], 0, parse[1]);
                        disableRenderers(go);
                        mission.redBases.Add(go);
                    }
                    break;
            }
        }

        foreach (XmlNode child in blue.ChildNodes)
        {
            switch (child.Name)
            {
                case "Budget":
                    mission.blueBudget = uint.Parse(child.InnerText);
                    break;
                case "Aircraft":
                    GameObject go = instantiatePrefab("Prefabs/Blue/Air/" + child.InnerText);
                    if (go != null)
                    {
                        disableRenderers(go);
                        mission.blueAircraft.Add(go);
                    }
                    break;
                case "Samsite":
                    go = instantiatePrefab("Prefabs/Blue/Ground/" + child.Attributes["type"].Value);
                    int[] parse = posStringToInt(child.InnerText);
                    if (go != null)
                    {
                        go.transform.position = new Vector3(parse[0], 0, parse[1]);
                        disableRenderers(go);
                        mission.blueSams.Add(go);
                    }
                    break;
                case "Ground":
                    go = instantiatePrefab("Prefabs/Blue/Ground/" + child.Attributes["type"].Value);
                    parse = posStringToInt(child.InnerText);
                    if (go != null)
                    {
                        go.transform.position = new Vector3(parse[0], 0, parse[1]);
                        disableRenderers(go);
                        mission.blueBases.Add(go);
                    }
                    break;
            }
        }
    }

    private GameObject instantiatePrefab(string name)
    {
        // A missing prefab is logged and returned as null, not instantiated. Callers skip null
        // objects.
        Object prefab = Resources.Load(name);
        GameObject go = prefab == null ? null : (GameObject)GameObject.Instantiate(prefab);
        if (go == null)
        {
            Debug.Log("Error attempting to load resource: " + name);
        }
        return go;
    }

    private int[] posStringToInt(string positions)
    {
        string[] split = positions.Split(',');
        // Only the first two comma-separated values are used; fewer than two, or non-integers,
        // throw.
        int[] result = { int.Parse(split[0].Trim()), int.Parse(split[1].Trim()) };
        return result;
    }

    private void disableRenderers(GameObject obj)
    {
        // Only direct children are hidden; the root's own renderer and deeper descendants are left
        // as they are.
        foreach (Transform p in obj.transform)
        {
            p.renderer.enabled = false;
        }
    }
}
