using UnityEngine;

/// <summary>
/// Copies the camera's rotation every frame so this object always faces the same way as the camera.
/// </summary>
public class NgBoard : MonoBehaviour
{
    [SerializeField]
    private Camera targetCamera;

    // Update is called once per frame
    void Update()
    {
        RotationUpdate();
    }

    public void RotationUpdate()
    {
        transform.rotation = targetCamera.transform.rotation;
    }
}
