/*
 * Counts frames each Update and, once at least half a second has passed, sets fps to frames per
 * elapsed second.
 */
using UnityEngine;

/// <summary>
/// Measures the frame rate over half-second intervals.
/// </summary>
public class FPSCounter : MonoBehaviour
{
    private const float eUpdateInterval = 0.5f;

    public float fps = 0f;

    private int frames = 0;
    private float timer = 0f;

    private void Update()
    {
        ++frames;
        timer += Time.deltaTime;
        if (timer >= eUpdateInterval)
        {
            // For example, 31 frames over 0.52 s gives 59.6.
            fps = frames / timer;
            frames = 0;
            timer = 0f;
        }
    }
}
