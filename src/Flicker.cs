using System;
using System.Collections.Generic;

/// <summary>
/// フリック操作の通知.
/// Register sets the one action for a direction, replacing any before it; Dispatch runs it.
/// </summary>
public static class Flicker
{
	public enum Direction
	{
		Up,
		Down,
		NoMove,	// タップ
	}

	private static Dictionary<Direction, Action> actions = new Dictionary<Direction, Action>();

	public static void Register(Direction direction, Action action)
	{
		actions[direction] = action;
	}

	public static void Dispatch(Direction direction)
	{
		Action action;
		if (actions.TryGetValue(direction, out action) && action != null)
		{
			action();
		}
	}
}
