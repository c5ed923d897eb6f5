/*
 * Spins the object about its vertical axis at spinSpeed degrees per second.
 */
using UnityEngine;

public class DishSpinner : MonoBehaviour
{
	public float spinSpeed = 1.0f;

	void Update ()
	{
		transform.RotateAround(gameObject.transform.position,
				Vector3.up, Time.deltaTime* spinSpeed);
	}
}
