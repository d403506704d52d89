using System;
using System.Collections;
using UnityEngine;
using iGUI;
using ZennoNix;

/// <summary>One neighbour or pending request in the friends panel: avatar, name, level and attraction; a click raises Clicked.</summary>
public class iGUISmartPrefab_FriendObject : SmartObjectBase
{
	[HideInInspector]
	public iGUIButton friendButton;
	[HideInInspector]
	public iGUIImage friendAvatarImage;
	[HideInInspector]
	public iGUILabel friendNameLabel;
	[HideInInspector]
	public iGUILabel friendLevelLabel;
	[HideInInspector]
	public iGUILabel friendAttractionLabel;
	[HideInInspector]
	public iGUIImage friendPendingImage;

	private string m_avatarUrl;

	public event Action<iGUISmartPrefab_FriendObject> Clicked;

	public string UserID { get; private set; }

	public bool IsPending { get; private set; }

	protected override void Init()
	{
		iGUIButtonActionWrapper.WrapButtonClickCallback(friendButton, delegate(iGUIElement caller) {
			if (Clicked != null)
			{
				Clicked(this);
			}
		});
	}

	/// <summary>Shows the model; the button is named "friend_" and the user id so that it can be told apart.</summary>
	public void SetModel(iGUISmartPrefab_FriendsPanel.FriendModel model)
	{
		UserID = model.UserId;
		IsPending = model.IsPending;
		friendButton.name = "friend_" + model.UserId;
		friendNameLabel.label.text = model.IsPending ? Localization.Translate("IDS_FRIEND_PENDING") : model.Name;
		friendLevelLabel.label.text = model.IsPending ? string.Empty : model.Level.ToString();
		friendAttractionLabel.label.text = model.IsPending ? string.Empty : model.Attraction.ToString();
		friendPendingImage.setEnabled(model.IsPending);
		if (m_avatarUrl != model.AvatarUrl)
		{
			m_avatarUrl = model.AvatarUrl;
			if (!string.IsNullOrEmpty(m_avatarUrl))
			{
				StartCoroutine(LoadAvatar(m_avatarUrl));
			}
		}
	}

	/// <summary>The avatar as loaded, or a blank one of the avatar's size while none is.</summary>
	public Texture2D GetImageTexture()
	{
		Texture2D texture = friendAvatarImage.image as Texture2D;
		return texture != null ? texture : new Texture2D(67, 60);
	}

	private IEnumerator LoadAvatar(string url)
	{
		WWW www = new WWW(url);
		yield return www;
		if (www.error == null && url == m_avatarUrl)
		{
			friendAvatarImage.image = www.texture;
		}
	}
}
