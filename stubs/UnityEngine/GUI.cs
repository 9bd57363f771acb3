// Stand-in for the Unity engine (UnityEngine): immediate-mode GUI, plain; nothing is drawn, controls return their inputs.
namespace UnityEngine
{
	public enum TextAnchor { UpperLeft }

	public class GUIStyle
	{
		public GUIStyle() { }
		public string name { get; set; } = "";
		public int fontSize { get; set; }
		public TextAnchor alignment { get; set; }
		public bool wordWrap { get; set; }
	}

	public class GUISkin : Object
	{
		readonly System.Collections.Generic.Dictionary<string, GUIStyle> styles = new System.Collections.Generic.Dictionary<string, GUIStyle>();
		public GUIStyle GetStyle(string name) { if (!styles.TryGetValue(name, out var s)) styles[name] = s = new GUIStyle { name = name }; return s; }
	}

	public static class GUI
	{
		public static GUISkin skin { get; set; } = new GUISkin();
		public static void Label(Rect r, string text) { }
		public static void Label(Rect r, string text, GUIStyle style) { }
	}
}
// ArmsRace only imports this namespace; a type must stand in it for the import to resolve across assemblies.
namespace UnityEngine.UI { internal static class NamespaceAnchor { } }
