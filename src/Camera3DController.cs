using UnityEngine;

/// <summary>
/// The 3D camera's rig.
/// </summary>
public class Camera3DController : MonoBehaviour
{
}
