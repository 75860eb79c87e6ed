/*
 * Combinable bit flags for request errors; All (0x377) is exactly every named flag OR-ed together.
 */
using System;

namespace Obnedor
{
	[Flags]
	public enum MFRequestErrorType
	{
		Non = 0,
		Http = 1,
		SunServer = 2,
		AppVersion = 4,
		ResourceVersion = 0x10,
		InvalidJSON = 0x20,
		Abort = 0x40,
		Maintenance = 0x100,
		NotConnect = 0x200,
		All = 0x377
	}
}
