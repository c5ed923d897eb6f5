/*
 * Draws the battle screen's bottom control bar, minimap, End Turn button, pause menu and
 * objectives panel with Unity's immediate-mode GUI. It also keeps the mouse cursor and the ground
 * move marker in step with the chosen action. Awake sizes the layout from the screen. Start finds
 * GameState and BattleNetworking and subscribes to GameState.OnSelectionChanged, whose handler
 * caches the selected aircraft's attributes, weapons and button labels. Update swaps cursors and
 * reads keys, and OnGUI draws everything and turns clicks into buttonSelection, which other
 * components read and reset. Ending a turn goes through BattleNetworking in a network session,
 * otherwise straight to GameState.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Handles the GUI in Battle.
/// </summary>
public class BattleGUI : MonoBehaviour {

    /// <summary>
    /// Bar height minus 10, so panels inset 5 pixels top and bottom fit the bar; it is also the
    /// side of the unit image square.
    /// </summary>
    private int fullHeightWithPadding;
    private int minimapSize;
    private int buttonGridWidth;
    private int buttonGridHorizPos;
    private List<string> buttonStrings;
    private string hoverButton;
    private GUIStyle boxStyle;
    public GUISkin skin;
    private Texture2D unitImage;
    private Texture2D minimap;
    public Texture2D mapDotBlue;
    public Texture2D mapDotRed;
    public Texture2D mapDotSelected;
    public float barHeightPercentage = 0.15f;
    /// <summary>
    /// Centre of the minimap relative to the bottom bar group, because drawMinimap runs inside that
    /// group.
    /// </summary>
    private Vector2 minimapCenter;
    /// <summary>
    /// Set by OnSelectionChanged. attributes and weapons are only refreshed when a unit is
    /// selected, so OnGUI reads them only after checking selected.
    /// </summary>
    private GameObject selected;
    private AircraftAttributes attributes;
    private AircraftWeapons weapons;
    private WeaponDistanceIndicator weaponDistanceIndicator;
    private int aircraftButtonSelection;
    public Texture2D attack_Cursor;
    public Texture2D join_Cursor;
    /// <summary>
    /// Holds null (system cursor) or attack_Cursor; OnGUI compares it with attack_Cursor to decide
    /// whether to draw the hit chance.
    /// </summary>
    private Texture2D current_Cursor;
    public GameObject moveCursor;
    private GameState state;
    private BattleNetworking battleNet;
    private bool showMenu;
    private bool showObjectives;
    private bool changeGUI;

    /// <summary>
    /// -1 means nothing chosen, 0 means Move, and 1 to 5 mean the weapon at index buttonSelection -
    /// 1.
    /// </summary>
    public int buttonSelection { get; set; }
    public int barHeight { get; private set; }
    public int endButtonWidth { get; private set; }
    public int endButtonHeight { get; private set; }
    public Vector2 endButtonPos { get; private set; }
    /// <summary>
    /// Empty, so buttonStrings holds only weapon types and buttonStrings[i] labels
    /// weapons.weapons[i].
    /// </summary>
    private string[] defaultButtonStrings = new string[] { };
    /// <summary>
    /// Hotspot passed to every Cursor.SetCursor call.
    /// </summary>
    private Vector2 cursorOffset = new Vector2(256.0f, 256.0f);
    

    private void Awake()
    {
        // Example at 1280x720: 720 * 0.15 = 108, which is raised to the 125 minimum. That gives
        // padding height 115, minimap 115, and a button grid 250 wide at x 1280 - 250 - 115 - 15 =
        // 900. The minimap centre is (1217, 62) after integer halving 115 / 2 = 57, and the End
        // Turn button sits at (590, 5).
        barHeight = (int)(Screen.height * barHeightPercentage);
        current_Cursor = null;
        if (barHeight < 125)
        {
            barHeight = 125;
        }
        fullHeightWithPadding = barHeight - 10;
        minimapSize = fullHeightWithPadding;
        minimapCenter = new Vector2(Screen.width - minimapSize - 5 + (minimapSize / 2), 5 + (minimapSize / 2));
        buttonGridWidth = barHeight * 2;
        buttonGridHorizPos = Screen.width - buttonGridWidth - minimapSize - 15;
        buttonSelection = -1; // None
        endButtonHeight = 50;
        endButtonWidth = 100;
        endButtonPos = new Vector2(Screen.width/2 - 50, 5);
        
    }

	// Use this for initialisation
	void Start () {
        buttonStrings = new List<string>(defaultButtonStrings);
        hoverButton = string.Empty;
        try
        {
            // If Mission.info is null the exception is logged and minimap stays null, so OnGUI
            // skips drawing the minimap.
            minimap = Mission.info.map;
        }
        catch (System.NullReferenceException e)
        {
            Debug.Log(e.StackTrace);
        }
        state = GameObject.FindWithTag("GameController").GetComponent<GameState>();
        battleNet = GameObject.FindWithTag("GameController").GetComponent<BattleNetworking>();
        // OnDestroy removes this handler, so GameState keeps no reference to this component after
        // it is destroyed.
        GameState.OnSelectionChanged += new GameState.SelectionChanged(OnSelectionChanged);
        weaponDistanceIndicator = FindObjectOfType<WeaponDistanceIndicator>();
	}

    void OnDestroy()
    {
        GameState.OnSelectionChanged -= new GameState.SelectionChanged(OnSelectionChanged);
    }

    void Update()
    {
        // Input.mousePosition counts y from the bottom, so y < barHeight means the pointer is over
        // the bottom bar; there and over End Turn the system cursor shows and the move marker is
        // hidden.
        if (overEndTurnButton(Input.mousePosition) || Input.mousePosition.y < barHeight)
        {
            showMoveCursor(false);
            Cursor.SetCursor(null, cursorOffset, CursorMode.Auto);
        }
        else
        {
            // With Move chosen the system cursor is hidden and the 3D marker follows the ground
            // under the pointer; otherwise current_Cursor, null or the attack cursor, is applied.
            if(buttonSelection == 0)
            {
                showMoveCursor(true);
                renderMoveCursor();
            }
            else
            {
                Cursor.SetCursor(current_Cursor, cursorOffset, CursorMode.Auto);
            }
        }

        if (Input.GetKey(KeyCode.F12))
        {
            Application.Quit();
        }

        // Change back to the original GUI so the user can stop firing.
        if (buttonSelection != -1 && Input.GetKeyDown(KeyCode.Escape))
        {
            // changeGUI makes OnGUI set GUI.changed again on its next pass, after buttonSelection
            // has been cleared here.
            changeGUI = true;
            GUI.changed = true;
            buttonSelection = -1;
        }
        // Show the Menu
        else if (buttonSelection == -1 && Input.GetKeyDown(KeyCode.P))
        {
            // P toggles the menu only when no action is chosen, and in that case it also closes
            // the objectives panel.
            showMenu = (showMenu ? false : true);
            showObjectives = false;
        }
    }

    /// <summary>
    /// Called when GUI needs to draw and supports GUI skin.
    /// </summary>
    void OnGUI()
    {
        GUI.skin = skin;

        // attack_Cursor is only assigned while a weapon is chosen, so buttonSelection - 1 is that
        // weapon's index.
        if (current_Cursor == attack_Cursor)
        {
            drawHitChance(buttonSelection - 1);
        }

        if (changeGUI)
        {
            GUI.changed = true;
            changeGUI = false;
        }

        if (showMenu)
        {
            drawMenu();
        }

        if (showObjectives)
        {
            drawObjectives();
        }

        // End round button
        string label = "End Turn";
        if (state.teamsTurn != state.playerTeam)
        {
            label = "Please Wait";
        }
        // The F key acts like a click. On the other team's turn the button reads Please Wait and
        // the click does nothing.
        if (GUI.Button(
            new Rect(endButtonPos.x, endButtonPos.y, endButtonWidth, endButtonHeight),
            label, skin.customStyles[1]) || Input.GetKeyDown(KeyCode.F))
        {
            if (state.teamsTurn == state.playerTeam)
            {
                showMoveCursor(false);
                resetWeaponDistanceIndicator();
                resetCursor();
                // In a network session the turn change goes through BattleNetworking; offline,
                // GameState advances the turn directly.
                if (Network.isClient || Network.isServer)
                {
                    battleNet.callTurnIncrement();
                }
                else
                {
                    state.turnIncrement();
                }
            }
        }

        // Bottom part of screen which is our UI.
        GUI.BeginGroup(new Rect(0, (Screen.height - barHeight), Screen.width, barHeight));
        // A visual of the whole map, radar
        if (minimap != null)
        {
            // Drawn inside the bottom bar group, so all positions from here to EndGroup are
            // relative to the bar's top-left corner.
            drawMinimap();
        }
        // Only show things if we have actually selected something
        if (selected != null)
        {
            // Grey box on left side
            GUI.Label(new Rect(5, 5, fullHeightWithPadding, fullHeightWithPadding), getUnitImage());
            drawAircraftArea();

            // The grid has four columns of buttonGridWidth / 4 and two rows of buttonHeight / 2.
            // Move and weapons 0 to 2 fill the top row; weapons 3 and 4, then the tooltip box,
            // fill the bottom row. Example: a grid 250 wide at x 900 has columns at 900, 962, 1025
            // and 1087, each 62 wide, and rows 57 high.
            int buttonHeight = fullHeightWithPadding;
            bool myTurn = state.teamsTurn == state.playerTeam;

            bool weapon1 = false;
            bool weapon2 = false;
            bool weapon3 = false;
            bool weapon4 = false;
            bool weapon5 = false;

            // With nothing chosen, every pass clears the marker, the range indicator and the
            // cursor.
            if (buttonSelection == -1)
            {
                showMoveCursor(false);
                resetWeaponDistanceIndicator();
                resetCursor();
            }

            // Case when they have already moved or it is not their turn.
            if (attributes.hasMoved || !myTurn)
            {
                
                // A disabled GUI.Button is drawn greyed and returns false. GUI.enabled is restored
                // straight after so the next control is not affected.
                GUI.enabled = false;
            }
            bool weapon0 = GUI.Button(new Rect(buttonGridHorizPos, 5, buttonGridWidth / 4, buttonHeight / 2), "Move");
            GUI.enabled = true;
            
            if (weapons.weapons.Length > 0)
            {
                // Case when ammo has run out or it is not their turn.
                if (attributes.hasShot || !myTurn || weapons.ammo[0] == 0)
                {
                    GUI.enabled = false;
                }
                
                // The GUIContent tooltip is the weapon's description; GUI.tooltip picks it up
                // while the button is hovered, and the prompt box shows it.
                weapon1 = GUI.Button(new Rect(buttonGridHorizPos + buttonGridWidth / 4, 5, buttonGridWidth / 4, buttonHeight / 2), new GUIContent(buttonStrings[0], weapons.weapons[0].GetComponent<WeaponAttributes>().description));
                GUI.enabled = true;
            }

            if (weapons.weapons.Length > 1)
            {
                // Case when ammo has run out or it is not their turn.
                if (attributes.hasShot || !myTurn || weapons.ammo[1] == 0)
                {
                    GUI.enabled = false;
                }
                weapon2 = GUI.Button(new Rect(buttonGridHorizPos + buttonGridWidth / 2, 5, buttonGridWidth / 4, buttonHeight / 2), new GUIContent(buttonStrings[1], weapons.weapons[1].GetComponent<WeaponAttributes>().description));
                GUI.enabled = true;
            }

            if (weapons.weapons.Length > 2)
            {
                // Case when ammo has run out or it is not their turn.
                if (attributes.hasShot || !myTurn || weapons.ammo[2] == 0)
                {
                    GUI.enabled = false;
                }
                weapon3 = GUI.Button(new Rect(buttonGridHorizPos + 3 * buttonGridWidth / 4, 5, buttonGridWidth/4, buttonHeight / 2), new GUIContent(buttonStrings[2], weapons.weapons[2].GetComponent<WeaponAttributes>().description));
                GUI.enabled = true;
            }

            if (weapons.weapons.Length > 3)
            {
                // Case when ammo has run out or it is not their turn.
                if (attributes.hasShot || !myTurn || weapons.ammo[3] == 0)
                {
                    GUI.enabled = false;
                }
                weapon4 = GUI.Button(new Rect(buttonGridHorizPos, 5 + buttonHeight / 2, buttonGridWidth / 4, buttonHeight / 2), new GUIContent(buttonStrings[3], weapons.weapons[3].GetComponent<WeaponAttributes>().description));
                GUI.enabled = true;
            }

            if (weapons.weapons.Length > 4)
            {
                // Case when ammo has run out or it is not their turn.
                if (attributes.hasShot || !myTurn || weapons.ammo[4] == 0)
                {
                    GUI.enabled = false;
                }
                weapon5 = GUI.Button(new Rect(buttonGridHorizPos + buttonGridWidth / 4, 5 + buttonHeight / 2, buttonGridWidth / 4, buttonHeight / 2), new GUIContent(buttonStrings[4], weapons.weapons[4].GetComponent<WeaponAttributes>().description));
                GUI.enabled = true;
            }


            // Choosing Move clears the weapon range indicator because no weapon applies.
            if (weapon0)
            {
                buttonSelection = 0;
                showMoveCursor(true);
                resetWeaponDistanceIndicator();
            }
            else if (weapon1)
            {
                buttonSelection = 1;
            }
            else if (weapon2)
            {
                buttonSelection = 2;
            }
            else if (weapon3)
            {

                buttonSelection = 3;
            }
            else if (weapon4)
            {
                buttonSelection = 4;
            }
            else if (weapon5)
            {
                buttonSelection = 5;
            }
            else
            {
                // With no click in this event current_Cursor is cleared. The next block sets it
                // back to attack_Cursor while a weapon stays chosen, so the attack cursor persists
                // only through buttonSelection.
                resetCursor();
            }

            if (buttonSelection > 0)
            {
                showMoveCursor(false);
                current_Cursor = attack_Cursor;
                Cursor.SetCursor(current_Cursor, cursorOffset, CursorMode.Auto);
                // buttonSelection - 1 indexes the weapons; for example, 3 gives weapons.weapons[2]
                // to the range indicator.
                weaponDistanceIndicator.weapon = weapons.weapons[buttonSelection-1].GetComponent<WeaponAttributes>();
            }

            GUI.enabled = true;


            //promptbox
            GUI.Box(new Rect(buttonGridHorizPos + buttonGridWidth/2, 5 + buttonHeight / 2, buttonGridWidth / 2, buttonHeight / 2), "<size=14>"+GUI.tooltip+"</size>", skin.customStyles[0]);
        }
        GUI.EndGroup();
    }

    private void drawAircraftArea()
    {

        // The width W = buttonGridHorizPos - fullHeightWithPadding - 15 spans from just right of
        // the unit image to the button grid; for example, 900 - 115 - 15 = 770.
        GUI.BeginGroup(new Rect(fullHeightWithPadding+10, 5, buttonGridHorizPos - fullHeightWithPadding - 15, fullHeightWithPadding));
        List<string> aircraftList = new List<string>();

        // If not grouped, just print out the attributes.
        if (!attributes.isGrouped)
        {
            // A single aircraft gets a one-entry grid laid out two per row. A group gets one
            // column per member, read from the parent's AircraftGrouping.
            aircraftList.Add(attributes.type);
            aircraftButtonSelection = GUI.SelectionGrid(new Rect(0, 0, buttonGridHorizPos - fullHeightWithPadding - 15, 25), aircraftButtonSelection, aircraftList.ToArray(), 2, skin.customStyles[0]);
        }
        // Else, add the grouped aircraft to the selection grid.
        else
        {
            AircraftGrouping ag = selected.transform.parent.gameObject.GetComponent<AircraftGrouping>();
            foreach (GameObject go in ag.groupedUnits)
            {
                aircraftList.Add(go.GetComponent<AircraftAttributes>().type);
            }
            aircraftButtonSelection = GUI.SelectionGrid(new Rect(0, 0, buttonGridHorizPos - fullHeightWithPadding - 15, 25), aircraftButtonSelection, aircraftList.ToArray(), aircraftList.Count, skin.customStyles[0]);
        }

        // Two boxes of width W / 2 sit side by side under the 25-pixel grid row, with stats on the
        // left and weapons on the right.
        GUI.Box(new Rect(0, 25, (buttonGridHorizPos - fullHeightWithPadding - 15) / 2, fullHeightWithPadding - 25), getAircraftInfo(), skin.customStyles[2]);
        GUI.Box(new Rect((buttonGridHorizPos - fullHeightWithPadding - 15) /2, 25, (buttonGridHorizPos - fullHeightWithPadding - 15) / 2, fullHeightWithPadding - 25), getAircraftWeapons(), skin.customStyles[3]);

        GUI.EndGroup();
    }

    private void drawHitChance(int weaponIndex)
    {
        // Only if the player has a weapon selected.
        if (weaponIndex >= 0)
        {
            // The ray hits every layer except 8. Only a visible unit of another team gets a label.
            int layerMask = 1 << 8;
            layerMask = ~layerMask;

            RaycastHit hit;
            if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit, Mathf.Infinity, layerMask) && hit.collider.gameObject.GetComponent<Attributes>().team != state.playerTeam && hit.collider.gameObject.GetComponent<Attributes>().isVisible)
            {
                float chance = Combat.chanceToHit(selected, hit.transform.gameObject, weaponIndex);
                // GUI y runs from the top, so the mouse y is flipped, and the label sits 20 pixels
                // right of the pointer. The format 0.# rounds to one decimal: 42.37 shows as 42.4%
                // and 50 as 50%.
                GUI.Label(new Rect(Input.mousePosition.x + 20, Screen.height - Input.mousePosition.y, 45, 45), string.Format("{0:0.#}", chance) + "%");
            }
        }

    }

    private void drawMinimap()
    {
        // The minimap texture fills a minimapSize square 5 pixels in from the bar's right and top
        // edges.
        GUI.Label(new Rect(Screen.width - minimapSize - 5, 5, minimapSize, minimapSize), minimap);


        // Show blue units (your units)
        foreach (GameObject obj in state.getAllBlue())
        {
            // Null entries are skipped and only units marked visible get a dot. Each dot is a 4x4
            // label centred on minimapPos.
            if (obj != null && obj.GetComponent<Attributes>().isVisible)
            {
                Vector2 pos = minimapPos(obj);
                GUI.Label(new Rect(pos.x - 2, pos.y - 2, 4, 4), mapDotBlue);
            }
        }

        // Show red units (enemy units)
        foreach (GameObject obj in state.getAllRed())
        {
            if (obj != null && obj.GetComponent<Attributes>().isVisible)
            {
                Vector2 pos = minimapPos(obj);
                GUI.Label(new Rect(pos.x - 2, pos.y - 2, 4, 4), mapDotRed);
            }
        }
    }

    private Vector2 minimapPos(GameObject obj)
    {
        // World x and z are divided by 400 and scaled by minimapSize around the centre, with z
        // inverted because GUI y grows downward. Example with minimapSize 115 and centre (1217,
        // 62): x 100 and z 200 give (1217 + 0.25 * 115, 62 - 0.5 * 115) = (1245.75, 4.5).
        float xPos = obj.transform.position.x / 400.0f;
        float zPos = obj.transform.position.z / 400.0f;
        return new Vector2(minimapCenter.x + xPos * minimapSize, minimapCenter.y - zPos * minimapSize);
    }

    /// <summary>
    /// Gets the aircraft information to be displayed.
    /// </summary>
    private string getAircraftInfo()
    {
        string display = string.Empty;
        
        display += "View Range: " + selected.GetComponent<Attributes>().viewRange + " Miles\n";
        display += "Range: " + Utilities.unityUnitsToMiles(attributes.getRemainingRange()) + " Miles\n";
        // The text turns red below a quarter of MaxFuel; both are in miles already.
        if (attributes.fuelRange < attributes.MaxFuel * 0.25)
        {
            // Example: with MaxFuel 400, a fuelRange of 99 is shown in red and 100 is not.
            display += "<color=Red>Fuel: " + attributes.fuelRange + " Miles</color>\n";
        }
        else
        {
            display += "Fuel: " + attributes.fuelRange + " Miles\n";
        }

        return display;
    }

    private string getAircraftWeapons()
    {
        string weaponInfo = string.Empty;
        weaponInfo += "Weapons:\n";
        // weapons and ammo are read by the same index, so ammo needs at least as many entries as
        // weapons. A weapon with zero ammo is listed in red.
        for (int i = 0; i < weapons.weapons.Length; i++)
        {
            WeaponAttributes wa = weapons.weapons[i].GetComponent<WeaponAttributes>();
            // Set it red if we're out of ammo.
            if (weapons.ammo[i] == 0)
            {
                weaponInfo += "<color=Red>" + wa.Type + ": " + weapons.getRemainingAmmo(i) + "</color>\n";
            }
            else
            {
                weaponInfo += wa.Type + ": " + weapons.getRemainingAmmo(i) + "\n";
            }
        }
        return weaponInfo;
    }

    /// <summary>
    /// Gets the texture of the aircraft.
    /// </summary>
    private Texture2D getUnitImage()
    {
        // If we have something selected, give back its texture.
        if (selected != null)
        {
            // attributes is the component cached by OnSelectionChanged for the current selection.
            return attributes.unitImage;
        }
        // Just give back null, ie nothing.
        return null;
    }

    private void renderMoveCursor()
    {
        // Unlike drawHitChance, this ray hits only layer 8 and must land on an object tagged Map;
        // otherwise the marker stays where it was.
        int layerMask = 1 << 8;

        RaycastHit hit;
        if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit, Mathf.Infinity, layerMask) && hit.collider.tag == "Map")
        {
            // The marker takes the hit's x and z and a fixed height of 0.05.
            moveCursor.transform.position = new Vector3(hit.point.x, 0.05f, hit.point.z);
        }
    }

    public void showMoveCursor(bool show)
    {
        // Switches to the system cursor and hides it while the marker shows, so only one pointer
        // is visible. Only the marker's direct children are toggled.
        Cursor.SetCursor(null, cursorOffset, CursorMode.Auto);
        Screen.showCursor = (show ? false : true);
        foreach (Transform child in moveCursor.transform)
        {
            child.renderer.enabled = show;
        }
    }
    public bool overEndTurnButton(Vector2 pos)
    {
        // Converts the button's top-down GUI rect into bottom-up mouse coordinates. No upper y
        // bound is checked, so the 5-pixel strip above the button counts too. Example at height
        // 720: x between 590 and 690 and y above 720 - 55 = 665.
        if (pos.x < endButtonPos.x + endButtonWidth && pos.x > endButtonPos.x)
        {
            if (pos.y > Screen.height - (endButtonHeight + endButtonPos.y))
            {
                return true;
            }
        }
        return false;
    }

    public void resetCursor()
    {
        current_Cursor = null;
    }

    public void resetWeaponDistanceIndicator()
    {
        weaponDistanceIndicator.weapon = null;
    }

    private IEnumerable<string> getWeaponStrings(GameObject selected)
    {
        List<string> weaponList = new List<string>();

        // Types come in the same order as the weapons, so label i matches weapon i.
        foreach (GameObject weapon in selected.GetComponent<AircraftWeapons>().weapons)
        {
            weaponList.Add(weapon.GetComponent<WeaponAttributes>().Type);
        }
        return weaponList;
    }

    private void OnSelectionChanged()
    {
        selected = state.getSelected();
        // Labels are rebuilt from the empty default plus the new unit's weapon types. With no
        // selection the list stays empty, and attributes and weapons keep their old values.
        buttonStrings.Clear();
        buttonStrings.AddRange(defaultButtonStrings);
        if (selected != null)
        {
            attributes = selected.GetComponent<AircraftAttributes>();
            weapons = selected.GetComponent<AircraftWeapons>();
            buttonStrings.AddRange(getWeaponStrings(selected));
        }
    }

    private void drawMenu()
    {

        // Three 200 by 100 buttons are centred horizontally and stacked with 25-pixel gaps around
        // the screen centre.
        if (GUI.Button(new Rect((Screen.width / 2) - 100, (Screen.height / 2) - 175, 200, 100), "End Game"))
        {
            Application.LoadLevel("Results");
        }
        if (GUI.Button(new Rect((Screen.width / 2) - 100, (Screen.height / 2) - 50, 200, 100), "Objectives"))
        {
            // Swaps the menu for the objectives panel; pressing P closes it again, because Update
            // clears showObjectives.
            showMenu = false;
            showObjectives = true;
        }
        if (GUI.Button(new Rect((Screen.width / 2) - 100, (Screen.height / 2) + 75, 200, 100), "Quit"))
        {
            Application.Quit();
        }
    }

    private void drawObjectives()
    {
        // The panel starts below the End Turn button. The map image and the mission info sit side
        // by side, each in a square a quarter of the screen wide less 10, with the description in
        // the lower half.
        GUI.BeginGroup(new Rect(0, endButtonPos.y + endButtonHeight, Screen.width, Screen.height - fullHeightWithPadding));
        GUI.Box(new Rect(0, 10, Screen.width / 4 - 10, Screen.width / 4 - 10), Mission.info.map);

        GUI.Label(new Rect(Screen.width / 4, 10, Screen.width / 4 - 10, Screen.width / 4 - 10), MainMenuGUI.getMissionInfo(Mission.info));

        GUI.Label(new Rect(0, Screen.height / 2, Screen.width / 2, Screen.height / 2 - 105), Mission.info.description);

        GUI.EndGroup();
    }
}
