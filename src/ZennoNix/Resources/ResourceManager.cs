using System.Collections.Generic;
using System.IO;
using log4net;
using UnityEngine;
using ZennoNix.Catalog.XMLModel;
using ZennoNix.Resources.Internal;

namespace ZennoNix.Resources
{
	/// <summary>
	/// Loads scenes, textures and prefabs through short-lived ResourceBundleWrapper components on a
	/// persistent object, and caches loaded textures and objects by asset path.
	/// </summary>
	public class ResourceManager
	{
		public delegate void DestroyEventHandler(ResourceBundleWrapper wrapper);
		public delegate void TextureLoadedEventHandler(string path, Texture2D texture);
		public delegate void ObjectLoadedEventHandler(string path, UnityEngine.Object loadedObject);
		public delegate void SceneLoadingProgressEventHandler(float progress);
		public delegate void SceneLoadingFailedHandler();

		private static readonly ILog LOG = LogManager.GetLogger(typeof(ResourceManager));
		private static ResourceManager s_instance;

		private GameObject m_holder;
		private readonly List<ResourceBundleWrapper> m_loadedSceneWrappers = new List<ResourceBundleWrapper>();
		private ResourceBundleWrapper m_loadingSceneWrapper;
		private string m_loadingSceneName;
		private readonly Dictionary<string, Texture2D> m_textureCache = new Dictionary<string, Texture2D>();
		private readonly Dictionary<string, UnityEngine.Object> m_objectCache = new Dictionary<string, UnityEngine.Object>();

		public static ResourceManager Instance
		{
			get { return s_instance ?? (s_instance = new ResourceManager()); }
		}

		/// <summary>
		/// Releases the scenes loaded before (their bundles); a scene still loading is left alone.
		/// </summary>
		public void UnloadAllLevels()
		{
			foreach (ResourceBundleWrapper wrapper in m_loadedSceneWrappers.ToArray())
			{
				if (wrapper != null)
				{
					wrapper.UnloadLoadedSceneBundle();
				}
			}
			m_loadedSceneWrappers.Clear();
		}

		public void LoadLevelAsyncFromResources(string sceneName, SceneLoadingProgressEventHandler progressHandler)
		{
			ResourceBundleWrapper wrapper = StartSceneLoad(sceneName);
			if (wrapper != null)
			{
				wrapper.LoadLevelAsyncFromResources(sceneName, WatchSceneProgress(wrapper, progressHandler));
			}
		}

		/// <summary>
		/// Loads the scene from its bundle, or from the player's own scenes when it has no bundle.
		/// </summary>
		public void LoadLevelAsyncFromBundle(string sceneName, SceneLoadingProgressEventHandler progressHandler, SceneLoadingFailedHandler failedHandler)
		{
			ResourceBundleWrapper wrapper = StartSceneLoad(sceneName);
			if (wrapper != null)
			{
				// A bundle that cannot be read ends the load, so the scene may be asked for again.
				wrapper.LoadLevelAsyncFromBundle(sceneName, GetSceneBundleURL(sceneName), WatchSceneProgress(wrapper, progressHandler), failedHandler == null ? null : (SceneLoadingFailedHandler)delegate {
					UnityEngine.Object.Destroy(wrapper);
					OnWrapperDestroyed(wrapper);
					failedHandler();
				});
			}
		}

		public bool IsTextureInCache(Asset asset)
		{
			return m_textureCache.ContainsKey(asset.Path);
		}

		public bool IsObjectInCache(Asset asset)
		{
			return m_objectCache.ContainsKey(asset.Path);
		}

		public void LoadTextureAsyncFromAsset(Asset asset, TextureLoadedEventHandler handler)
		{
			Texture2D texture;
			if (m_textureCache.TryGetValue(asset.Path, out texture))
			{
				handler(asset.Path, texture);
				return;
			}
			CreateWrapper().LoadTextureAsyncFromMainBundle(asset, (path, loaded) => {
				m_textureCache[path] = loaded;
				handler(path, loaded);
			});
		}

		public void LoadObjectAsyncFromAsset(Asset asset, ObjectLoadedEventHandler handler)
		{
			UnityEngine.Object cached;
			if (m_objectCache.TryGetValue(asset.Path, out cached))
			{
				handler(asset.Path, cached);
				return;
			}
			CreateWrapper().LoadObjectAsyncFromMainBundle(asset, (path, loaded) => {
				if (loaded != null)
				{
					m_objectCache[path] = loaded;
				}
				handler(path, loaded);
			});
		}

		/// <summary>
		/// Each lake scene comes in its own bundle, shipped with the player under
		/// Resources/_Bundles/SCENE.unity3d; a bundle that cannot be read takes the failure path.
		/// </summary>
		private string GetSceneBundleURL(string sceneName)
		{
			return "file://" + Path.Combine(Application.dataPath, "Resources", "_Bundles", sceneName + ".unity3d");
		}

		/// <summary>
		/// A second request for the scene already loading is ignored; wrappers loading objects pause
		/// over the scene change.
		/// </summary>
		private ResourceBundleWrapper StartSceneLoad(string sceneName)
		{
			if (m_loadingSceneWrapper != null && sceneName == m_loadingSceneName)
			{
				LOG.Info("Scene " + sceneName + " is already loading");
				return null;
			}
			LOG.Info("Loading scene " + sceneName);
			foreach (ResourceBundleWrapper other in Holder.GetComponents<ResourceBundleWrapper>())
			{
				if (!m_loadedSceneWrappers.Contains(other))
				{
					other.PauseForSceneChange();
				}
			}
			m_loadingSceneWrapper = CreateWrapper();
			m_loadingSceneName = sceneName;
			return m_loadingSceneWrapper;
		}

		private SceneLoadingProgressEventHandler WatchSceneProgress(ResourceBundleWrapper wrapper, SceneLoadingProgressEventHandler handler)
		{
			return progress => {
				if (progress >= 1f && wrapper == m_loadingSceneWrapper)
				{
					m_loadedSceneWrappers.Add(wrapper);
					m_loadingSceneWrapper = null;
					m_loadingSceneName = null;
				}
				if (handler != null)
				{
					handler(progress);
				}
			};
		}

		private GameObject Holder
		{
			get
			{
				if (m_holder == null)
				{
					m_holder = new GameObject("ResourceManager");
					UnityEngine.Object.DontDestroyOnLoad(m_holder);
				}
				return m_holder;
			}
		}

		private ResourceBundleWrapper CreateWrapper()
		{
			ResourceBundleWrapper wrapper = Holder.AddComponent<ResourceBundleWrapper>();
			wrapper.RaiseDestroyEvent += OnWrapperDestroyed;
			wrapper.RaiseTextureLoadedForCacheEvent += (path, texture) => m_textureCache[path] = texture;
			wrapper.RaiseObjectLoadedForCacheEvent += (path, loaded) => m_objectCache[path] = loaded;
			return wrapper;
		}

		private void OnWrapperDestroyed(ResourceBundleWrapper wrapper)
		{
			m_loadedSceneWrappers.Remove(wrapper);
			if (wrapper == m_loadingSceneWrapper)
			{
				m_loadingSceneWrapper = null;
				m_loadingSceneName = null;
			}
		}
	}
}
