/*
 * Moves an orbit camera around a target transform that marks the point being viewed. Each frame,
 * keyboard axes and screen-edge mouse scrolling slide the target, the scroll wheel dollies the
 * camera, and a right-drag changes the yaw x and pitch y. Translate, Rotate and Init each rebuild
 * the camera pose from the stored angles and a radius, so x and y are the state they share.
 */
using UnityEngine;

public class ViewMovement : MonoBehaviour
{
	public Transform target;

	private float x;

	private float y;

	public bool edgeScroll = true;

	public float xRotateSpeed = 75f;

	public float yRotateSpeed = 60f;

	public float yMinLimit = 15f;

	public float yMaxLimit = 90f;

	public float zoomSpeed = 30f;

	public float minDistance = 30f;

	public float maxDistance = 200f;

	public float translateSpeed = 100f;

	private void Awake()
	{
	}

	private void Start()
	{
		// Only a game with no network role places the view itself, over the first blue base at yaw
		// 0, pitch 45 and radius 75.
		if (!Network.isClient && !Network.isServer)
		{
			Init(0f, 45f, 75f, Mission.info.blueBases[0].transform.position);
		}
	}

	private void Update()
	{
		Translate();
		if (edgeScroll)
		{
			EdgeTranslate();
		}
		Zoom();
		Rotate();
	}

	private void Translate()
	{
		float horizontalAxis = Input.GetAxis("ScrollHorizontal");
		float verticalAxis = Input.GetAxis("ScrollVertical");

		Translate(horizontalAxis, verticalAxis);
	}

	private void Translate(float horizontal, float vertical)
	{
		// Crossing the camera's right vector with world up gives a vector perpendicular to up, so
		// vertical input does not push the target into or out of the ground when the camera
		// pitches down.
		Vector3 vertAlignedRightVector = Vector3.Cross(transform.TransformDirection(Vector3.right), Vector3.up);

		// The distance is taken before the target and the camera are moved, so the orbit radius
		// stays the same while the camera follows the moved target.
		float distance = Vector3.Distance(transform.position, target.transform.position);

		target.transform.Translate(transform.TransformDirection(Vector3.right * horizontal * translateSpeed * Time.deltaTime));
		target.transform.Translate(vertAlignedRightVector * vertical * translateSpeed * Time.deltaTime);

		Quaternion rotation = Quaternion.Euler(y, x, 0f);
		transform.rotation = rotation;
		transform.position = rotation * new Vector3(0f, 0f, -distance) + target.position;
	}

	private void EdgeTranslate()
	{
		float horizontal = 0f;
		float vertical = 0f;

		if (Input.mousePosition.x <= 1f)
		{
			horizontal = -1f;
		}
		if (Input.mousePosition.x >= Screen.width - 1)
		{
			horizontal = 1f;
		}
		if (Input.mousePosition.y <= 1f)
		{
			vertical = -1f;
		}
		if (Input.mousePosition.y >= Screen.height - 1)
		{
			vertical = 1f;
		}

		if (horizontal != 0 || vertical != 0)
		{
			Translate(horizontal, vertical);
		}
	}

	private void Zoom()
	{
		float deltaScroll = Input.GetAxis("Mouse ScrollWheel");
		Vector3 originalPosition = transform.position;

		// The dolly is applied, measured, then undone if it crossed a limit in the scroll's
		// direction, so a camera already outside the range can still move back toward it.
		transform.Translate(Vector3.forward * zoomSpeed * deltaScroll);

		float distance = Vector3.Distance(transform.position, target.transform.position);

		if (distance < minDistance && deltaScroll > 0f || distance > maxDistance && deltaScroll < 0f)
			transform.position = originalPosition;
	}

	private void Rotate()
	{
		if (target && Input.GetMouseButton(1))
		{
			float mouseY = Input.GetAxis("Mouse Y");
			// Mouse deltas are scaled by a fixed 0.02, not by frame time: a Mouse X of 1 adds 1 ×
			// 75 × 0.02 = 1.5 degrees of yaw.
			x += Input.GetAxis("Mouse X") * xRotateSpeed * 0.02f;
			y -= mouseY * yRotateSpeed * 0.02f;
			y = ClampAngle(y, yMinLimit, yMaxLimit);
			float distance = Vector3.Distance(transform.position, target.transform.position);
			if (distance > maxDistance)
			{
				distance = maxDistance;
			}
			if (distance < minDistance)
			{
				distance = minDistance;
			}
			Quaternion rotation = Quaternion.Euler(y, x, 0f);
			transform.rotation = rotation;
			transform.position = rotation * new Vector3(0f, 0f, -distance) + target.position;
		}
	}

	public void Init(float x, float y, float distance, Vector3 initPos)
	{
		if (target)
		{
			target.position = initPos;
			this.x = x;
			this.y = y;
			Quaternion rotation = Quaternion.Euler(y, x, 0f);
			transform.rotation = rotation;
			transform.position = rotation * new Vector3(0f, 0f, -distance) + target.position;
		}
	}

	public void moveToPos(Vector3 pos)
	{
		if (target)
		{
			// The target keeps its height, and the camera catches up on the next frame's
			// Translate.
			Vector3 newPos = new Vector3(pos.x, target.transform.position.y, pos.z);
			target.position = newPos;
		}
	}

	private static float ClampAngle(float angle, float min, float max)
	{
		if (angle < -360f)
		{
			angle += 360f;
		}
		if (angle > 360f)
		{
			angle -= 360f;
		}
		return Mathf.Clamp(angle, min, max);
	}
}
