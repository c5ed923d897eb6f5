/*
 * Converts a mission to and from text. The first line holds '|'-separated attributes, and six
 * further lines hold '|'-separated object names in the order blue aircraft, blue bases, blue SAMs,
 * red aircraft, red bases, red SAMs. getSerialized writes that layout and getInfo reads it back,
 * instantiating each named prefab hidden and filing it by side and tag. The map image travels
 * separately as PNG bytes. info holds the mission that InitializeMap reads.
 */
using UnityEngine;
using System.Collections.Generic;

public static class Mission{

    public static MissionInfo info; 

    /// <summary>
    /// If the first line has fewer than eight attributes, assignAttributes throws
    /// ArgumentOutOfRangeException.
    /// </summary>
    public static MissionInfo getInfo(string serialized, byte[] mapData) {

        MissionInfo info = new MissionInfo();

        List<string> tokens = new List<string>(serialized.Split('\n'));

        List<string> attributes = new List<string>(tokens[0].Split('|'));
        assignAttributes(info, attributes);

        // LoadImage replaces the placeholder 4096 x 4096 size with the PNG's own size.
        Texture2D texture = new Texture2D(4096, 4096);
        
        texture.LoadImage(mapData);
        info.map = texture;

        assignLists(info, tokens);
        return info;

    }

    public static void assignAttributes(MissionInfo info, List<string> attributes) {
        info.title = attributes[0];
        info.description = attributes[1];
        info.mode = attributes[2];
        info.filename = attributes[3];
        // bool.ToString writes True or False, so lower-casing lets the check match.
        info.fogOfWar = attributes[4].ToLower().Equals("true");
        // Win conditions are '%'-joined, so "a%b" becomes {"a", "b"}.
        info.winCond = attributes[5].Split('%');
        // uint.Parse throws on empty, signed or non-numeric text.
        info.redBudget = uint.Parse(attributes[6]);
        info.blueBudget = uint.Parse(attributes[7]);
    }

    private static void assignLists(MissionInfo info, List<string> tokens) {

                                                // skipped first token which has attributes
        for (int i = 1; i < tokens.Count; i++) {
            string path = "Ground/";
            if(i == 1 || i == 4) path = "Air/";

            string values = tokens[i];
            // An empty line, such as a side with no SAMs, holds no names at all.
            List<string> objects = new List<string>(values.Split(new char[] { '|' }, System.StringSplitOptions.RemoveEmptyEntries));

            foreach(string obj in objects) {

                string fullPath = string.Empty;
                bool blue = false;
                // The side is taken from the name, and anything without Blue counts as red.
                if (obj.Contains("Blue")) {
                    fullPath = "Prefabs/Blue/" + path + obj;
                    blue = true;
                }
                else {
                    fullPath = "Prefabs/Red/" + path + obj;
                }

                // Saved names of instantiated objects end in (Clone), which has to be removed to
                // form the prefab path.
                fullPath = fullPath.Replace("(Clone)", string.Empty);

                GameObject prefab = (GameObject)GameObject.Instantiate(Resources.Load(fullPath));

                // Children stay hidden until InitializeMap enables their renderers.
                foreach(Transform child in prefab.transform) {
                    child.renderer.enabled = false;
                }


                string tag = prefab.tag;

                // The target list is chosen by the prefab's tag, not by the line that named it.
                if(blue) {

                    if(tag.Contains("Air ")) {
                        info.blueAircraft.Add(prefab);
                    }
                    else if(tag.Contains("SAM")) {
                        info.blueSams.Add(prefab);
                    }
                    else {
                        info.blueBases.Add(prefab);
                    }

                }
                else {
 
                    if (tag.Contains("Air ")) {
                        info.redAircraft.Add(prefab);
                    }
                    else if (tag.Contains("SAM")) {
                        info.redSams.Add(prefab);
                    }
                    else {
                        info.redBases.Add(prefab);
                    }
                
                }
            }
        }
    }

    public static string getSerialized(MissionInfo mission) {
        string result = string.Empty;
        string delim = "\n";

        result += serializeAttributes(mission) + delim;
        result += serializeList(mission.blueAircraft) + delim;
        result += serializeList(mission.blueBases) + delim;
        result += serializeList(mission.blueSams) + delim;
        result += serializeList(mission.redAircraft) + delim;
        result += serializeList(mission.redBases) + delim;
        result += serializeList(mission.redSams);

        return result;
    }

    public static byte[] getMap(MissionInfo mission) {
        return mission.map.EncodeToPNG();
    }

    /// <summary>
    /// Joins names with '|' and drops the trailing one, so ["A", "B"] gives "A|B" and an empty list
    /// gives "".
    /// </summary>
    private static string serializeList(List<GameObject> objs) {
        string result = string.Empty;
        foreach(GameObject obj in objs) {
            result += obj.name + '|';
        }

        if (result.LastIndexOf('|') != -1)
        {
            result = result.Remove(result.LastIndexOf('|'));
        }
        return result;
    }

    /// <summary>
    /// Produces output such as Title|Desc|Multi|file|False|a%b|100|200, in the order
    /// assignAttributes reads.
    /// </summary>
    private static string serializeAttributes(MissionInfo mission) {
        string result = string.Empty;
        string delim = "|";
        result += mission.title + delim;
        result += mission.description + delim;
        result += mission.mode + delim;
        result += mission.filename + delim;
        result += mission.fogOfWar + delim;
        foreach(string win in mission.winCond) {
            result += win + '%';
        }

        // Drops the '%' after the last win condition.
        result = result.Remove(result.LastIndexOf('%'));
        result += delim;

        result += mission.redBudget + delim;
        result += mission.blueBudget + delim;
        // Drops the final '|' after blueBudget.
        result = result.Remove(result.LastIndexOf('|'));

        return result;
    }
}
