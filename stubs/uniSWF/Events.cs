// Stand-in for the uniSWF Flash UI renderer (pumpkin.events): plain event dispatching by type name.
using System.Collections.Generic;

namespace pumpkin.events
{
	public delegate void EventCallback(CEvent e);

	public class CEvent
	{
		public const string ENTER_FRAME = "enterFrame";
		public string type;
		public object target;
		public object currentTarget;
		public CEvent(string type) { this.type = type; }
	}

	public class EventDispatcher
	{
		private static bool __crop_b;
		private Dictionary<string, List<EventCallback>> mListeners;

		public void addEventListener(string type, EventCallback fn)
		{
			if (mListeners == null) mListeners = new Dictionary<string, List<EventCallback>>();
			List<EventCallback> l;
			if (!mListeners.TryGetValue(type, out l)) mListeners[type] = l = new List<EventCallback>();
			if (!l.Contains(fn)) l.Add(fn);
		}

		public void removeEventListener(string type, EventCallback fn)
		{
			List<EventCallback> l;
			if (mListeners != null && mListeners.TryGetValue(type, out l)) l.Remove(fn);
		}

		public void removeAllEventListeners(string type)
		{
			if (mListeners != null) mListeners.Remove(type);
		}

		public bool hasEventListener(string type)
		{
			List<EventCallback> l;
			return mListeners != null && mListeners.TryGetValue(type, out l) && l.Count > 0;
		}

		public bool dispatchEvent(CEvent e)
		{
			List<EventCallback> l;
			if (mListeners == null || !mListeners.TryGetValue(e.type, out l) || l.Count == 0) return false;
			if (e.target == null) e.target = this;
			e.currentTarget = this;
			foreach (EventCallback fn in l.ToArray()) if (l.Contains(fn)) fn(e);
			return true;
		}
	}

	public class FrameScriptEventDispatcher : EventDispatcher
	{
		private static bool __crop_b;
	}
}

namespace pumpkin.geom
{
	public struct Point
	{
		public float x, y;
		public Point(float x, float y) { this.x = x; this.y = y; }
	}
}
