/*
 * Rotations take values 0 to 3, and Mirror (8) is a separate bit, so a mirrored 90 rotation is 9.
 */
using System;
using NatCamU.Core.Utilities;

namespace NatCamU.Core {

	using Doc = ExtDoc;

	[Doc(123), Flags] public enum Orientation : byte {
		[Doc(124)] Rotation_0 = 0, [Doc(125)] Rotation_90 = 1,
		[Doc(126)] Rotation_180 = 2, [Doc(127)] Rotation_270 = 3, Mirror = 8
	}
}
