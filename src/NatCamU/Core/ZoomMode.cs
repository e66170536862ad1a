/*
 * Flags for digital zoom (1) and optical zoom (2); together they make 3.
 */
using System;
using NatCamU.Core.Utilities;

namespace NatCamU.Core {

	using Doc = CoreDoc;

	[Doc(185), Flags] public enum ZoomMode : byte {
		[Doc(186)] DigitalZoom = 1 << 0,
		[Doc(187)] OpticalZoom = 1 << 1
	}
}
