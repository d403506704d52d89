// Stands in for the Unity engine.
namespace UnityEngine
{
	/// <summary>Immediate-mode GUI: nothing is drawn here and nothing is pressed; fields return what they were given.</summary>
	public static class GUI
	{
		public static GUISkin skin { get; } = new GUISkin();
		public static Color color { get; set; } = Color.white;
		public static void Box(Rect position, string text) { }
		public static void Label(Rect position, string text) { }
		public static bool Button(Rect position, string text) { return false; }
		public static bool Toggle(Rect position, bool value, string text, GUIStyle style) { return value; }
	}

	public static class GUILayout
	{
		public static void BeginArea(Rect screenRect) { }
		public static void EndArea() { }
		public static void BeginHorizontal() { }
		public static void EndHorizontal() { }
		public static void BeginVertical() { }
		public static void EndVertical() { }
		public static Vector2 BeginScrollView(Vector2 scrollPosition) { return scrollPosition; }
		public static void EndScrollView() { }
		public static void FlexibleSpace() { }
		public static bool Button(string text) { return false; }
		public static void Label(string text) { }
		public static int SelectionGrid(int selected, string[] texts, int xCount) { return selected; }
		public static string TextArea(string text) { return text; }
		public static string TextField(string text) { return text; }
	}

	public class GUIStyle
	{
		public Font font { get; set; }
		/// <summary>The size of a one-line text at the default 12-pixel font.</summary>
		public Vector2 CalcSize(GUIContent content) { return new Vector2((content.text ?? "").Length * 7.2f, 14.4f); }
	}

	public class GUISkin : Object
	{
		public GUIStyle button { get; } = new GUIStyle();
	}

	public class GUIContent
	{
		public GUIContent() { }
		public GUIContent(string text) { this.text = text; }
		public string text { get; set; }
		public Texture image { get; set; }
	}

	/// <summary>The system clipboard, empty here: Paste puts its text into content.</summary>
	public class TextEditor
	{
		public GUIContent content { get; } = new GUIContent("");
		public bool Paste() { content.text = ""; return false; }
	}
}
