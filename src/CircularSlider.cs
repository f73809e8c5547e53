using UnityEngine;

/// <summary>
/// A dial turned around its centre, in degrees.
/// </summary>
public class CircularSlider : MonoBehaviour
{
	public float angle;

	public void ReStart()
	{
		angle = 0f;
		transform.localEulerAngles = Vector3.zero;
	}
}
