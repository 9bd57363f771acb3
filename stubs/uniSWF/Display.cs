// Stand-in for the uniSWF Flash UI renderer (pumpkin.display): plain display tree with named children,
// frames and labels. Clips are blank placeholders; the host describes a symbol's frames with
// MovieClip.RegisterPlaceholder, children the code names are created on first lookup.
using System;
using System.Collections.Generic;
using UnityEngine;
using pumpkin.events;

namespace pumpkin.display
{
	public class DisplayObject : EventDispatcher
	{
		public string name = "";
		public float x, y;
		public float scaleX = 1f, scaleY = 1f;
		public bool visible = true;
		public Color colorTransform = Color.white;
		public DisplayObjectContainer parent { get; internal set; }
		public Stage stage { get { return Stage.instance; } }

		public virtual T getChildByName<T>(string childName) where T : DisplayObject { return null; }

		public Vector2 localToGlobal(Vector2 p)
		{
			for (DisplayObject d = this; d != null && !(d is Stage); d = d.parent) p = new Vector2(d.x + p.x * d.scaleX, d.y + p.y * d.scaleY);
			return p;
		}

		// One engine frame for this object and the ones below it: playhead, then ENTER_FRAME.
		internal virtual void Tick() { if (hasEventListener(CEvent.ENTER_FRAME)) dispatchEvent(new CEvent(CEvent.ENTER_FRAME)); }
	}

	public class DisplayObjectContainer : DisplayObject
	{
		internal readonly List<DisplayObject> children = new List<DisplayObject>();
		public string symbolName { get; internal set; } = "";


		public DisplayObject addChild(DisplayObject d)
		{
			if (d.parent != null) d.parent.removeChild(d);
			children.Add(d);
			d.parent = this;
			return d;
		}

		public DisplayObject removeChild(DisplayObject d)
		{
			if (children.Remove(d)) d.parent = null;
			return d;
		}

		public void removeAllChildren()
		{
			foreach (DisplayObject d in children) d.parent = null;
			children.Clear();
		}

		public DisplayObject getChildByName(string childName)
		{
			return children.Find(c => c.name == childName);
		}

		// A placeholder holds every child the code names: a missing one is made on first lookup.
		public override T getChildByName<T>(string childName)
		{
			DisplayObject d = getChildByName(childName);
			if (d == null)
			{
				d = typeof(T) == typeof(DisplayObject) || typeof(T) == typeof(MovieClip) ? new MovieClip(symbolName + "/" + childName) : (DisplayObject)Activator.CreateInstance(typeof(T));
				d.name = childName;
				addChild(d);
			}
			return d as T;
		}

		internal override void Tick()
		{
			base.Tick();
			foreach (DisplayObject d in children.ToArray()) if (d.parent == this) d.Tick();
		}
	}

	public class Stage : DisplayObjectContainer
	{
		public static Stage instance = new Stage();
		public new float width = 1920f, height = 1080f;
		static Stage() { Engine.Resetting += () => instance = new Stage(); }
	}

	public class MovieClip : DisplayObjectContainer
	{
		class Placeholder { public int frames = 1; public List<KeyValuePair<int, string>> labels = new List<KeyValuePair<int, string>>(); public HashSet<int> stops = new HashSet<int>(); }

		static readonly Dictionary<string, Placeholder> sPlaceholders = new Dictionary<string, Placeholder>();
		static MovieClip() { Engine.Resetting += () => { sPlaceholders.Clear(); frameRate = 30f; }; }

		// Clip frames per second of simulated time, as the SWF files would set it.
		public static float frameRate = 30f;

		// Describes a symbol ("file.swf:Symbol", or "<parent symbol>/<child name>", or a bare child
		// name). Each label is "name", "name@frame" (a label without a frame goes one frame after
		// the previous one) and may end in "!" to stop the playhead when it plays into that frame.
		public static void RegisterPlaceholder(string symbol, params string[] labels) { RegisterPlaceholder(symbol, 0, labels); }

		public static void RegisterPlaceholder(string symbol, int totalFrames, params string[] labels)
		{
			Placeholder p = new Placeholder();
			int f = 0;
			foreach (string l in labels)
			{
				string s = l;
				bool stop = s.EndsWith("!");
				if (stop) s = s.Substring(0, s.Length - 1);
				int at = s.LastIndexOf('@');
				if (at >= 0) { f = int.Parse(s.Substring(at + 1)); s = s.Substring(0, at); } else f++;
				p.labels.Add(new KeyValuePair<int, string>(f, s));
				if (stop) p.stops.Add(f);
				p.frames = Math.Max(p.frames, f);
			}
			p.frames = Math.Max(p.frames, totalFrames);
			sPlaceholders[symbol] = p;
		}

		int mTotal = 1, mFrame = 1;
		List<KeyValuePair<int, string>> mLabels = new List<KeyValuePair<int, string>>();
		HashSet<int> mStops = new HashSet<int>();
		bool mPlaying = true, mEntered = true, mJumped = true;
		public bool looping = true;

		public MovieClip() { }

		public MovieClip(string symbol)
		{
			symbolName = symbol ?? "";
			Placeholder p;
			if (sPlaceholders.TryGetValue(symbolName, out p) || sPlaceholders.TryGetValue(symbolName.Substring(symbolName.LastIndexOf('/') + 1), out p))
			{
				mTotal = p.frames;
				mLabels.AddRange(p.labels);
				mStops.UnionWith(p.stops);
			}
		}

		public int currentFrame { get { return mFrame; } }
		public int totalFrames { get { return mTotal; } }
		public int getTotalFrames() { return mTotal; }
		public bool isPlaying { get { return mPlaying; } }

		public string currentLabel
		{
			get
			{
				string l = null;
				int best = 0;
				foreach (KeyValuePair<int, string> kv in mLabels) if (kv.Key <= mFrame && kv.Key >= best) { best = kv.Key; l = kv.Value; }
				return l;
			}
		}

		public void play() { mPlaying = true; }
		public void stop() { mPlaying = false; }
		public void gotoAndPlay(int frame) { GoTo(frame); mPlaying = true; }
		public void gotoAndStop(int frame) { GoTo(frame); mPlaying = false; }
		public void gotoAndPlay(string label) { GoTo(FrameOf(label)); mPlaying = true; }
		public void gotoAndStop(string label) { GoTo(FrameOf(label)); mPlaying = false; }

		public void playAll() { play(); foreach (DisplayObject d in children) if (d is MovieClip) ((MovieClip)d).playAll(); }
		public void stopAll() { stop(); foreach (DisplayObject d in children) if (d is MovieClip) ((MovieClip)d).stopAll(); }
		public void showOnlyChildWithName(string childName) { foreach (DisplayObject d in children) d.visible = d.name == childName; }

		// A label the placeholder lacks is added as a new last frame, so the code's jumps land somewhere.
		int FrameOf(string label)
		{
			foreach (KeyValuePair<int, string> kv in mLabels) if (kv.Value == label) return kv.Key;
			mLabels.Add(new KeyValuePair<int, string>(++mTotal, label));
			return mTotal;
		}

		void GoTo(int frame)
		{
			frame = Math.Max(1, frame);
			if (frame > mTotal) mTotal = frame;
			if (frame != mFrame) mEntered = true;
			mFrame = frame;
			mJumped = true;
		}

		internal override void Tick()
		{
			if (mJumped) mJumped = false;
			else if (mPlaying)
			{
				if (mFrame < mTotal) { mFrame++; mEntered = true; }
				else if (looping) { if (mTotal > 1) { mFrame = 1; mEntered = true; } }
				else mPlaying = false;
			}
			if (mEntered && mStops.Contains(mFrame)) mPlaying = false;
			mEntered = false;
			base.Tick();
		}
	}
}

namespace pumpkin.text
{
	public class TextField : pumpkin.display.DisplayObject
	{
		public string text = "";
	}
}

namespace pumpkin.swf
{
	public static class TextureManager
	{
		public static Shader baseBitmapShader;
		static TextureManager() { Engine.Resetting += () => baseBitmapShader = null; }
	}
}
