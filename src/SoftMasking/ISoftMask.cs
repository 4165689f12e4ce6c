using UnityEngine;

namespace SoftMasking
{
    // Soft mask interface provides members used for materials replacement.
    public interface ISoftMask
    {
        // Is soft mask automatically updates children masked state.
        bool isAlive { get; }

        // Is soft masking enabled?
        bool isMaskingEnabled { get; }

        // Gets replacement for specified material.
        Material GetReplacement(Material original);

        // Releases previously acquired material replacement.
        void ReleaseReplacement(Material replacement);

        // Updates masked flag for all children of specified transform.
        void UpdateTransformChildren(Transform transform);
    }
}
