using System;
using UnityEngine;
using ZennoNix.Catalog.XMLModel;
using ZennoNix.Resources;

/// <summary>
/// An object that stands on the map at once while its art loads; a copy of the loaded prefab
/// becomes its child and the handler is told.
/// </summary>
public class GameObjectProxy
{
	public GameObject gameObject { get; private set; }

	public static GameObjectProxy CreateGameObjectFromAsset(Asset asset, Action<GameObjectProxy> loadedHandler)
	{
		GameObjectProxy proxy = new GameObjectProxy();
		proxy.gameObject = new GameObject(asset.Path);
		ResourceManager.Instance.LoadObjectAsyncFromAsset(asset, (path, loaded) => {
			if (proxy.gameObject == null)
			{
				return;
			}
			GameObject content = loaded as GameObject;
			if (content != null)
			{
				content = (GameObject)UnityEngine.Object.Instantiate(content);
				content.transform.parent = proxy.gameObject.transform;
			}
			if (loadedHandler != null)
			{
				loadedHandler(proxy);
			}
		});
		return proxy;
	}
}
