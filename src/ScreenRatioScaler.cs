/*
 * Scales this object to width/height times 1920/1080, clamped to at most 1, and reapplies the
 * scale on each screen resize.
 */
using UnityEngine;

public class ScreenRatioScaler : MonoBehaviour
{

    private const float ScreenRatio = 1920f / 1080f;
    void Awake()
    {
        // A 1080x1920 portrait screen gives 0.5625 × 1.778 = 1, while narrower screens shrink
        // below 1.
        transform.localScale = Vector3.one * Mathf.Clamp01((float)Screen.width / Screen.height * ScreenRatio);
        ScreenResizeNotifier.onScreenResize += ApplyScale;
    }

    void OnDestroy()
    {
        ScreenResizeNotifier.onScreenResize -= ApplyScale;
    }

    void ApplyScale()
    {
        transform.localScale = Vector3.one * Mathf.Clamp01((float)Screen.width / Screen.height * ScreenRatio);
    }
}
