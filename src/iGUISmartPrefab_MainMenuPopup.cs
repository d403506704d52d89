/*
 * Runs the main menu popup, where each button click raises a public Action event and Init
 * subscribes this class's own handlers to several of those events. As a result, outside listeners
 * and the built-in toggle, logout and about behaviour all run from the same click. Update redraws
 * the on/off check images every frame from AudioManager and PrefsManager, so the images follow the
 * current settings even when these change elsewhere. The return button reports through Dismissed
 * instead of an Action, and the about popup is created lazily through DialogDisplay.
 */
using System;
using iGUI;
using ZennoNix;
using UnityEngine;
using ZennoNix.UserSession;

public class iGUISmartPrefab_MainMenuPopup : SmartObjectBase, IDismissableDialog
{
    // DO NOT DELETE these fields. Inspector relies on field names and doesn't 
    // see iGUI element under different names
    [HideInInspector]
    public iGUIPanel MainMenuPopup;
    [HideInInspector]
    public iGUIButton mainSignButton;
    [HideInInspector]
    public iGUILabel mainSignButtonLabel;
    [HideInInspector]
    public iGUIImage mainSoundButtonCheckImageOff;
    [HideInInspector]
    public iGUIImage mainSoundButtonCheckImageOn;
    [HideInInspector]
    public iGUIImage mainMusicButtonCheckImageOff;
    [HideInInspector]
    public iGUIImage mainMusicButtonCheckImageOn;
    [HideInInspector]
    public iGUIButton mainReturnButton;
    [HideInInspector]
    public iGUIButton mainAboutButton;
    [HideInInspector]
    public iGUIButton mainBuyButton;
    [HideInInspector]
    public iGUIButton mainMusicButton;
    [HideInInspector]
    public iGUIButton mainSoundButton;
    [HideInInspector]
    public iGUIButton mainHelpButton;
    [HideInInspector]
    public iGUIContainer signOutButtonContainer;
    [HideInInspector]
    public iGUIImage mainReelButtonCheckImageOff;
    [HideInInspector]
    public iGUIImage mainReelButtonCheckImageOn;
    [HideInInspector]
    public iGUIButton mainReelButton;
    [HideInInspector]
    public iGUIContainer reelButtonContainer;
    /// <summary>
    /// Created on the first ShowAbout call and reused on every later one.
    /// </summary>
    private PopupController<iGUISmartPrefab_AboutPopup> m_amoutPopup;

    public iGUIElement GetRootElement()
    {
        return MainMenuPopup;
    }

    public void OnShow()
    {

    }

    public void OnHide()
    {

    }

    /// <summary>
    /// Must be assigned before the first ShowAbout call, because the about popup controller is
    /// built from this value only once.
    /// </summary>
    public IDialogDisplay DialogDisplay { get; set; }

    #region Common Update

    void Update()
    {
        UpdateSoundMusicToggles();
        UpdateReelToggles();
    }

    #endregion
    #region Toggles

    /// <summary>
    /// Each pair shows exactly one image: the Off image while the setting is false and the On image
    /// while it is true.
    /// </summary>
    void UpdateSoundMusicToggles()
    {
        mainSoundButtonCheckImageOff.enabled = !GameObjectGameSingleton<AudioManager>.GetInstance().IsSoundOn;
        mainSoundButtonCheckImageOn.enabled = GameObjectGameSingleton<AudioManager>.GetInstance().IsSoundOn;
        mainMusicButtonCheckImageOff.enabled = !GameObjectGameSingleton<AudioManager>.GetInstance().IsMusicOn;
        mainMusicButtonCheckImageOn.enabled = GameObjectGameSingleton<AudioManager>.GetInstance().IsMusicOn;
    }

    void UpdateReelToggles()
    {
        mainReelButtonCheckImageOff.enabled = !PrefsManager.IsAutoReelOn;
        mainReelButtonCheckImageOn.enabled = PrefsManager.IsAutoReelOn;
    }

    #endregion

    #region Init

    /// <summary>
    /// The Init* subscriptions attach to the public events, so a handler that a caller adds
    /// afterwards runs after these built-in handlers for the same click.
    /// </summary>
    protected override void Init()
    {
        InitActions();
        InitClicks();
        InitSoundMusicToggle();
        InitFacebookPrompt();
        InitAutoreel();
        InitAbout();
    }

    void InitActions()
    {
        iGUIButtonActionWrapper.WrapButtonClickCallback(mainReturnButton, mainReturnButton_Click);
        iGUIButtonActionWrapper.WrapButtonClickCallback(mainAboutButton, mainAboutButton_Click);
        iGUIButtonActionWrapper.WrapButtonClickCallback(mainBuyButton, mainBuyButton_Click);
        iGUIButtonActionWrapper.WrapButtonClickCallback(mainReelButton, mainReelButton_Click);
        iGUIButtonActionWrapper.WrapButtonClickCallback(mainSignButton, mainSignButton_Click);
        iGUIButtonActionWrapper.WrapButtonClickCallback(mainMusicButton, mainMusicButton_Click);
        iGUIButtonActionWrapper.WrapButtonClickCallback(mainSoundButton, mainSoundButton_Click);
        iGUIButtonActionWrapper.WrapButtonClickCallback(mainHelpButton, mainHelpButton_Click);
    }

    /// <summary>
    /// Registers a second callback, after the InitActions one, on the same buttons to play the
    /// click sound. mainReelButton is not in this list, so it gets no click sound from here.
    /// </summary>
    void InitClicks()
    {
        iGUIButtonActionWrapper.WrapButtonClickCallback(mainReturnButton, PlayClickSound);
        iGUIButtonActionWrapper.WrapButtonClickCallback(mainAboutButton, PlayClickSound);
        iGUIButtonActionWrapper.WrapButtonClickCallback(mainBuyButton, PlayClickSound);
        iGUIButtonActionWrapper.WrapButtonClickCallback(mainSignButton, PlayClickSound);
        iGUIButtonActionWrapper.WrapButtonClickCallback(mainMusicButton, PlayClickSound);
        iGUIButtonActionWrapper.WrapButtonClickCallback(mainSoundButton, PlayClickSound);
        iGUIButtonActionWrapper.WrapButtonClickCallback(mainHelpButton, PlayClickSound);
    }

    void InitSoundMusicToggle()
    {
        MusicClicked += ToggleMusic;
        SoundClicked += ToggleSound;
    }

    void InitFacebookPrompt()
    {
        SignClicked += Logout;
    }

	void InitAbout()
	{
		AboutClicked += ShowAbout;
	}

    void InitAutoreel()
    {
        ReelClicked += ToggleReel;
    }

    #endregion

    /// <summary>
    /// Invokes the event only when it has subscribers, because invoking a null delegate throws
    /// NullReferenceException.
    /// </summary>
    void RaiseActionEvent(Action action)
    {
        if (action != null)
            action();
    }

    void mainReturnButton_Click(iGUIElement caller)
    {
        if (Dismissed != null) {
            Dismissed(this);
        }
    }

    void mainAboutButton_Click(iGUIElement caller)
    {
        RaiseActionEvent(AboutClicked);
    }

    void mainBuyButton_Click(iGUIElement caller)
    {
        RaiseActionEvent(BuyClicked);
    }

    void mainReelButton_Click(iGUIElement caller)
    {
        RaiseActionEvent(ReelClicked);
    }

    void mainSignButton_Click(iGUIElement caller)
    {
        RaiseActionEvent(SignClicked);
    }

    void mainMusicButton_Click(iGUIElement caller)
    {
        RaiseActionEvent(MusicClicked);
    }

    void mainSoundButton_Click(iGUIElement caller)
    {
        RaiseActionEvent(SoundClicked);
    }

    void mainHelpButton_Click(iGUIElement caller)
    {
        RaiseActionEvent(HelpClicked);
    }

    /// <summary>
    /// BuyClicked and HelpClicked have no handler in this class, so their clicks do nothing unless
    /// an outside subscriber is attached.
    /// </summary>
    public event Action AboutClicked, BuyClicked, SignClicked, ReelClicked,
        MusicClicked, SoundClicked, HelpClicked;
    public event Action<IDismissableDialog> Dismissed;

    void PlayClickSound(iGUIElement caller)
    {
        GameObjectGameSingleton<AudioManager>.GetInstance().PlaySound(AudioManager.Effects.ButtonClick);
    }

    /// <summary>
    /// Flips the live AudioManager flag first, then copies the new value into PrefsManager. Sound
    /// that was on thus ends up off in both places.
    /// </summary>
    void ToggleSound()
    {
        GameObjectGameSingleton<AudioManager>.GetInstance().IsSoundOn = !GameObjectGameSingleton<AudioManager>.GetInstance().IsSoundOn;
        PrefsManager.IsSoundOn = GameObjectGameSingleton<AudioManager>.GetInstance().IsSoundOn;
    }

    void ToggleMusic()
    {
        GameObjectGameSingleton<AudioManager>.GetInstance().IsMusicOn = !GameObjectGameSingleton<AudioManager>.GetInstance().IsMusicOn;
        PrefsManager.IsMusicOn = GameObjectGameSingleton<AudioManager>.GetInstance().IsMusicOn;
    }

    /// <summary>
    /// Only the preference changes here, and UpdateReelToggles reads it back on the next frame.
    /// </summary>
    void ToggleReel()
    {
        PrefsManager.IsAutoReelOn = !PrefsManager.IsAutoReelOn;
    }

    /// <summary>
    /// Sets the root element passive before calling Logout. The callback loads the login scene
    /// without inspecting result, so the scene loads whatever the outcome.
    /// </summary>
    void Logout()
    {
        GetRootElement().passive = true;
        GameObjectGameSingleton<UserSessionManager>.GetInstance().Logout(result =>
        {
            SceneLoader.LoadLoginLevel(new SceneLoader.LoginSceneParams());
        });
    }

	public void ShowAbout()
	{
		if (m_amoutPopup == null)
		{
			m_amoutPopup = new PopupController<iGUISmartPrefab_AboutPopup>(DialogDisplay);
		}
		m_amoutPopup.Show();
	} 
}
