/*
 * Preview scaling choices coded 0 to 5, from no scaling up to filling the screen.
 */
using NatCamU.Core.Utilities;

namespace NatCamU.Core {
	using Doc = CoreDoc;

	[Doc(179)] public enum ScaleMode : byte {
		[Doc(184)] None = 0, [Doc(181)] AdjustWidth = 1,
		[Doc(180)] AdjustHeight = 2, Letterbox = 3,
		[Doc(182)] FillView = 4, [Doc(183)] FillScreen = 5
	}
}
