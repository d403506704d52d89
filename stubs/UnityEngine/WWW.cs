// Stands in for the Unity engine.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
	/// <summary>
	/// A file:// address reads the file; the report server's and the app-request delete script's addresses reach their
	/// stand-ins; any other address prints the request and fails at once, as on a phone with no network.
	/// </summary>
	public class WWW
	{
		private readonly byte[] m_bytes = new byte[0];
		private readonly string m_error;
		private readonly bool m_isFile;

		public WWW(string url) : this(url, (WWWForm)null) { }
		public WWW(string url, WWWForm form)
		{
			if (url != null && url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
			{
				string path = Uri.UnescapeDataString(url.Substring("file://".Length));
				m_isFile = true;
				if (File.Exists(path)) m_bytes = File.ReadAllBytes(path);
				else m_error = "Couldn't open file " + path;
				return;
			}
			string answer = url == null ? null : ReportServer.ReportServer.Answer(url, form) ?? (form == null ? Facebook.DeleteRequestScript.Answer(url) : null);
			if (answer != null) { m_bytes = Encoding.UTF8.GetBytes(answer); return; }
			StringBuilder sb = new StringBuilder("[WWW] " + (form == null ? "GET " : "POST ") + url);
			if (form != null)
				foreach (KeyValuePair<string, string> field in form.m_fields) sb.Append("\n    " + field.Key + " = " + field.Value);
			Console.WriteLine(sb.ToString());
			m_error = "Could not resolve host: no network connection";
		}

		public bool isDone { get { return true; } }
		public float progress { get { return 1f; } }
		public string error { get { return m_error; } }
		public byte[] bytes { get { return m_bytes; } }
		public string text { get { return Encoding.UTF8.GetString(m_bytes); } }
		public Texture2D texture { get { return m_error == null ? new Texture2D(1, 1) : null; } }
		/// <summary>A read file stands for a bundle (its contents are not looked into); nothing else gives one.</summary>
		public AssetBundle assetBundle { get { return m_error == null && m_isFile ? new AssetBundle() : null; } }

		public void LoadImageIntoTexture(Texture2D tex) { }

		public static string EscapeURL(string s) { return Uri.EscapeDataString(s ?? ""); }
		public static WWW LoadFromCacheOrDownload(string url, int version) { return new WWW(url); }
	}

	public class WWWForm
	{
		internal readonly List<KeyValuePair<string, string>> m_fields = new List<KeyValuePair<string, string>>();
		public void AddField(string fieldName, string value) { m_fields.Add(new KeyValuePair<string, string>(fieldName, value)); }
	}
}
