/*
 * Shows a progress value from 0 to 1 by scaling one axis of a fill transform against the scale
 * that fill had when first seen.
 */
using UnityEngine;

namespace MelriRia
{
    public enum Orientation
    {
        HORIZONTAL,
        VERTICAL
    }

    // A bar whose fill grows with progress (0..1) along its orientation, by scaling the fill object.
    public class ProgressBar : MonoBehaviour
    {
        public Transform fill;
        public Orientation orientation = Orientation.HORIZONTAL;

        private float innerProgress;
        /// <summary>
        /// The fill's authored scale, captured once, serves as the 100% reference; hasFullScale
        /// keeps later, shrunk scales from replacing it.
        /// </summary>
        private Vector3 fullScale;
        private bool hasFullScale;

        public float progress
        {
            get
            {
                return innerProgress;
            }
            set
            {
                // Out-of-range values are clamped: 1.5 shows a full bar and -0.2 an empty one.
                innerProgress = Mathf.Clamp01(value);
                UpdateFill();
            }
        }

        void Awake()
        {
            CaptureFullScale();
            UpdateFill();
        }

        private void CaptureFullScale()
        {
            if (!hasFullScale && fill != null)
            {
                fullScale = fill.localScale;
                hasFullScale = true;
            }
        }

        private void UpdateFill()
        {
            // Capturing here as well covers a setter called before Awake, or a fill assigned after
            // it.
            CaptureFullScale();
            if (fill == null)
            {
                return;
            }
            Vector3 scale = fullScale;
            if (orientation == Orientation.VERTICAL)
            {
                // Only the chosen axis shrinks; e.g. a full scale of (2,1,1) at 0.25 horizontal
                // becomes (0.5,1,1).
                scale.y = fullScale.y * innerProgress;
            }
            else
            {
                scale.x = fullScale.x * innerProgress;
            }
            fill.localScale = scale;
        }
    }
}
