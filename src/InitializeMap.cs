/*
 * Builds the playing field from Mission.info in Start: fog of war, win conditions, the map quad
 * and the static aircraft offsets come first. Ground units and aircraft are then activated by
 * enabling their components and renderers and parenting them under the Blue and Red scene objects.
 * Single play does this at once and records the replay. In multiplayer the server re-spawns both
 * sides' ground units over the network while the client destroys its local copies. Coroutines then
 * wait on flags set by OtherGroundLoaded and OtherAircraftLoaded, so ground finishes first, each
 * peer spawns its own side's aircraft, and all planes are placed once the other peer's exist.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class InitializeMap : MonoBehaviour {

    /// <summary>
    /// Set by OtherAircraftLoaded; the aircraft coroutine polls it each frame before gathering the
    /// other peer's planes.
    /// </summary>
    private bool otherAircraftLoaded = false;
    /// <summary>
    /// Set by OtherGroundLoaded; the ground coroutine polls it before rebuilding ground lists and
    /// spawning this peer's aircraft.
    /// </summary>
    private bool otherGroundLoaded = false;

    /// <summary>
    /// Destroys every object in the list and then empties it, so the shared Mission.info lists keep
    /// no references to destroyed objects; Unity carries out the destruction at the end of the
    /// frame.
    /// </summary>
    public void deleteList(List<GameObject> list) {
        foreach (GameObject obj in list) {
            Destroy(obj);
        }
        
        list.Clear();
    }

    /// <summary>
    /// Aircraft spawn offsets as {x, z} pairs, indexed by an aircraft's position in its purchased
    /// list. It is static, so initBasePos appends to one list shared by all instances.
    /// loadMultiGround has its own local list of the same name, which hides this one there.
    /// </summary>
    public static List<float[]> basePos = new List<float[]>();

	// Use this for initialization
	void Start () 
    {
        // The scene's FogOfWar component runs only when the mission asks for fog of war.
        FogOfWar fow = GameObject.FindObjectOfType<FogOfWar>();
        fow.enabled = Mission.info.fogOfWar;
        initializeGameState(Mission.info.winCond);
        createMap(Mission.info.map);
        // Offsets must exist before loadAirplanes runs, in either mode.
        initBasePos();
        if (Mission.info.mode == "Multi")
        {
            // The server re-spawns red then blue ground units with Network.Instantiate, which
            // creates them on every connected peer.
            if(Network.isServer) {
                loadMultiGround(false);
                loadMultiGround(true);
                // Tells the other peer this side's ground is done; buffered, so a peer that
                // connects later still receives it.
                networkView.RPC("GroundLoaded", RPCMode.OthersBuffered);
            }
            else {
                // The client's local copies from the mission data are destroyed; its lists are
                // refilled from the server's networked objects in AfterGroundInstantiated.
                Debug.Log("Clearing lists - 1");
                deleteList(Mission.info.blueBases);
                deleteList(Mission.info.blueSams);
                deleteList(Mission.info.redBases);
                deleteList(Mission.info.redSams);
                networkView.RPC("GroundLoaded", RPCMode.OthersBuffered);
            }

            // Argument 1 waits for the other peer's ground and 0 for its aircraft; both coroutines
            // run side by side from here.
            CoroutineWaiter waiter = new CoroutineWaiter();
            StartCoroutine(waiter.wait(waitForOther, 1));
            StartCoroutine(waiter.wait(waitForOther, 0));
        }
        else
        {
            // Single play enables and places the objects built from the mission data directly,
            // with bases before aircraft because loadAirplanes anchors planes on bases.
            loadBases();
            loadSams();
            loadAirplanes();
            updateReplay();
        }
	}

	void Awake () 
    {
    
	}

    private IEnumerator waitForOther(int value)
    {
        // Shared counter of coroutines in progress, raised here and lowered when this one ends.
        Utilities.coroutinesRunning++;
        if (value == 0)
        {
            Debug.Log("Finished loading air, waiting on other - 3.5");

            // Yielding null resumes on the next frame, so the flag is polled once per frame.
            while (!otherAircraftLoaded)
            {
                yield return null;
            }
            AfterAircraftInstantiated();
        }
        else if (value == 1)
        {
            Debug.Log("Finished loading ground, waiting on other - 1.5");
            while (!otherGroundLoaded)
            {
                yield return null;
            }
            AfterGroundInstantiated();

            // Aircraft are spawned only after both peers' ground units exist, because placing them
            // later reads the base lists.
            loadMultiAircraft();
        }
        Utilities.coroutinesRunning--;
    }


    /// <summary>
    /// Runs once the other peer's aircraft exist. The client adds the server's blue planes to its
    /// purchased list, found by name, and the server adds the client's red ones. Every plane is
    /// then placed and the replay is recorded.
    /// </summary>
    private void AfterAircraftInstantiated()
    {
        Debug.Log("Entering AfterAircraftInstantiated() - 4");
        if (Network.isClient)
        {
            LoadBlueAircraft();
        }
        if (Network.isServer)
        {
            LoadRedAircraft();
        }

        loadAirplanes();
        updateReplay();

        Debug.Log("Leaving AfterAircraftInstantiated() - 4");
    }

    /// <summary>
    /// Runs once the other peer's ground is in. The client, whose lists were emptied in Start,
    /// rebuilds both sides' ground lists from scene objects. All ground is then enabled, and the
    /// camera starts over the peer's own first base: red for the client, blue for the server.
    /// </summary>
    private void AfterGroundInstantiated()
    {
        Debug.Log("Entering AfterGroundInstantiated() - 2");
        if (Network.isClient)
        {
            LoadBlueGround();
            LoadRedGround();
        }

        loadBases();
        loadSams();
        
        if (Network.isClient)
        {
            // Reading index 0 needs at least one red base in the list.
            GameObject.FindGameObjectWithTag("MainCamera").GetComponent<ViewMovement>().Init(0, 45, 75 , Mission.info.redBases[0].transform.position);
        }
        else
        {
            GameObject.FindGameObjectWithTag("MainCamera").GetComponent<ViewMovement>().Init(0, 45, 75, Mission.info.blueBases[0].transform.position);
        }

        Debug.Log("Leaving AfterGroundInstantiated() - 2");


    }


    /// <summary>
    /// Replaces one side's ground units with networked copies. Names, with the (Clone) suffix
    /// stripped to give the prefab name, and positions are recorded first and the local objects
    /// destroyed. Each prefab from Prefabs/Blue/Ground or Prefabs/Red/Ground is then spawned in
    /// network group 1 and moved to its saved position. Index i of the name and position lists
    /// refers to the same unit, so both lists must stay in step.
    /// </summary>
    public void loadMultiGround(bool blue)
    {

        Debug.Log("Loading ground units - 1");

        List<string> baseNames = new List<string>();
        List<string> samNames = new List<string>();

        List<Vector3> basePos = new List<Vector3>();
        List<Vector3> samPos = new List<Vector3>();

        // These list references are emptied below and then refilled with the new instances.
        List<GameObject> baseList = blue ? Mission.info.blueBases : Mission.info.redBases;
        List<GameObject> samList = blue ? Mission.info.blueSams : Mission.info.redSams;

        for(int i = 0; i < baseList.Count; i++) {
            baseNames.Add(baseList[i].name.Replace("(Clone)", string.Empty));
            basePos.Add(baseList[i].transform.position);
        }
        
        for(int i = 0; i < samList.Count; i++) {
            samNames.Add(samList[i].name.Replace("(Clone)", string.Empty));
            samPos.Add(samList[i].transform.position);
        }

        if(blue) {
            deleteList(Mission.info.blueBases);
            deleteList(Mission.info.blueSams);
        }
        else {
            deleteList(Mission.info.redBases);
            deleteList(Mission.info.redSams);
        }

        // SAMs and bases are loaded from the same Ground folder.
        string path = (blue ? "Prefabs/Blue/Ground/" : "Prefabs/Red/Ground/");

        for(int i = 0; i < baseNames.Count; i++) {

            string name = baseNames[i];
            Debug.Log("Attempting to instantiate: " + path + name);
            GameObject inst = (GameObject)Network.Instantiate(Resources.Load(path + name), Vector3.zero, Quaternion.identity, 1);
            inst.transform.position = basePos[i];


            if (blue)
            {
                Mission.info.blueBases.Add(inst);
            }
            else
            {
                Mission.info.redBases.Add(inst);
            }
        }

        for(int i = 0; i < samNames.Count; i++) {
            string name = samNames[i];
            Debug.Log("Attempting to instantiate: " + path + name);
            GameObject inst = (GameObject)Network.Instantiate(Resources.Load(path + name), Vector3.zero, Quaternion.identity, 1);
            inst.transform.position = samPos[i];

            if (blue)
            {
                Mission.info.blueSams.Add(inst);
            }
            else
            {
                Mission.info.redSams.Add(inst);
            }
        }
        
    }

    /// <summary>
    /// Spawns this peer's own purchased aircraft over the network from the name lists: the client
    /// spawns red from Prefabs/Red/Air and the server spawns blue from Prefabs/Blue/Air. Both
    /// purchased lists are cleared first, and the other side's list is refilled later by
    /// LoadBlueAircraft or LoadRedAircraft. AircraftLoaded is sent when done.
    /// </summary>
    public void loadMultiAircraft()
    {
        Debug.Log("Entering loadMultiAircraft() - 3");
        Mission.info.purchasedRedAircraft.Clear();
        Mission.info.purchasedBlueAircraft.Clear();

        List<string> plane = Network.isClient ? Mission.info.multiPurchasedRed : Mission.info.multiPurchasedBlue;

            
        string path = (Network.isClient ? "Prefabs/Red/Air/" : "Prefabs/Blue/Air/");

        string name;
        foreach (string plane_name in plane)
        {
            name = plane_name;
            Debug.Log("Attempting to instantiate: " + path + name);
            GameObject inst = (GameObject)Network.Instantiate(Resources.Load(path + name), Vector3.zero, Quaternion.identity, 1);
            if (!Network.isClient)
            {
                Mission.info.purchasedBlueAircraft.Add(inst);
            }
            else
            {
                Mission.info.purchasedRedAircraft.Add(inst);
            }
            
        }


        networkView.RPC("AircraftLoaded", RPCMode.OthersBuffered);
        Debug.Log("Leaving loadMultiAircraft() - 3");
    }

    /// <summary>
    /// Appends four rings of eight offsets, 32 pairs in all. In ring i the four axis points lie 5i
    /// out and the four diagonals sit 3.5i along each axis, about 4.95i from the centre. For i = 2
    /// the ring is (0,10), (10,0), (0,-10), (-10,0), (7,7), (7,-7), (-7,-7), (-7,7).
    /// </summary>
    public void initBasePos()
    {
        for(int i =1;i<5;i++){
            basePos.Add(new float[]{0 * i ,5 *i });
            basePos.Add(new float[]{5 * i , 0 * i});
            basePos.Add(new float[]{0 * i, -5 * i});
            basePos.Add(new float[]{-5 * i,0 * i});
            basePos.Add(new float[]{3.5f * i,3.5f * i});
            basePos.Add(new float[]{3.5f * i, -3.5f * i});
            basePos.Add(new float[]{-3.5f * i,-3.5f * i});
            basePos.Add(new float[]{-3.5f * i, 3.5f * i});
        }
    }

    /// <summary>
    /// Creates the map as a Quad primitive on layer 8, tagged Map, centred at the origin and 400
    /// units square. The 90-degree turn about x lays it flat in the XZ plane, where aircraft
    /// positions are set. Anisotropic level 8 keeps the texture sharp at glancing camera angles.
    /// </summary>
    public void createMap(Texture2D texture){
        texture.anisoLevel = 8;
        GameObject map =  GameObject.CreatePrimitive(PrimitiveType.Quad);
        map.layer = 8;
        map.renderer.material.mainTexture = texture;
        map.transform.position = new Vector3(0,0,0);
        map.transform.localScale = new Vector3(400,400,1);
        map.transform.Rotate(new Vector3(90, 0, 0));
        map.tag = "Map";
    }

    /// <summary>
    /// Finds the GameState on the object tagged GameController and hands it the win conditions.
    /// </summary>
    public void initializeGameState(string[] winCond){
        GameState gmstate = GameObject.FindWithTag("GameController").GetComponent<GameState>();
        gmstate.setWinCond(winCond);
    }

    /// <summary>
    /// Records the mission file name and both sides into GameState; it is called after all aircraft
    /// are placed.
    /// </summary>
    public void updateReplay(){
        GameState gmstate = GameObject.FindWithTag("GameController").GetComponent<GameState>();
        gmstate.recordMission(Mission.info.filename);
        gmstate.recordRed();
        gmstate.recordBlue();
    }

    /// <summary>
    /// Activates every base: it reparents the base under the Ground child of the Blue or Red scene
    /// object, enables its BaseAttributes and calls addToList, then turns on its children's
    /// renderers, which start off for objects made by Mission.assignLists.
    /// </summary>
    public void loadBases() 
    {
        GameObject blue = GameObject.Find("Blue");
        Transform blueGround = blue.transform.FindChild("Ground");

        GameObject red = GameObject.Find("Red");
        Transform redGround = red.transform.FindChild("Ground");

        BaseAttributes attr;

        for (int i = 0; i < Mission.info.blueBases.Count; i++)
        {
            GameObject current = Mission.info.blueBases[i];

            current.transform.parent = blueGround;

            attr = current.GetComponent<BaseAttributes>();
            attr.enabled = true;

            attr.addToList();

            foreach (Transform c in current.transform)
            {
                c.renderer.enabled = true;
            }
        }

        for(int i = 0; i < Mission.info.redBases.Count; i++)
        {
            GameObject current = Mission.info.redBases[i];

            current.transform.parent = redGround;

            attr = current.GetComponent<BaseAttributes>();
            attr.enabled = true;

            attr.addToList();

            foreach (Transform c in current.transform)
            {
                c.renderer.enabled = true;
            }
        }
        
        
    }

    /// <summary>
    /// Works like loadBases, for SAM sites, and also enables SAMShoot.
    /// </summary>
    public void loadSams()
    {

        GameObject blue = GameObject.Find("Blue");
        Transform blueGround = blue.transform.FindChild("Ground");

        GameObject red = GameObject.Find("Red");
        Transform redGround = red.transform.FindChild("Ground");

        BaseAttributes attr;

        for (int i = 0; i < Mission.info.blueSams.Count; i++)
        {
            GameObject current = Mission.info.blueSams[i];

            current.transform.parent = blueGround;
            
            attr = current.GetComponent<BaseAttributes>();
            attr.enabled = true;
            attr.addToList();

            current.GetComponent<SAMShoot>().enabled = true;

            foreach (Transform c in current.transform)
            {
                c.renderer.enabled = true;
            }
        }

        for (int i = 0; i < Mission.info.redSams.Count; i++)
        {
            GameObject current = Mission.info.redSams[i];

            current.transform.parent = redGround;

            attr = current.GetComponent<BaseAttributes>();
            attr.enabled = true;
            attr.addToList();

            current.GetComponent<SAMShoot>().enabled = true;

            foreach (Transform c in current.transform)
            {
                c.renderer.enabled = true;
            }
        }

    }

    /// <summary>
    /// Activates and places every purchased aircraft. Each plane is anchored on an airfield base,
    /// offset by the basePos entry for its own index at height 15, then parented under its side's
    /// Air object. Each side with aircraft needs at least one base tagged Ground Airfield, since
    /// the scan ends only on a match, and basePos needs an entry for every aircraft index.
    /// </summary>
    public void loadAirplanes()
    {

        GameObject blue = GameObject.Find("Blue");
        Transform blueAir = blue.transform.FindChild("Air");

        GameObject red = GameObject.Find("Red");
        Transform redAir = red.transform.FindChild("Air");

        Vector3 translate = Mission.info.blueBases[0].transform.position;
        AircraftAttributes attr;

        for (int i = 0; i < Mission.info.purchasedBlueAircraft.Count; i++)
        {
            int index = 0;
            // The search starts at base i and wraps around, spreading planes over the airfields.
            // With bases [airfield, non-airfield, airfield], plane 1 checks index 1, then takes
            // index 2; plane 3 starts at 3 % 3 = 0.
            for (; ;index++ ){
                if (Mission.info.blueBases[(i + index) % Mission.info.blueBases.Count].tag == "Ground Airfield") {
                    translate = Mission.info.blueBases[(i + index) % Mission.info.blueBases.Count].transform.position;
                    break;
                }

            }

            GameObject current = Mission.info.purchasedBlueAircraft[i];


            attr = current.GetComponent<AircraftAttributes>();
            attr.enabled = true;

            attr.addToList();

            current.GetComponent<AircraftMovement>().enabled = true;
            current.GetComponent<AircraftShoot>().enabled = true;
            current.GetComponent<AircraftWeapons>().enabled = true;

            foreach (Transform c in current.transform)
            {
                c.renderer.enabled = true;
            }

            // For example, plane 0 at an airfield at (100, 0, 40) gets offset {0, 5} and goes to
            // (100, 15, 45).
            current.transform.position = new Vector3(translate.x + basePos[i][0], 15, translate.z + basePos[i][1]);

            current.transform.parent = blueAir;
        }

        // Red aircraft are placed the same way, anchored on red airfields.
        translate = Mission.info.redBases[0].transform.position;

        for (int i = 0; i < Mission.info.purchasedRedAircraft.Count; i++)
        {

            int index = 0;
            for (; ; index++)
            {
                if (Mission.info.redBases[(i + index) % Mission.info.redBases.Count].tag == "Ground Airfield")
                {
                    translate = Mission.info.redBases[(i + index) % Mission.info.redBases.Count].transform.position;
                    break;
                }
            }

            GameObject current = Mission.info.purchasedRedAircraft[i];

            attr = current.GetComponent<AircraftAttributes>();
            attr.enabled = true;

            attr.addToList();

            current.GetComponent<AircraftMovement>().enabled = true;
            current.GetComponent<AircraftShoot>().enabled = true;
            current.GetComponent<AircraftWeapons>().enabled = true;

            foreach (Transform c in current.transform)
            {
                c.renderer.enabled = true;
            }

            current.transform.position = new Vector3(translate.x + basePos[i][0], 15, translate.z + basePos[i][1]);

            current.transform.parent = redAir;
        }
    }

    /// <summary>
    /// Adds every aircraft in the scene whose name contains Red to the red purchased list.
    /// </summary>
    private void LoadRedAircraft()
    {
        AircraftAttributes[] allAircraft = GameObject.FindObjectsOfType<AircraftAttributes>();

        foreach (AircraftAttributes a in allAircraft)
        {
            GameObject current = a.gameObject;

            if (current.name.Contains("Red"))
            {
                Debug.Log("Adding unit to red purchased list: " + current.name);
                Mission.info.purchasedRedAircraft.Add(current);
            }

        }
    }

    /// <summary>
    /// Adds every aircraft in the scene whose name contains Blue to the blue purchased list.
    /// </summary>
    private void LoadBlueAircraft()
    {
        AircraftAttributes[] allAircraft = GameObject.FindObjectsOfType<AircraftAttributes>();

        foreach (AircraftAttributes a in allAircraft)
        {
            GameObject current = a.gameObject;

            if (current.name.Contains("Blue"))
            {
                Debug.Log("Adding unit to blue purchased list: " + current.name);
                Mission.info.purchasedBlueAircraft.Add(current);
            }

        }
    }

    /// <summary>
    /// Sorts scene ground units whose name contains Red into red SAMs when the tag contains SAM,
    /// and into red bases otherwise; all other units are skipped.
    /// </summary>
    private void LoadRedGround()
    {
        BaseAttributes[] allGround = GameObject.FindObjectsOfType<BaseAttributes>();

        foreach (BaseAttributes attr in allGround)
        {
            GameObject current = attr.gameObject;

            if (current.name.Contains("Red") && current.tag.Contains("SAM"))
            {
                Mission.info.redSams.Add(current);
            }

            else if (current.name.Contains("Red"))
            {
                Mission.info.redBases.Add(current);
            }
        }
    }

    /// <summary>
    /// Does the same as LoadRedGround for names containing Blue.
    /// </summary>
    private void LoadBlueGround()
    {
        BaseAttributes[] allGround = GameObject.FindObjectsOfType<BaseAttributes>();

        foreach (BaseAttributes attr in allGround)
        {
            GameObject current = attr.gameObject;

            if (current.name.Contains("Blue") && current.tag.Contains("SAM"))
            {
                Mission.info.blueSams.Add(current);
            }
            else if (current.name.Contains("Blue"))
            {
                Mission.info.blueBases.Add(current);
            }
        }
    }

    /// <summary>
    /// Sets the flag the aircraft coroutine polls; its wait ends on the next frame.
    /// </summary>
    public void OtherAircraftLoaded()
    {
        otherAircraftLoaded = true;
    }

    public void OtherGroundLoaded()
    {
        otherGroundLoaded = true;
    }


}
