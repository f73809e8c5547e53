using UnityEngine;

/// <summary>
/// Where the cue strikes the cue ball, for spin: a point within radius of the ball's centre.
/// </summary>
public class BallPivotController : MonoBehaviour
{
	public float radius = 1f;

	[SerializeField]
	private CueController cueController;

	/// <summary>
	/// Back to the centre.
	/// </summary>
	public void Reset()
	{
		transform.localPosition = new Vector3(0f, 0f, transform.localPosition.z);
	}

	/// <summary>
	/// Moves the point, kept on the ball's face, and turns the cue to it.
	/// </summary>
	public void SetPivot(float x, float y)
	{
		Vector2 point = new Vector2(x, y);
		if (point.magnitude > radius)
		{
			point = point / point.magnitude * radius;
		}
		transform.localPosition = new Vector3(point.x, point.y, transform.localPosition.z);
		cueController.OnControlCue();
	}
}
