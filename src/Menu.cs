using UnityEngine;

/// <summary>
/// The table's pointer: the first mouse button or touch, where it is and how fast it moves.
/// </summary>
public class Menu : MonoBehaviour
{
	private Vector3 lastPosition;

	public bool MouseIsMove { get; private set; }

	/// <summary>
	/// Pixels a second.
	/// </summary>
	public Vector2 MouseScreenSpeed { get; private set; }

	public bool GetButtonDown() { return Input.GetMouseButtonDown(0); }
	public bool GetButton() { return Input.GetMouseButton(0); }
	public bool GetButtonUp() { return Input.GetMouseButtonUp(0); }
	public Vector3 GetScreenPoint() { return Input.mousePosition; }

	private void Update()
	{
		Vector3 delta = Input.mousePosition - lastPosition;
		MouseIsMove = delta.sqrMagnitude > 0f;
		MouseScreenSpeed = Time.deltaTime > 0f ? (Vector2)(delta / Time.deltaTime) : Vector2.zero;
		lastPosition = Input.mousePosition;
	}
}
