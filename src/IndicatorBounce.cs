/*
 * Keeps a spinning, bobbing marker above the unit that GameState reports as selected. The
 * selection-change handler stores the new unit, snaps the marker over it, and shows or hides the
 * renderers under the object tagged SelectionIndicator. While a unit is selected, Update
 * recentres, bobs and spins the marker every frame.
 */
using UnityEngine;

public class IndicatorBounce : MonoBehaviour {
    
    public float minHeight = 1.5f;
    public float bounceSpeed = 2.0f;
    public float rotateSpeed = 45.0f;
    public float bounceHeight = 1.0f;
    public GameObject selected;
    private GameState state;

    void Start()
    {
        state = GameObject.FindWithTag("GameController").GetComponent<GameState>();
        GameState.OnSelectionChanged += new GameState.SelectionChanged(OnSelectionChanged);
    }

    // The static event would otherwise keep calling this component after it is destroyed.
    void OnDestroy()
    {
        GameState.OnSelectionChanged -= new GameState.SelectionChanged(OnSelectionChanged);
    }

    void Update()
    {
        if (selected != null)
        {
            // Center must run before Bounce. It resets the height each frame, so the bob offset is
            // added to a fixed base rather than piling up.
            Center();
            Bounce();
            Rotate();
        }
    }

    private void Center()
    {
        // The base height is the unit's y plus 2 plus minHeight, which is 3.5 above the unit with
        // the defaults.
        float posY = selected.transform.position.y + 2.0f + minHeight;
        transform.position = new Vector3(selected.transform.position.x, posY, selected.transform.position.z);
    }

    private void Rotate()
    {
        transform.Rotate(0, Time.deltaTime * rotateSpeed, 0);

    }

    private void Bounce()
    {
        // (cos + 1) / 2 runs from 0 to 1, so the marker rises between 0 and bounceHeight above the
        // centred height. With bounceSpeed 2, a full bob takes pi seconds.
        transform.position = new Vector3(transform.position.x, transform.position.y + (Mathf.Cos(Time.time * bounceSpeed) + 1.0f) / 2 * bounceHeight, transform.position.z);
    }

    private void OnSelectionChanged()
    {
        selected = state.getSelected();
        if (selected != null)
        {
            Center();
            showIndicator(true);
        }
        else
        {
            showIndicator(false);
        }
    }

    private void showIndicator(bool show)
    {
        foreach(Transform child in GameObject.FindGameObjectWithTag("SelectionIndicator").transform)
        {
            child.renderer.enabled = show;
        }
    }
}
