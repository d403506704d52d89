// Stands in for the Unity engine.
using System;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
	/// <summary>Loads from the Resources folder next to the program (src/Resources copied to the output).</summary>
	public static class Resources
	{
		private static readonly string[] TextExtensions = { ".xml", ".txt", ".json", ".bytes", ".csv", ".html", ".htm", ".yaml" };

		public static string Root { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

		public static Object Load(string path) { return Load(path, null); }
		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

		/// <summary>
		/// Text files become a TextAsset; other files a blank object of the asked type named after the path. A path with no
		/// file, loaded as no type or as a GameObject, is a prefab whose art is not shipped: a blank model with a collider, as a
		/// designer makes it, kept out of the scene until instantiated. Otherwise null when no file.
		/// </summary>
		public static Object Load(string path, Type type)
		{
			string file = FindFile(path);
			if (file == null && (type == null || type == typeof(GameObject)))
			{
				GameObject model = new GameObject(Path.GetFileName(path));
				model.AddComponent<BoxCollider>();
				Engine.Unregister(model);
				return model;
			}
			if (file == null) return null;
			string ext = Path.GetExtension(file).ToLowerInvariant();
			if ((type == null || type.IsAssignableFrom(typeof(TextAsset))) && TextExtensions.Contains(ext))
				return new TextAsset(File.ReadAllBytes(file)) { name = Path.GetFileNameWithoutExtension(file) };
			if (type == null) type = ext == ".png" || ext == ".jpg" ? typeof(Texture2D) : typeof(Object);
			if (type.IsAbstract || !typeof(Object).IsAssignableFrom(type)) return null;
			Object blank = (Object)Activator.CreateInstance(type, true);
			blank.name = Path.GetFileName(path);
			return blank;
		}

		private static string FindFile(string path)
		{
			string full = Path.Combine(Root, path.Replace('\\', '/'));
			string dir = Path.GetDirectoryName(full);
			if (!Directory.Exists(dir)) return null;
			string stem = Path.GetFileName(full);
			return Directory.GetFiles(dir).Where(f => Path.GetFileNameWithoutExtension(f) == stem).OrderBy(f => f).FirstOrDefault();
		}

		/// <summary>Every file of the folder that loads as the asked type.</summary>
		public static Object[] LoadAll(string path, Type type)
		{
			string dir = Path.Combine(Root, path.Replace('\\', '/'));
			if (!Directory.Exists(dir)) return new Object[0];
			return Directory.GetFiles(dir).OrderBy(f => f).Select(f => Path.GetFileNameWithoutExtension(f)).Distinct()
				.Select(stem => Load(path + "/" + stem, type)).Where(o => o != null && type.IsInstanceOfType(o)).ToArray();
		}
	}

	public class TextAsset : Object
	{
		private readonly byte[] m_bytes;
		public TextAsset() : this(new byte[0]) { }
		internal TextAsset(byte[] bytes) { m_bytes = bytes; }
		public byte[] bytes { get { return m_bytes; } }
		public string text { get { return Encoding.UTF8.GetString(m_bytes).TrimStart('\uFEFF'); } }
		public override string ToString() { return text; }
	}

	public class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
	}

	public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }

	public class Texture2D : Texture
	{
		public Texture2D() { }
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
		public Texture2D(int width, int height, TextureFormat format, bool mipmap, bool linear) : this(width, height) { }
	}

	public class Font : Object { }
	public class Material : Object
	{
		private readonly System.Collections.Generic.Dictionary<string, Color> m_colors = new System.Collections.Generic.Dictionary<string, Color>();
		public Color color { get { return m_colors.TryGetValue("_Color", out Color c) ? c : Color.white; } set { SetColor("_Color", value); } }
		public void SetColor(string propertyName, Color value) { m_colors[propertyName] = value; }
	}

	/// <summary>No bundles exist here: Contains is false and loads give no asset.</summary>
	public class AssetBundle : Object
	{
		public bool Contains(string name) { return false; }
		public AssetBundleRequest LoadAsync(string name, Type type) { return new AssetBundleRequest(); }
		public void Unload(bool unloadAllLoadedObjects) { }
	}

	public class AssetBundleRequest : AsyncOperation
	{
		public AssetBundleRequest() { m_isDone = true; }
		public Object asset { get { return null; } }
	}
}
