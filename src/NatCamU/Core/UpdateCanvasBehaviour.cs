using UnityEngine;

namespace NatCamU.Core
{
    /// <summary>
    /// Update canvas behaviour.
    /// </summary>
    public class UpdateCanvasBehaviour : MonoBehaviour
    {
        /// <summary>
        /// The current canvas.
        /// </summary>
        public Canvas CurrentCanvas;

        /// <summary>
        /// Updates the canvas.
        /// </summary>
        /// <param name="planeDistances">Plane distances.</param>
        public void UpdateCanvas(float planeDistances)
        {
            if (CurrentCanvas)
            {
                CurrentCanvas.planeDistance = planeDistances;
            }
        }
    }
}
