/*
 * Frame rate presets with values 15, 30, 60, 120 and 240, each fitting within a byte.
 */
using NatCamU.Core.Utilities;

namespace NatCamU.Core {
	using Doc = CoreDoc;

	[Doc(55)] public enum FrameratePreset : byte {
		[Doc(56)] Default = 30,
		[Doc(57)] Smooth = 60,
		[Doc(58)] SlowMotion = 120,
		[Doc(59)] HighestFramerate = 240,
		[Doc(60)] LowestFramerate = 15
	}
}
