// Stand-in for the Unity engine (UnityEngine): immediate-mode GUI, plain; nothing is drawn, controls return their inputs.
namespace UnityEngine
{
	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
	public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }

	public class GUIStyleState { public Color textColor { get; set; } = Color.black; public Texture2D background { get; set; } }

	public class GUIStyle
	{
		public GUIStyle() { }
		public GUIStyle(GUIStyle other) { if (other != null) { name = other.name; fontSize = other.fontSize; fontStyle = other.fontStyle; alignment = other.alignment; wordWrap = other.wordWrap; normal = new GUIStyleState { textColor = other.normal.textColor, background = other.normal.background }; } }
		public string name { get; set; } = "";
		public int fontSize { get; set; }
		public FontStyle fontStyle { get; set; }
		public TextAnchor alignment { get; set; }
		public bool wordWrap { get; set; }
		public GUIStyleState normal { get; set; } = new GUIStyleState();
		public static GUIStyle none => new GUIStyle();
	}

	public class GUIContent
	{
		public string text { get; set; } = "";
		public Texture image { get; set; }
		public string tooltip { get; set; } = "";
		public GUIContent() { }
		public GUIContent(string text) { this.text = text; }
		public GUIContent(Texture image) { this.image = image; }
		public static GUIContent none => new GUIContent();
	}

	public class GUISkin : Object
	{
		readonly System.Collections.Generic.Dictionary<string, GUIStyle> styles = new System.Collections.Generic.Dictionary<string, GUIStyle>();
		public GUIStyle GetStyle(string name) { if (!styles.TryGetValue(name, out var s)) styles[name] = s = new GUIStyle { name = name }; return s; }
		public GUIStyle label => GetStyle("label");
		public GUIStyle button => GetStyle("button");
		public GUIStyle box => GetStyle("box");
	}

	public static class GUI
	{
		public static GUISkin skin { get; set; } = new GUISkin();
		public static Color color { get; set; } = Color.white;
		public static Color contentColor { get; set; } = Color.white;
		public static Color backgroundColor { get; set; } = Color.white;
		public static bool enabled { get; set; } = true;
		public static int depth { get; set; }
		public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;
		public static void Label(Rect r, string text) { }
		public static void Label(Rect r, string text, GUIStyle style) { }
		public static void Label(Rect r, GUIContent c) { }
		public static void Label(Rect r, GUIContent c, GUIStyle style) { }
		public static void Box(Rect r, string text) { }
		public static bool Button(Rect r, string text) => false;
		public static void DrawTexture(Rect r, Texture t) { }
		public static string TextField(Rect r, string text) => text;
	}
}
// ArmsRace only imports this namespace; a type must stand in it for the import to resolve across assemblies.
namespace UnityEngine.UI { internal static class NamespaceAnchor { } }
