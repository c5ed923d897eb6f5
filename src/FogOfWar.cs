/*
 * Hides, every frame, each enemy unit that no friendly unit can see. A network client treats red
 * as its own team and blue as the enemy, while the server or an offline game does the reverse.
 * Visibility is written both to each enemy's Attributes.isVisible, which the minimap and
 * hit-chance display read, and to the renderers of its whole object tree.
 */
using UnityEngine;
using System.Collections;

public class FogOfWar : MonoBehaviour {
    GameState state;
    private ArrayList enemies;
    private ArrayList friendlies;
	// Use this for initialization
	void Start () {
        state = GameObject.FindWithTag("GameController").GetComponent<GameState>();
	}
	
	// Update is called once per frame
	void Update () {
        if (Network.isClient)
        {
            friendlies = state.getAllRed();
            enemies = state.getAllBlue();
        }
        else
        {
            enemies = state.getAllRed();
            friendlies = state.getAllBlue();
        }
        showVisibleUnits(enemies, friendlies);
	}

    void showVisibleUnits(ArrayList enemies, ArrayList friendlies)
    {
        // Each enemy starts hidden and is shown as soon as one friendly can see it via
        // Utilities.canSee. A target whose tag contains Ground but not SAM is shown straight away.
        // The break stops the search at the first spotter, and with no friendlies every enemy
        // stays hidden.
        foreach (GameObject target in enemies)
        {
            target.GetComponent<Attributes>().isVisible = false;
            setObjectInvisible(target);
            foreach (GameObject attacker in friendlies)
            {
                if (Utilities.canSee(attacker, target) || (target.tag.Contains("Ground") && !target.tag.Contains("SAM")))
                {
                    target.GetComponent<Attributes>().isVisible = true;
                    setObjectVisible(target);
                    break;
                }
                else
                {
                    target.GetComponent<Attributes>().isVisible = false;
                    setObjectInvisible(target);
                }
            }
        }
    }

    /// <summary>
    /// Recurses through every descendant, so a unit's parts are hidden even when the root has no
    /// renderer.
    /// </summary>
    void setObjectInvisible(GameObject obj)
    {
        if (obj.transform.renderer != null)
        {
            obj.transform.renderer.enabled = false;
        }
        
        foreach (Transform child in obj.transform)
        {
            setObjectInvisible(child.gameObject);
        }
    }

    void setObjectVisible(GameObject obj)
    {
        // The whole tree and the root are turned back on, as setObjectInvisible hides them, and
        // an object without a renderer is passed over.
        if (obj.transform.renderer != null)
        {
            obj.transform.renderer.enabled = true;
        }

        foreach (Transform child in obj.transform)
        {
            setObjectVisible(child.gameObject);
        }
    }
}
