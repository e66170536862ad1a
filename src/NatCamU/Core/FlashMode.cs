/*
 * Flash settings auto, on and off, stored as byte values 0 to 2.
 */
using NatCamU.Core.Utilities;

namespace NatCamU.Core {
	using Doc = CoreDoc;

	[Doc(45)] public enum FlashMode : byte {
		[Doc(46)] Auto = 0,
		[Doc(47)] On = 1,
		[Doc(48)] Off = 2
	}
}
