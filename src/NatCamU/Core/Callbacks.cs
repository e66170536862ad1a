/*
 * Delegate types for preview events and for receiving a captured photo with its orientation.
 */
using UnityEngine;
using NatCamU.Core.Utilities;

namespace NatCamU.Core {
    using Doc = CoreDoc;

    [Doc(37)] public delegate void PreviewCallback ();
    [Doc(38)] public delegate void PhotoCallback (Texture2D photo, Orientation orientation);
}
