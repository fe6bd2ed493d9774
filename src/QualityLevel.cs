/// <summary>
/// Device rating; the values are 100 apart, so QualityManager can step one level down by
/// subtracting 100.
/// </summary>
public enum QualityLevel
{
    Worst = 0,
    Low = 100,
    Medium = 200,
    High = 300
}
