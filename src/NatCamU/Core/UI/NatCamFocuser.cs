/*
 * A UI graphic that turns pointer releases into camera focus requests while tracking is on. Start
 * sets tap-to-focus plus autofocus. StartTracking applies a mode and enables tracking, and
 * StopTracking disables it.
 */
using UnityEngine;
using UnityEngine.UI;
using NatCamU.Core;
using NatCamU.Core.Utilities;
using UnityEngine.EventSystems;

namespace NatCamU.Core.UI {

    [RequireComponent(typeof(EventTrigger))]
    [RequireComponent(typeof(Graphic))]
    public sealed class NatCamFocuser : MonoBehaviour, IPointerUpHandler {

        #region --Op vars--

        private bool track; // Track Control
        /// <summary>
        /// The parameterless StartTracking reuses this mode, which is the last one applied.
        /// </summary>
        private FocusMode focusMode = (FocusMode.TapToFocus | FocusMode.AutoFocus);

        #endregion
        #region --Operations--

        private void Start () {
            NatCam.Camera.FocusMode = (FocusMode.TapToFocus | FocusMode.AutoFocus);
        }

        public void StartTracking () {
            StartTracking(focusMode);
        }

        public void StartTracking (FocusMode focusMode) {
            // Without a camera, tracking stays off and the mode is left unchanged.
            if (!NatCam.Camera)
                return;
            this.focusMode = NatCam.Camera.FocusMode = focusMode;
            track = true;
        }

        public void StopTracking () {
            track = false;
        }

        void IPointerUpHandler.OnPointerUp (PointerEventData eventData) {
            if (track && NatCam.Camera)
                NatCam.Camera.SetFocus(Camera.main.ScreenToViewportPoint(eventData.pressPosition));
        }
        #endregion
    }
}
