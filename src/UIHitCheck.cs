using UnityEngine;

/// <summary>
/// UI hit test for touches.
/// </summary>
public class UIHitCheck
{
    private const float RayLength = 1000f;

    /// <summary>
    /// True when the screen point lies on a UI widget: a ray from the UI camera hits a collider on
    /// the camera's layer (the active buttons' box colliders).
    /// </summary>
    public static bool IsCurPointOverUI(Vector3 screenPoint)
    {
        Camera uiCamera = ScreenResizeNotifier.currentCamera;
        if (uiCamera == null)
        {
            return false;
        }
        Ray ray = uiCamera.ScreenPointToRay(screenPoint);
        RaycastHit hit;
        return Physics.Raycast(ray.origin, ray.direction, out hit, RayLength, 1 << uiCamera.gameObject.layer);
    }
}
