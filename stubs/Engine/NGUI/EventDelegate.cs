// Stand-in for NGUI: EventDelegate, a callback kept in a list (tween finish, popup list change).
using System.Collections.Generic;

public class EventDelegate
{
	public delegate void Callback();

	Callback mCallback;
	bool mOneShot;

	public EventDelegate(Callback call) { mCallback = call; }

	public static EventDelegate Add(List<EventDelegate> list, Callback callback) { return Add(list, callback, false); }

	// A one-shot delegate is removed from the list when it has run.
	public static EventDelegate Add(List<EventDelegate> list, Callback callback, bool oneShot)
	{
		if (list == null || callback == null) return null;
		foreach (EventDelegate d in list)
			if (d.mCallback == callback) return d;
		EventDelegate del = new EventDelegate(callback);
		del.mOneShot = oneShot;
		list.Add(del);
		return del;
	}

	public static void Set(List<EventDelegate> list, Callback callback)
	{
		if (list == null) return;
		list.Clear();
		Add(list, callback);
	}

	public static void Execute(List<EventDelegate> list)
	{
		if (list == null) return;
		foreach (EventDelegate d in list.ToArray())
		{
			if (d.mOneShot) list.Remove(d);
			if (d.mCallback != null) d.mCallback();
		}
	}
}
