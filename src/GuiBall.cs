using UnityEngine;

/// <summary>
/// The ball shown as the one to hit next in 9-ball.
/// </summary>
[RequireComponent(typeof(Renderer))]
public class GuiBall : MonoBehaviour
{
	public int id;
}
