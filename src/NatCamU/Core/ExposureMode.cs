/*
 * Camera exposure modes stored as a byte: automatic exposure (0) or locked (1).
 */
using NatCamU.Core.Utilities;

namespace NatCamU.Core {
    using Doc = CoreDoc;

    [Doc(39)] public enum ExposureMode : byte {
        [Doc(40)] AutoExpose = 0,
        [Doc(41)] Locked = 1
    }
}
