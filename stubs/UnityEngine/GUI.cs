// Stands in for the Unity engine.
namespace UnityEngine
{
	/// <summary>
	/// Immediate-mode GUI: what a frame's OnGUI calls draw is printed when it differs from the last frame's. A button drawn
	/// with the label the host pressed, or with its row's label before it ("Energy in 5 sec"), reports one click; the
	/// next text field drawn after the host typed returns the typed text.
	/// </summary>
	public static class GUI
	{
		internal static string s_pressed, s_typed, s_row, s_lastDrawn = "";
		internal static bool s_inRow;
		private static readonly System.Text.StringBuilder s_drawn = new System.Text.StringBuilder();

		public static GUISkin skin { get; } = new GUISkin();
		public static Color color { get; set; } = Color.white;
		public static void Box(Rect position, string text) { if (!string.IsNullOrEmpty(text)) Draw(text); }
		public static void Label(Rect position, string text) { Draw(text); }
		public static bool Button(Rect position, string text) { return Clicked(text); }
		public static bool Toggle(Rect position, bool value, string text, GUIStyle style) { return Clicked(text) ? !value : value; }

		/// <summary>The host presses the button with this label (one click).</summary>
		public static void Press(string label) { s_pressed = label; }
		/// <summary>The host types this text into the next text field drawn.</summary>
		public static void Type(string text) { s_typed = text; }
		/// <summary>Forgets a press no button took; true if there was one.</summary>
		public static bool DropPress() { bool had = s_pressed != null; s_pressed = null; return had; }

		internal static void Draw(string item) { s_drawn.Append(s_drawn.Length > 0 ? " " : "").Append(item); }

		internal static bool Clicked(string text, string mark = "")
		{
			Draw("[" + mark + text + "]");
			if (s_pressed == null || (s_pressed != text && s_pressed != s_row + " " + text)) return false;
			s_pressed = null;
			return true;
		}

		internal static string Field(string text)
		{
			if (s_typed != null) { text = s_typed; s_typed = null; }
			Draw("{" + text + "}");
			return text;
		}

		internal static void EndFrame()
		{
			string drawn = s_drawn.ToString();
			s_drawn.Clear();
			if (drawn != s_lastDrawn && drawn.Length > 0) System.Console.WriteLine("[GUI] " + drawn);
			s_lastDrawn = drawn;
		}
	}

	public static class GUILayout
	{
		public static void BeginArea(Rect screenRect) { }
		public static void EndArea() { }
		public static void BeginHorizontal() { GUI.s_inRow = true; GUI.s_row = null; }
		public static void EndHorizontal() { GUI.s_inRow = false; GUI.s_row = null; }
		public static void BeginVertical() { }
		public static void EndVertical() { }
		public static Vector2 BeginScrollView(Vector2 scrollPosition) { return scrollPosition; }
		public static void EndScrollView() { }
		public static void FlexibleSpace() { }
		public static bool Button(string text) { return GUI.Clicked(text); }
		public static void Label(string text) { GUI.Draw(text); if (GUI.s_inRow) GUI.s_row = text; }
		public static int SelectionGrid(int selected, string[] texts, int xCount)
		{
			int chosen = selected;
			for (int i = 0; i < texts.Length; i++) if (GUI.Clicked(texts[i], i == selected ? "*" : "")) chosen = i;
			return chosen;
		}
		public static string TextArea(string text) { return GUI.Field(text); }
		public static string TextField(string text) { return GUI.Field(text); }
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
