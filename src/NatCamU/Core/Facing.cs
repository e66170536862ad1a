/*
 * Which camera to use, rear (0) or front (1), stored as a byte.
 */
using NatCamU.Core.Utilities;

namespace NatCamU.Core {
	using Doc = CoreDoc;

	[Doc(42)] public enum Facing : byte {
		[Doc(43)] Rear = 0,
		[Doc(44)] Front = 1
	}
}
