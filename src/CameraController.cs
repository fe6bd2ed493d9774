using UnityEngine;

/// <summary>
/// Camera of the failure effect, on only while the effect plays.
/// </summary>
public class CameraController : Singleton<CameraController>
{
    public void EnableCamera()
    {
        GetComponent<Camera>().enabled = true;
    }

    public void DisableCamera()
    {
        GetComponent<Camera>().enabled = false;
    }
}
