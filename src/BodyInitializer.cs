using UnityEngine;

/// <summary>
/// Keeps a ball's rest position and stops its body.
/// </summary>
public class BodyInitializer : MonoBehaviour
{
	public bool ball;
	public Vector3 position;

	/// <summary>
	/// Takes the ball's place as its rest position; the ball now answers to this initializer.
	/// </summary>
	public void InitializeBodies()
	{
		position = transform.position;
		BallController ballController = GetComponent<BallController>();
		if (ball && ballController != null)
		{
			ballController.bodyInitializer = this;
		}
		DeActivate();
	}

	public void DeActivate()
	{
		GetComponent<Rigidbody>().Sleep();
	}

	public void DeActivate(Vector3 position)
	{
		this.position = position;
		transform.position = position;
		DeActivate();
	}
}
