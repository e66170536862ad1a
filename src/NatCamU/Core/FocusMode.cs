/*
 * Flags focus modes: SoftFocus (6) carries the AutoFocus bit (2), and MacroFocus (14) contains
 * SoftFocus.
 */
using System;
using NatCamU.Core.Utilities;

namespace NatCamU.Core {

	using Doc = CoreDoc;

	[Doc(49), Flags] public enum FocusMode : byte {
		[Doc(50)] Off = 0,
		[Doc(51)] TapToFocus = 1,
		[Doc(52)] AutoFocus = 2,
		[Doc(53, 1)] SoftFocus = 6,
		[Doc(54, 2)] MacroFocus = 14
	}
}
