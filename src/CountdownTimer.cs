/// <summary>
/// Plain timer advanced by its owner (TimerUpdate each frame). While running it reports the
/// elapsed time through OnTimeChange; when the elapsed time reaches the maximum it reports the
/// maximum once more, stops and calls OnTimeUp.
/// </summary>
public class CountdownTimer
{
    public TimeChangeHandler OnTimeChange;

    public TimeUpHandler OnTimeUp;

    private float maxTime;

    private float elapsed;

    private bool isRunning;

    /// <summary>
    /// Restarts from zero; start false leaves the timer stopped.
    /// </summary>
    public void SetTimerStart(float max, bool start)
    {
        maxTime = max;
        elapsed = 0f;
        isRunning = start;
    }

    public void TimerUpdate(float deltaTime)
    {
        if (!isRunning)
        {
            return;
        }
        elapsed += deltaTime;
        if (elapsed >= maxTime)
        {
            elapsed = maxTime;
            isRunning = false;
        }
        if (OnTimeChange != null)
        {
            OnTimeChange(elapsed);
        }
        if (!isRunning && OnTimeUp != null)
        {
            OnTimeUp();
        }
    }
}
