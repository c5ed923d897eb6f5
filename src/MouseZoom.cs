using UnityEngine;

/// <summary>
/// Mouse zoom.
/// </summary>
public class MouseZoom : MonoBehaviour
{
    /// <summary>
    /// Scroll input is scaled by this and by Time.deltaTime, so zoom speed is frame-rate
    /// independent.
    /// </summary>
    public float moveSpeed = 10.0f;		// How fast the camera moves from height to height
    public float minHeight = 10.0f;		// Bottom limit to fly height
    public float maxHeight = 80.0f;		// Upper limit to fly height

	// Use this for initialization
	void Start ()
    {
	
	}

    /// <summary>
    /// Lates the update.
    /// </summary>
    void LateUpdate()
    {
        // Done in LateUpdate so the zoom applies after other movement this frame.
        Zoom();
    }

    /// <summary>
    /// Zoom in and out based on mouse scroll wheel speed
    /// </summary>
    void Zoom()
    {
        // Acquire mouse scroll wheel value
        float input = Input.GetAxis("Mouse ScrollWheel");

        // Temporary holder for height position before translation
        Vector3 prePosition = this.transform.position;

        // Let's do some moving..
        transform.Translate(Vector3.forward * moveSpeed * input * Time.deltaTime);

        // Only allow motion if within the bounds set by the two height variables.
        if (transform.position.y < minHeight)
        {
            // A step that would leave the height bounds is undone entirely rather than clamped, so
            // the camera can stop short of minHeight or maxHeight.
            transform.position = prePosition;
        }

        if ( transform.position.y > maxHeight )
        {
            transform.position = prePosition;
        }
    }
}
