using UnityEngine;

/// <summary>
/// Turns a ring about its local up axis. rotationType 0 stands still (the first level's fixed
/// stages); 1 to 4 (easy to expert) turn one full circle per rotationDuration seconds, faster and
/// with a stronger speed swing at each step.
/// </summary>
public class RingBase : MonoBehaviour
{
    // Per rotationType: speed factor and how far the speed swings around it over one turn.
    private static readonly float[] SpeedFactor = { 0f, 1f, 1.2f, 1.4f, 1.6f };
    private static readonly float[] SpeedSwing = { 0f, 0f, 0.3f, 0.6f, 1f };
    // Share of the regular speed while the big shot gathers.
    private const float SlowFactor = 0.2f;

    private int rotationType;
    private float period;
    private float direction = 1f;
    private float turnTime;
    private float speedScale = 1f;
    private bool isRotating;
    private bool isPaused;

    public void StartRotatation(int rotationType, int rotationDuration)
    {
        this.rotationType = Mathf.Clamp(rotationType, 0, SpeedFactor.Length - 1);
        period = rotationDuration > 0 ? rotationDuration : 10f;
        // From medium on, each ring picks its own direction.
        direction = (this.rotationType >= 2 && Random.Range(0, 2) == 0) ? -1f : 1f;
        turnTime = 0f;
        speedScale = 1f;
        isPaused = false;
        isRotating = this.rotationType > 0;
    }

    /// <summary>
    /// Pattern test scene: turns the ring even when the pattern's type is the fixed 0.
    /// </summary>
    public void TestRotatation(int rotationType, int rotationDuration)
    {
        StartRotatation(Mathf.Max(1, rotationType), rotationDuration);
    }

    public void StopRotation()
    {
        isRotating = false;
    }

    public void PauseRotation()
    {
        isPaused = true;
    }

    public void PlayRotation()
    {
        isPaused = false;
    }

    public void SlowRotation()
    {
        speedScale = SlowFactor;
    }

    public void RegularRotation()
    {
        speedScale = 1f;
    }

    protected void Update()
    {
        if (!isRotating || isPaused)
        {
            return;
        }
        turnTime += Time.deltaTime;
        float swing = 1f + SpeedSwing[rotationType] * Mathf.Sin(turnTime * 2f * Mathf.PI / period);
        float degrees = direction * 360f / period * SpeedFactor[rotationType] * swing * speedScale * Time.deltaTime;
        transform.localRotation = transform.localRotation * Quaternion.Euler(0f, degrees, 0f);
    }
}
