/*
 * A Unity component that runs one load job at a time: a texture or object from Resources, a
 * texture from a URL, every listed asset of an asset bundle, or a scene from Resources or a
 * bundle. Public entry methods either work synchronously or start a coroutine. Bundle coroutines
 * fetch the bundle, load assets, notify per-path subscribers and the cache events, then unload and
 * call DestroyAndNotify. Subscribers still pending at teardown are handed to ResourceManager when
 * it reports the path cached. Update reports scene progress, and PauseForSceneChange with
 * OnLevelWasLoaded holds object loading across a level change.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Security;
using log4net;
using UnityEngine;
using ZennoNix.Catalog.XMLModel;

namespace ZennoNix.Resources.Internal
{
	public class ResourceBundleWrapper : MonoBehaviour
	{
		/// <summary>
		/// Fraction of the scene progress range given to the bundle download; the scene load fills
		/// the remaining 0.3.
		/// </summary>
		private const float NetworkLoadingShare = 0.7f;
		/// <summary>
		/// Reset at the start of every download in LoadBundleFromWWW and whenever download progress
		/// moves; used to time stalls.
		/// </summary>
		private float m_lastProgressUpdateTime = Time.time;
		/// <summary>
		/// A download whose progress has not changed for longer than this many seconds is abandoned
		/// as stalled.
		/// </summary>
		private const float SecondsOfHangToDecideStallLoading = 30f;
		
		private static readonly ILog LOG = LogManager.GetLogger(typeof(ResourceBundleWrapper));
		
		private AssetBundle m_bundle;
		private WWW m_loader;
		private float m_lastLoadingProgress;
		private bool m_pausedForSceneChange;
		
		private AsyncOperation m_sceneLoader;
		private bool m_loadingSceneFromRes;
		
		/// <summary>
		/// Keyed by asset path; several subscribers for one path are combined into a single
		/// multicast delegate by the Subscribe methods.
		/// </summary>
		private Dictionary<string, ResourceManager.TextureLoadedEventHandler> m_textureLoadedSubscribers = new Dictionary<string, ResourceManager.TextureLoadedEventHandler>();
		private Dictionary<string, ResourceManager.ObjectLoadedEventHandler> m_objectLoadedSubscribers = new Dictionary<string, ResourceManager.ObjectLoadedEventHandler>();
		
		public event ResourceManager.DestroyEventHandler RaiseDestroyEvent;
		public event ResourceManager.TextureLoadedEventHandler RaiseTextureLoadedForCacheEvent;
		public event ResourceManager.ObjectLoadedEventHandler RaiseObjectLoadedForCacheEvent;
		public event ResourceManager.SceneLoadingProgressEventHandler RaiseSceneLoadingProgress;

		public string LoadedBundle { get; set; }

		/// <summary>
		/// Maps two phases onto one 0..1 bar, e.g. download progress 0.5 reports 0.35; bundle scene
		/// progress 0.5 reports 0.7 + 0.5 * 0.3 = 0.85; a Resources scene at 0.5 reports 0.5.
		/// Reporting stops once LoadLevelAsync clears the event.
		/// </summary>
		public void Update()
		{
			if (RaiseSceneLoadingProgress != null)
			{
				if (m_loader != null && !m_loader.isDone)
				{
					RaiseSceneLoadingProgress(m_loader.progress * NetworkLoadingShare);
				}
				
				if (m_sceneLoader != null && !m_sceneLoader.isDone)
				{
					float sceneProgressOffset = !m_loadingSceneFromRes ? NetworkLoadingShare : 0f;
					RaiseSceneLoadingProgress(sceneProgressOffset + m_sceneLoader.progress * (1f - sceneProgressOffset));
				}
			}
		}

		/// <summary>
		/// Runs synchronously despite its name: the handler is called, if at all, before this
		/// returns, and the component is destroyed.
		/// </summary>
		public void LoadTextureAsyncFromMainBundle(Asset path, ResourceManager.TextureLoadedEventHandler handler)
		{
			LOG.Debug("Loading texture from main bundle " + path.Path);
			LoadTextureFromMainBundle(path, handler);
		}
		
		/// <summary>
		/// LoadedBundle is only read by DestroyAndNotify for logging.
		/// </summary>
		public void LoadTextureAsyncFromBundle(string bundleURL, IEnumerable<string> assetsInBundle)
		{
			LOG.Debug("Loading whole bundle to cache " + bundleURL);

            LoadedBundle = bundleURL;

			StartCoroutine(LoadTextureFromBundle(bundleURL, assetsInBundle));
		}
		
		public void LoadTextureAsyncFromURL(string url, ResourceManager.TextureLoadedEventHandler handler, Action failedCallback)
		{
			LOG.Debug("Loading texture from URL " + url);
			
			// An 8x8 placeholder; a successful LoadImageIntoTexture resizes it, so
			// LoadTextureFromImage treats a texture still 8x8 as a failed decode.
			var texture = new Texture2D(8, 8, TextureFormat.RGB24, false, linear: true);
			
			StartCoroutine(LoadTextureFromImage(url, texture, handler, failedCallback));
		}
		
		/// <summary>
		/// Subscribers added before the bundle finishes loading are served in the first pass; later
		/// ones can still be served by the second pass or rerouted by DestroyAndNotify.
		/// </summary>
		public void SubscribeForTextureLoading(Asset asset, ResourceManager.TextureLoadedEventHandler handler)
		{
			if (m_textureLoadedSubscribers.ContainsKey(asset.Path))
			{
				m_textureLoadedSubscribers[asset.Path] += handler;
			}
			else
			{
				m_textureLoadedSubscribers.Add(asset.Path, handler);
			}
		}
		
		public void LoadObjectAsyncFromMainBundle(Asset path, ResourceManager.ObjectLoadedEventHandler handler)
		{
			LOG.Debug("Loading object from main bundle " + path.Path);
			LoadObjectFromMainBundle(path, handler);
		}
		
		public void LoadObjectAsyncFromBundle(string bundleURL, IEnumerable<string> assetsInBundle)
		{
			LOG.Debug("Loading whole bundle to cache " + bundleURL);

            LoadedBundle = bundleURL;

			StartCoroutine(LoadObjectsFromBundle(bundleURL, assetsInBundle));
		}
		
		/// <summary>
		/// Same combining rule as SubscribeForTextureLoading, for the object pass.
		/// </summary>
		public void SubscribeForObjectLoading(Asset asset, ResourceManager.ObjectLoadedEventHandler handler)
		{
			if (m_objectLoadedSubscribers.ContainsKey(asset.Path))
			{
				m_objectLoadedSubscribers[asset.Path] += handler;
			}
			else
			{
				m_objectLoadedSubscribers.Add(asset.Path, handler);
			}
		}

		/// <summary>
		/// The handler stays attached until LoadLevelAsync reports 1 and clears the event.
		/// </summary>
		public void LoadLevelAsyncFromResources(string sceneName, ResourceManager.SceneLoadingProgressEventHandler handler)
		{
			RaiseSceneLoadingProgress += handler;
			m_loadingSceneFromRes = true;
			StartCoroutine(LoadLevelAsync(sceneName));
		}
		
		public void LoadLevelAsyncFromBundle(string sceneName, string bundleURL, ResourceManager.SceneLoadingProgressEventHandler handler, ResourceManager.SceneLoadingFailedHandler failedLoadingHandler)
		{
			RaiseSceneLoadingProgress += handler;
			
			// An empty URL means the scene is built in, so progress is not offset by the network
			// share; spaces in a bundle URL are escaped as %20.
			if (bundleURL.Equals(string.Empty))
			{
				m_loadingSceneFromRes = true;
				StartCoroutine(LoadLevelAsync(sceneName));
			}
			else
			{
				bundleURL = bundleURL.Replace(" ", "%20");
				m_loadingSceneFromRes = false;
				StartCoroutine(LoadSceneFromBundle(bundleURL, sceneName, failedLoadingHandler));
			}
		}

		/// <summary>
		/// Completion is reported as exactly 1 before all progress handlers are dropped. Unlike the
		/// other paths, this one does not destroy the component.
		/// </summary>
		private IEnumerator LoadLevelAsync(string sceneName)
		{
			m_sceneLoader = Application.LoadLevelAsync(sceneName);
			yield return m_sceneLoader;
			m_sceneLoader = null;
			RaiseSceneLoadingProgress(1f);
			RaiseSceneLoadingProgress = null;
		}

		/// <summary>
		/// Scene loads leave the bundle open and the component alive, so the caller ends them here.
		/// </summary>
		public void UnloadLoadedSceneBundle()
		{
			UnloadBundle();
			DestroyAndNotify();
		}

		private void UnloadBundle()
		{
			if (m_bundle != null)
			{
				// Unload(false) frees the bundle data but keeps assets already loaded from it.
				m_bundle.Unload(false);
				m_bundle = null;
			}
		}

		private IEnumerator LoadSceneFromBundle(string bundleURL, string sceneName, ResourceManager.SceneLoadingFailedHandler failedLoadingHandler)
		{
			// Only http and https URLs go through the cached download with stall detection; other
			// URLs use a plain WWW whose assetBundle is read at once.
			if (bundleURL.StartsWith("http://") || bundleURL.StartsWith("https://"))
			{
				yield return StartCoroutine(LoadBundleFromWWW(bundleURL));
			}
			else
			{
				var loader = new WWW(bundleURL);
				m_bundle = loader.assetBundle;
			}
			
			if (m_bundle != null)
			{
				yield return StartCoroutine(LoadLevelAsync(sceneName));
			}
			else
			{
				LOG.Debug("Unable to load scene bundle at " + bundleURL);
				
                // Without a failure handler, a missing scene bundle forces an emergency logout to
                // the login scene.
                if (failedLoadingHandler == null)
                {
				    GameObjectGameSingleton<UserSessionManager>.GetInstance().EmergencyLogout(new SceneLoader.LoginSceneParams());
                }
                else
                {
                    failedLoadingHandler();
                }

			}
		}

		/// <summary>
		/// Two passes: first the paths with subscribers, then any other listed asset. Each loaded
		/// texture goes to the cache event and to its subscriber, if any.
		/// </summary>
		private IEnumerator LoadTextureFromBundle(string bundleURL, IEnumerable<string> assetsInBundle)
		{
			LOG.Debug("Caching bundle with url " + bundleURL);
			
			if (bundleURL.StartsWith("http://") || bundleURL.StartsWith("https://"))
			{
				yield return StartCoroutine(LoadBundleFromWWW(bundleURL));
			}
			else
			{
				var loader = new WWW(bundleURL);
				m_bundle = loader.assetBundle;
			}
			
			if (m_bundle != null)
			{
				// The loop yields between assets, so SubscribeForTextureLoading can modify the
				// dictionary meanwhile. Iterating a copy keeps the enumerator valid, while
				// handlers are still read from the live dictionary to include late subscribers.
				var subscribers = new Dictionary<string, ResourceManager.TextureLoadedEventHandler>(m_textureLoadedSubscribers);
				var assetsToRemoveFromCache = new List<string>();
				
				foreach (string asset in subscribers.Keys)
				{
					if (m_bundle.Contains(asset))
					{
						AssetBundleRequest bundleRequest = m_bundle.LoadAsync(asset, typeof(Texture2D));
						yield return bundleRequest;
						
						if (bundleRequest.asset != null)
						{
							// Notify whoever subscribed at System-level (e.g. advertisement prefab) about texture being loaded
							RaiseTextureLoadedForCacheEvent(asset, bundleRequest.asset as Texture2D);
							
							// Notify whoever subscribed for individual asset (e.g. advertisement promotion requesting asset)
							m_textureLoadedSubscribers[asset](asset, bundleRequest.asset as Texture2D);
							
							// Removal is deferred until the loop ends; the list also stops the
							// second pass from loading these assets again.
							assetsToRemoveFromCache.Add(asset);
						}
						else
						{
							LOG.Debug("Unable to load resource from bundle " + asset + "@" + bundleURL);
						}
					}
				}
				
				foreach (string asset in assetsToRemoveFromCache)
				{
					// No need to notify any subscribers here, they already were notified earlier
					m_textureLoadedSubscribers.Remove(asset);
				}
				
				// Assets that failed in the first pass are not in the removal list, so they are
				// tried once more here.
				foreach (string asset in assetsInBundle)
				{
					// Only load textures from bundle that were not yet subscribed for, remove from cache
					if (m_bundle.Contains(asset) && !assetsToRemoveFromCache.Contains(asset))
					{
						AssetBundleRequest bundleRequest = m_bundle.LoadAsync(asset, typeof(Texture2D));
						yield return bundleRequest;
						
						if (bundleRequest.asset != null)
						{
							// Notify whoever subscribed at System-level (e.g. advertisement prefab) about texture being loaded
							RaiseTextureLoadedForCacheEvent(asset, bundleRequest.asset as Texture2D);
							
							// Notify whoever subscribed for individual asset (e.g. advertisement promotion requesting asset)
							if (m_textureLoadedSubscribers.ContainsKey(asset))
							{
								m_textureLoadedSubscribers[asset](asset, bundleRequest.asset as Texture2D);
					
								m_textureLoadedSubscribers.Remove(asset);
							}
						}
						else
						{
							LOG.Debug("Unable to load resource from bundle " + asset + "@" + bundleURL);
						}
					}
				}
			}
			else
			{
				LOG.Debug("Unable to load bundle at " + bundleURL);
			}
			
			// Runs after both passes and also when the bundle failed to load.
			UnloadBundle();
			DestroyAndNotify();
		}

		private IEnumerator LoadBundleFromWWW(string bundleURL)
		{
			// The revision is used as the cache version, so a new app revision downloads the
			// bundle again instead of reusing the cached copy.
			m_loader = WWW.LoadFromCacheOrDownload(bundleURL, AppVersion.SharedInstance.RevisionVersion);
			m_lastLoadingProgress = 0f;
			m_lastProgressUpdateTime = Time.time;
				
			// Polls every 0.1 s. E.g. if progress sticks at 0.4 from t=10, the loop breaks at the
			// first poll after t=40, leaving isDone false.
			while (!m_loader.isDone) 
			{
				yield return new WaitForSeconds(0.1f);
				if (m_lastLoadingProgress == m_loader.progress)
				{
					if (Time.time - m_lastProgressUpdateTime > SecondsOfHangToDecideStallLoading)
					{
						break;	
					}
				}
				else
				{
					m_lastProgressUpdateTime = Time.time;
					m_lastLoadingProgress = m_loader.progress;
				}
			}
			
			// An error is checked before a timeout; only a finished download without error sets
			// m_bundle, and callers test m_bundle for null.
			if (m_loader.error != null)
			{
				LOG.Warn("Unable to load bundle with url: " + bundleURL + ". Error: " + m_loader.error);
			}
			else if (!m_loader.isDone)
			{
				LOG.Warn("Timeout loading bundle with url: " + bundleURL);
			}
			else
			{
				LOG.Debug("Loaded bundle with url: " + bundleURL);
				m_bundle = m_loader.assetBundle;		
			}
			
			// Cleared so Update stops mapping download progress.
			m_loader = null;
		}
		
		private IEnumerator LoadTextureFromImage(string url, Texture2D texture, ResourceManager.TextureLoadedEventHandler handler, Action failedCallback)
		{
			var www = new WWW(url);
			yield return www;
			
			try
			{
				www.LoadImageIntoTexture(texture);
				// The error is checked first. A texture still at its 8x8 placeholder size, or data
				// beginning with the GIF89 header, counts as undecodable and goes to
				// failedCallback. On success the handler gets a null path.
				if (www.error != null)
				{
					LOG.Info("Unable to load image from web with error " + www.error + ", from url: " + url);
					if (failedCallback != null)
					{
						failedCallback();
					}
				}
				else if (texture.width == 8 && texture.height == 8 || (www.bytes[0] == (byte)'G' && www.bytes[1] == (byte)'I' && www.bytes[2] == (byte)'F' && www.bytes[3] == (byte)'8' && www.bytes[4] == (byte)'9'))
				{
					LOG.Info("Unable to decode loaded image from web with error " + www.error);
					if (failedCallback != null)
					{
						failedCallback();
					}
				}
				else
				{
					handler(null, texture);
				}
			}
			catch (SecurityException securityException)
			{
				// A SecurityException is only logged; neither the handler nor failedCallback runs.
				LOG.Info("Unable to load texture with security exception: " + securityException.Message);
			}
			finally
			{
				// In finally so the component is torn down on every outcome, including the
				// exception.
				DestroyAndNotify();
			}
		}

		/// <summary>
		/// A missing resource is only logged; the handler is not called.
		/// </summary>
		private void LoadTextureFromMainBundle(Asset path, ResourceManager.TextureLoadedEventHandler handler)
		{
			var assetPath = path.Path;
			
			var image = UnityEngine.Resources.Load(assetPath) as Texture2D;
			
			if (image != null)
			{
				handler(path.Path, image);
			}
			else
			{
				LOG.Debug("Unable to load image from main bundle " + path.Path);
			}
			
			DestroyAndNotify();
		}
		
		/// <summary>
		/// Same two-pass flow as LoadTextureFromBundle, for objects of any type, with each asset
		/// load also held while a scene change pause is in effect.
		/// </summary>
		private IEnumerator LoadObjectsFromBundle(string bundleURL, IEnumerable<string> assetsInBundle)
		{
			LOG.Debug("Caching bundle with url " + bundleURL);
			
			if (bundleURL.StartsWith("http://") || bundleURL.StartsWith("https://"))
			{
				yield return StartCoroutine(LoadBundleFromWWW(bundleURL));
			}
			else
			{
				var loader = new WWW(bundleURL);
				m_bundle = loader.assetBundle;
			}
			
			if (m_bundle != null)
			{
				var subscribers = new Dictionary<string, ResourceManager.ObjectLoadedEventHandler>(m_objectLoadedSubscribers);
				var assetsToRemoveFromCache = new List<string>();
				
				foreach (string asset in subscribers.Keys)
				{
					if (m_bundle.Contains(asset))
					{
						AssetBundleRequest bundleRequest = m_bundle.LoadAsync(asset, typeof(UnityEngine.Object));
						yield return bundleRequest;
						
						// If a pause began while the asset was loading, the first result is
						// discarded and the asset is requested again once the pause lifts.
						bool reloadRequired = false;
						while (m_pausedForSceneChange)
						{
							reloadRequired = true;
							yield return null; // yield until paused status is lifted
						}
						// load again
						if (reloadRequired)
						{
							bundleRequest = m_bundle.LoadAsync(asset, typeof(UnityEngine.Object));
							yield return bundleRequest;
						}
						
						if (bundleRequest.asset != null)
						{
							// Notify whoever subscribed at System-level (e.g. advertisement prefab) about object being loaded
							RaiseObjectLoadedForCacheEvent(asset, bundleRequest.asset);
							
							// Notify whoever subscribed for individual asset (e.g. advertisement promotion requesting asset)
							m_objectLoadedSubscribers[asset](asset, bundleRequest.asset);
							
							assetsToRemoveFromCache.Add(asset);
						}
						else
						{
							LOG.Debug("Unable to load resource from bundle " + asset + "@" + bundleURL);
						}
					}
				}
				
				foreach (string asset in assetsToRemoveFromCache)
				{
					// No need to notify any subscribers here, they already were notified earlier
					m_objectLoadedSubscribers.Remove(asset);
				}
				
				// Assets that failed in the first pass are not in the removal list, so they are
				// tried once more here.
				foreach (string asset in assetsInBundle)
				{
					// Only load objects from bundle that were not yet subscribed for, remove from cache
					if (m_bundle.Contains(asset) && !assetsToRemoveFromCache.Contains(asset))
					{
						AssetBundleRequest bundleRequest = m_bundle.LoadAsync(asset, typeof(UnityEngine.Object));
						yield return bundleRequest;
						
						bool reloadRequired = false;
						while (m_pausedForSceneChange)
						{
							reloadRequired = true;
							yield return null; // yield until paused status is lifted
						}
						// load again
						if (reloadRequired)
						{
							bundleRequest = m_bundle.LoadAsync(asset, typeof(UnityEngine.Object));
							yield return bundleRequest;
						}
						
						if (bundleRequest.asset != null)
						{
							// Notify whoever subscribed at System-level (e.g. advertisement prefab) about object being loaded
							RaiseObjectLoadedForCacheEvent(asset, bundleRequest.asset);
							
							// Notify whoever subscribed for individual asset (e.g. advertisement promotion requesting asset)
							if (m_objectLoadedSubscribers.ContainsKey(asset))
							{
								m_objectLoadedSubscribers[asset](asset, bundleRequest.asset);
							
								m_objectLoadedSubscribers.Remove(asset);
							}
						}
						else
						{
							LOG.Debug("Unable to load resource from bundle " + asset + "@" + bundleURL);
						}
					}
				}
			}
			else
			{
				LOG.Debug("Unable to load bundle at " + bundleURL);
			}
			
			// While paused for a scene change the component stays alive until the pause is lifted;
			// tearing down during the change would drop subscribers whose assets could still be
			// loaded.
			while (m_pausedForSceneChange)
				yield return null;
			// Reached only after any scene change pause has been lifted.
			UnloadBundle();
			DestroyAndNotify();
		}
		
		/// <summary>
		/// Unlike the texture variant, the handler is called even when Load returns null.
		/// </summary>
		private void LoadObjectFromMainBundle(Asset path, ResourceManager.ObjectLoadedEventHandler handler)
		{
			var assetPath = path.Path;
			
			var asset = UnityEngine.Resources.Load(assetPath);
			
			handler(path.Path, asset);
			
			DestroyAndNotify();
		}
		
		/// <summary>
		/// Unity calls this after a level load; the pause is lifted only 0.3 s later.
		/// </summary>
		public IEnumerator OnLevelWasLoaded()
		{
			yield return new WaitForSeconds(0.3f);
			m_pausedForSceneChange = false;
		}
		
		/// <summary>
		/// Must be called before the level change; otherwise object loads proceed during it.
		/// </summary>
		public void PauseForSceneChange()
		{
			m_pausedForSceneChange = true;
		}
		
		/// <summary>
		/// The destroy event fires first. Each subscriber still registered is then passed to
		/// ResourceManager if the path is cached; the rest are dropped with the component.
		/// Destroy(this) removes only this component, not its GameObject.
		/// </summary>
		private void DestroyAndNotify()
		{
			if (LoadedBundle != null)
			{
				LOG.Debug("Destroying bundle for " + LoadedBundle);
			}
			
			if (RaiseDestroyEvent != null)
			{
				RaiseDestroyEvent(this);
			}
			
            if (m_textureLoadedSubscribers != null)
            {
				foreach (var kvpair in m_textureLoadedSubscribers)
				{
					LOG.Debug("  Notifying listeners about texture loaded " + kvpair.Key);
					var asset = new Asset();
					asset.Path = kvpair.Key;
                    if (ResourceManager.Instance.IsTextureInCache(asset))
                    {
					    ResourceManager.Instance.LoadTextureAsyncFromAsset(asset, m_textureLoadedSubscribers[kvpair.Key]);
                    }
				}
            }

            if (m_objectLoadedSubscribers != null)
            {
				foreach (var kvpair in m_objectLoadedSubscribers)
				{
					LOG.Debug("  Notifying listeners about object loaded " + kvpair.Key);
					var asset = new Asset();
					asset.Path = kvpair.Key;
                    if (ResourceManager.Instance.IsObjectInCache(asset))
                    {
					    ResourceManager.Instance.LoadObjectAsyncFromAsset(asset, m_objectLoadedSubscribers[kvpair.Key]);
                    }
				}
            }
			
			Destroy(this);
		}
	}
}
