using UnityEngine;

/// <summary>
/// Spins its object around the up axis while AnimEnabled is on. Coins add it, and their
/// CoinAnimHandler switches it on one coin after the other.
/// </summary>
public class BasicAnimator : MonoBehaviour
{
    private const float eRotationSpeed = 180f;

    private bool animEnabled = false;
    public bool AnimEnabled
    {
        get { return animEnabled; }
        set { animEnabled = value; }
    }

    private void Update()
    {
        if (animEnabled)
        {
            transform.Rotate(0, eRotationSpeed * Time.deltaTime, 0);
        }
    }
}
