/// <summary>
/// Interpolation helpers.
/// </summary>
public static class Mathfx
{
    /// <summary>
    /// Linear interpolation: value 0 gives start, 1 gives end.
    /// </summary>
    public static float Lerp(float start, float end, float value)
    {
        return ((1.0f - value) * start) + (value * end);
    }
}
