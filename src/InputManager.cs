using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class InputManager : MonoBehaviour {

    private GameObject selected;
    private GameState state;
    private AircraftMovement mov;
    private BattleGUI gui;
    private int selectedInt;
	// Use this for initialization
	void Start () {
        gui = Camera.main.GetComponent(typeof(BattleGUI)) as BattleGUI;
        state = GameObject.FindWithTag("GameController").GetComponent<GameState>();
        GameState.OnSelectionChanged += new GameState.SelectionChanged(OnSelectionChanged);
	}

    // The static event would otherwise keep calling this component after it is destroyed.
    void OnDestroy()
    {
        GameState.OnSelectionChanged -= new GameState.SelectionChanged(OnSelectionChanged);
    }
    
	void Update () {

        // Select left.
        if (Input.GetKeyDown(KeyCode.Q))
        {
            SelectNext(-1);
        }
        // Select right.
        if (Input.GetKeyDown(KeyCode.E))
        {
            SelectNext(1);
        }



        // If the mouse clicks while over the 3D display and not over the GUI.
        if (!(Input.mousePosition.y < gui.barHeight) && !gui.overEndTurnButton(Input.mousePosition) && (Input.GetMouseButtonDown(0)))
        {
            switch (gui.buttonSelection)
            {
                case -1:    // No weapon is selected
                    Select();
                    break;
                case 0: // Move is the selected 
                    Move();
                    break;
                case 1: // Weapon 1 is the selected
                case 2: // Weapon 2 is the selected
                case 3: // Weapon 3 is the selected
                case 4: // Weapon 4 is the selected
                case 5: // Weapon 5 is the selected
                case 6: // Future weapon? Or maybe Weapon 6
                case 7: // Future weapon? Or maybe Weapon 7
                    // The weapon index is the button number minus 1, the same mapping BattleGUI
                    // uses.
                    Shoot(gui.buttonSelection - 1); 
                    break;
                
            }
        }

        // A right click on another own aircraft or on a group joins the selected aircraft to it.
        if (!(Input.mousePosition.y < gui.barHeight) && selected != null && Input.GetMouseButtonDown(1))
        {
            Group();
        }
	}



    private void Group()
    {
        RaycastHit hit;
        if (RayUnderMouse(out hit))
        {
            if (hit.collider.gameObject.GetComponent<Attributes>().team == state.playerTeam && hit.collider.gameObject != selected)
            {
                StartCoroutine(mov.Group(hit.collider.gameObject));
                StartCoroutine(mov.WaitForFly());
                gui.buttonSelection = -1;
                gui.showMoveCursor(false);
                gui.resetCursor();
                
            }
        }
    }

    private void Shoot(int weaponIndex)
    {
        RaycastHit hit;
        if (RayUnderMouse(out hit))
        {
            if (hit.collider.gameObject.GetComponent<Attributes>() != null && hit.collider.gameObject.GetComponent<Attributes>().team != state.playerTeam)
            {
                StartCoroutine(TurnAndShoot(hit.collider.gameObject, weaponIndex));
                gui.buttonSelection = -1;
                gui.showMoveCursor(false);
                gui.resetCursor();
                gui.resetWeaponDistanceIndicator();
            }
        }
    }

    private IEnumerator TurnAndShoot(GameObject target, int weaponIndex)
    {
        // The counter stays raised while the aircraft turns, until the combat starts. The aircraft
        // that turns is the attacker, even if the selection changes meanwhile.
        Utilities.coroutinesRunning++;
        GameObject attacker = selected;
        yield return StartCoroutine(mov.TurnTo(target.transform.position));
        state.combat.beginCombat(attacker, target, weaponIndex);
        Utilities.coroutinesRunning--;
    }

    private void Move()
    {
        int layerMask = 1 << 8;

        RaycastHit hit;
        if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit, Mathf.Infinity, layerMask) && hit.collider.tag == "Map")
        {
            mov.WaitAndFly(hit.point);
            mov.waitAndCheckFuel();
            gui.buttonSelection = -1;
            gui.showMoveCursor(false);
            gui.resetCursor();
        }
    }

    private void Select()
    {
        RaycastHit hit;
        if (RayUnderMouse(out hit) && hit.collider.tag != "Map" && hit.collider.tag.StartsWith("Air Group") && hit.collider.gameObject.GetComponent<Attributes>().team == state.playerTeam)
        {
            // Clicking a group selects its first member; an empty group clears the selection.
            if(hit.collider.gameObject.GetComponent<AircraftGrouping>().groupedUnits.Count == 0)
            {
                state.setSelected(null);
            }
            else
            {
                state.setSelected(hit.collider.gameObject.GetComponent<AircraftGrouping>().groupedUnits[0]);
            }
        }
        else if(RayUnderMouse(out hit) && hit.collider.tag != "Map" && hit.collider.tag.StartsWith("Air ") && hit.collider.gameObject.GetComponent<Attributes>().team == state.playerTeam)
        {
            state.setSelected(hit.collider.gameObject);
        }
        else
        {
            state.setSelected(null);
        }
    }

    /// <summary>
    /// Selects the next unit.
    /// </summary>
    /// <param name="increment">-1 for left, 1 for right</param>
    private void SelectNext(int increment)
    {
        ArrayList units;
        // Get blue team units.
        if (state.playerTeam == GameState.Team.Blue)
        {
            units = state.getBlueUnits();
        }
        // Get red team units.
        else
        {
            units = state.getRedUnits();
        }

        // Exit because we only have one unit there.
        if (units.Count == 1)
        {
            state.setSelected(units[0] as GameObject);
            return;
        }

        // IndexOf gives -1 when nothing is selected, so cycling right starts at 0, and cycling
        // left becomes -2, then Count - 2.
        selectedInt = units.IndexOf(state.getSelected());

        // Increment the unit we were currently on.
        selectedInt += increment;

        // Selects the end the list.
        if (selectedInt < 0)
        {
            selectedInt = units.Count + selectedInt;
        }

        // Reset back to the front of the list.
        if (selectedInt >= units.Count)
        {
            // This simplifies to selectedInt - Count, so going past the end wraps to the front;
            // for example, index 3 with 3 units becomes 0.
            selectedInt = -1 + (selectedInt - (units.Count - 1));
        }
        state.setSelected(units[selectedInt] as GameObject);
        GameObject.FindGameObjectWithTag("MainCamera").GetComponent<ViewMovement>().moveToPos(state.getSelected().transform.position);
    }

    
    private void OnSelectionChanged()
    {
        selected = state.getSelected();
        if (selected != null)
        {
            mov = selected.GetComponent<AircraftMovement>();
        }
    }

    /// <summary>
    /// Checks if there is anything under the mouse currently.
    /// </summary>
    /// <returns>True if there is something.</returns>
    private bool RayUnderMouse(out RaycastHit obj)
    {
        if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out obj))
        {
            return true;
        }
        return false;
    }
}
