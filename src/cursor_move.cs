using UnityEngine;

/// <summary>
/// Cursor move.
/// </summary>
public class cursor_move : MonoBehaviour {
	
	public GameObject moveCursor;
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
			//gets the mouse screen position
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            RaycastHit hit;
            // Only moves when the ray hits a collider; otherwise the cursor stays where it was.
            if (Physics.Raycast(ray, out hit)) {
			//sets the cursor appropriately
			moveCursor.transform.position = new Vector3(hit.point.x, 0.05f, hit.point.z);
		}
	}
}
