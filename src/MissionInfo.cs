/*
 * Holds one mission's settings, its map texture, and the GameObject lists for each side that the
 * loaders fill and InitializeMap activates.
 */
using System.Collections.Generic;
using UnityEngine;

public class MissionInfo{

    public string title;
    public string description;
    public string mode;
    public string filename;
    public string[] winCond;
    public Texture2D map;

    public uint redBudget;
    public uint blueBudget;

    public List<GameObject> redAircraft;
    public List<GameObject> redSams;
    public List<GameObject> redBases;

    public List<GameObject> blueAircraft;
    public List<GameObject> blueSams;
    public List<GameObject> blueBases;

    public List<GameObject> purchasedBlueAircraft;
    public List<GameObject> purchasedRedAircraft;

    /// <summary>
    /// These are prefab names, not objects; loadMultiAircraft spawns them over the network.
    /// </summary>
    public List<string> multiPurchasedBlue;
    public List<string> multiPurchasedRed;

    public bool hardAi;
    public bool fogOfWar;

    /// <summary>
    /// Creates every list empty so callers can add to them without null checks; winCond and map
    /// stay null until assigned.
    /// </summary>
    public MissionInfo() {
        redAircraft = new List<GameObject>();
        blueAircraft = new List<GameObject>();
        redBases = new List<GameObject>();
        blueBases = new List<GameObject>();
        redSams = new List<GameObject>();
        blueSams = new List<GameObject>();
        purchasedBlueAircraft = new List<GameObject>();
        purchasedRedAircraft = new List<GameObject>();
        multiPurchasedBlue = new List<string>();
        multiPurchasedRed = new List<string>();
    }
}
