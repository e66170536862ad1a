/*
 * Named resolution presets stored as byte codes 0 to 4; the codes are identifiers, not sizes.
 */
using NatCamU.Core.Utilities;

namespace NatCamU.Core {
    using Doc = CoreDoc;

    [Doc(61)] public enum ResolutionPreset : byte {
        [Doc(62)] HD = 0,
        [Doc(63)] FullHD = 1,
        [Doc(64)] HighestResolution = 2,
        [Doc(65)] MediumResolution = 3,
        [Doc(66)] LowestResolution = 4
    }
}
