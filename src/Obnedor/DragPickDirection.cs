/*
 * Axis a drag may pick along, serializable so Unity can store it.
 */
using System;
using UnityEngine;

namespace Obnedor
{
	[Serializable]
	public enum DragPickDirection
	{
		NON = 0,
		VERTICAL,
		HORIZON
	}
}
