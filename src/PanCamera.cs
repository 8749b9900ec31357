using UnityEngine;
/// <summary>
/// Simple camera panning
/// </summary>
public class PanCamera : MonoBehaviour
{
	public float mouseSensitivity = 1f;
	private Vector3 lastPosition;

	// Update is called once per frame
	void LateUpdate()
	{
		if (Input.GetMouseButtonDown(0))
		{
			lastPosition = Input.mousePosition;
		}

		if (Input.GetMouseButton(0)) // We only care about one button for simplicity
		{
			Vector3 delta = Input.mousePosition - lastPosition;
			// Only vertical drag pans, and the move scales with mouseSensitivity.
			transform.Translate(0, delta.y * mouseSensitivity, 0);
			lastPosition = Input.mousePosition;
		}
	}
}
