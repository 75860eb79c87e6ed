/*
 * Serializable shader mode for the movie clip player: normal or gray.
 */
using System;

namespace Obnedor
{
	[Serializable]
	public enum SwfMovieClipPlayerShader
	{
		Normal,
		Gray
	}
}
