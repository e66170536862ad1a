/*
 * A plain off or on value stored as a byte, 0 or 1.
 */
using NatCamU.Core.Utilities;

namespace NatCamU.Core {
	using Doc = CoreDoc;

	[Doc(67)] public enum Switch : byte {
		[Doc(68)] Off = 0,
		[Doc(69)] On = 1
	}
}
