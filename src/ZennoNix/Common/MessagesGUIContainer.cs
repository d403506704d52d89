using UnityEngine;
using iGUI;
using ZennoNix;
using ZennoNix.UserSession;
using IxleNor;
using System;

/// <summary>
/// Предназначен для отображения общих диалогов в любой сцене
/// Использовать только этот класс для отображения любых общих сообщений
/// На любой сцене. Если есть необходимость в локализации диалога либо в
/// конкретной сцене не подходит по функционалу - пишем новый, только в
/// таком случае.
/// </summary>
namespace ZennoNix.Common
{
	public class MessagesGUIContainer
	{
		static private log4net.ILog LOG = log4net.LogManager.GetLogger( typeof(MessagesGUIContainer ) );

		private IDialogDisplay m_dialogDisplay;
		private iGUIContainer m_container;

		private AlertController< iGUISmartPrefab_InformationPopup > m_facebookRequired;

		public MessagesGUIContainer(IDialogDisplay dialogDisplay)
		{
			IxleNor.Debug.Assert (dialogDisplay != null);
			m_dialogDisplay = dialogDisplay;

			var container = dialogDisplay.GetContainerToDisplay().addElement<iGUIContainer>();
			InitContainer(container);
		}

		private void InitContainer(iGUIContainer container)
		{
			m_container = container;
			m_container.setOrder(100);
			m_container.name = "MessagesContainer";
			m_container.ignoreMouseOver = true;
		}

		public AlertController<iGUISmartPrefab_WarningPopup> ShowAlert(string text)
		{
			return ShowAlert(text, null);
		}

		public AlertController<iGUISmartPrefab_WarningPopup> ShowAlert(string text, System.Action dismissedCallback)
		{
			AlertController<iGUISmartPrefab_WarningPopup> dialogController = new  AlertController<iGUISmartPrefab_WarningPopup> (m_dialogDisplay);

			dialogController.Show();
			dialogController.Dialog.SetTextMessage(text);
			dialogController.Dialog.SetButtonsCount (1);
			dialogController.Dialog.SetButton (0, Localization.Translate ("IDS_OK"), delegate() {
				dialogController.Hide();
				if(dismissedCallback != null) {
					dismissedCallback();
				}
			}); 
			return dialogController;
		}

		public AlertController<iGUISmartPrefab_WarningPopup> ShowYesNoAlert(string text, System.Action yesAction, System.Action noAction)
		{
			return ShowAlert(text, new string[] { Localization.Translate("IDS_YES"), Localization.Translate("IDS_NO") }, delegate(int buttonIndex) {
				if(buttonIndex == 0) {
					if(yesAction != null) {
						yesAction();
					}
				} else if(noAction != null) {
					noAction();
				}
			} );
		}

		public AlertController<iGUISmartPrefab_WarningPopup> ShowNoYesAlert(string text, System.Action noAction, System.Action yesAction)
		{
			return ShowAlert(text, new string[] { Localization.Translate("IDS_NO"), Localization.Translate("IDS_YES") }, delegate(int buttonIndex) {
				if(buttonIndex == 0) {
					if(noAction != null) {
						noAction();
					}
				} else if(yesAction != null) {
					yesAction();
				}
			} );
		}

		public AlertController<iGUISmartPrefab_WarningPopup> ShowOkCancelAlert(string text, System.Action okAction, System.Action cancelAction)
		{
			return ShowAlert(text, new string[] { Localization.Translate("IDS_OK"), Localization.Translate("IDS_CANCEL") }, delegate(int buttonIndex) {
				if(buttonIndex == 0) {
					if(okAction != null) {
						okAction();
					}
				} else if(cancelAction != null) {
					cancelAction();
				}
			} );
		}

		public AlertController<iGUISmartPrefab_WarningPopup> ShowAlert(string text, string[] buttonTitles, System.Action<int> resultCallback)
		{
			AlertController<iGUISmartPrefab_WarningPopup> dialogController = new AlertController<iGUISmartPrefab_WarningPopup>(m_dialogDisplay);

			dialogController.Show();			
			dialogController.Dialog.SetTextMessage(text);
			dialogController.Dialog.SetButtonsCount(buttonTitles.Length);
			for(int i = 0; i < buttonTitles.Length; i++) {
				int index = i;
				dialogController.Dialog.SetButton(i, buttonTitles[i], delegate {
						dialogController.Hide();

						if(resultCallback != null) {
							resultCallback(index);
						}
				});
			}

			return dialogController;
		}

		public AlertController<iGUISmartPrefab_WarningPopup> ShowLostConnectionScreen(System.Action repeatNetworkRequestCallback, System.Action quitCallback)
		{
			AlertController<iGUISmartPrefab_WarningPopup> dialogController = new  AlertController<iGUISmartPrefab_WarningPopup> (m_dialogDisplay);

			dialogController.Show();
			dialogController.Dialog.SetTextMessage(Localization.Translate("IDS_LOST_CONNECTION"));
			dialogController.Dialog.SetButtonsCount (2);
			dialogController.Dialog.SetButton (0, Localization.Translate("IDS_RECONNECT"), delegate() {
				if(repeatNetworkRequestCallback != null) {
					repeatNetworkRequestCallback();
				}
				dialogController.Hide();
			});
			
			dialogController.Dialog.SetButton (1, Localization.Translate("IDS_QUIT"), quitCallback);
			return dialogController;
		}

		public AlertController<iGUISmartPrefab_WarningPopup> ShowEmergencyLogoutScreen(System.Action callback)
		{
			AlertController<iGUISmartPrefab_WarningPopup> dialogController = new  AlertController<iGUISmartPrefab_WarningPopup> (m_dialogDisplay);
			dialogController.Show();
			dialogController.Dialog.SetTextMessage(Localization.Translate("IDS_EMERGENCY_LOGOUT"));
			dialogController.Dialog.SetButtonsCount (1);
			dialogController.Dialog.SetButton (0, Localization.Translate("IDS_OK"), delegate() {
				if(callback != null) {
					callback();
				}
				dialogController.Hide();
			});

			return dialogController;
		}
	
		public AlertController<iGUISmartPrefab_WarningPopup> ShowLostConnectionScreenPlayOffline(System.Action repeatNetworkRequestCallback, System.Action quitCallback)
		{
			AlertController<iGUISmartPrefab_WarningPopup> dialogController = new  AlertController<iGUISmartPrefab_WarningPopup> (m_dialogDisplay);
			dialogController.Show();
			dialogController.Dialog.SetTextMessage(Localization.Translate("IDS_LOST_CONNECTION_PLAY_OFFLINE"));
			dialogController.Dialog.SetButtonsCount (2);
			dialogController.Dialog.SetButton (0, Localization.Translate("IDS_PLAY_OFFLINE"), delegate() {
				if(repeatNetworkRequestCallback != null) {
					repeatNetworkRequestCallback();
				}
				dialogController.Hide();
			});
			dialogController.Dialog.SetButton (1, Localization.Translate("IDS_QUIT"), quitCallback);
			return dialogController;
		}

		public AlertController<iGUISmartPrefab_WarningPopup> ShowGTLostConnectionScreen(System.Action repeatNetworkRequestCallback, System.Action exitSessionCallback)
		{

			AlertController<iGUISmartPrefab_WarningPopup> dialogController = new  AlertController<iGUISmartPrefab_WarningPopup> (m_dialogDisplay);
			dialogController.Show();
			dialogController.Dialog.SetTextMessage(Localization.Translate("IDS_GLOBAL_TOURNAMENTS_LOST_CONNECTION_ALERT_MESSAGE"));
			dialogController.Dialog.SetButtonsCount (2);
			dialogController.Dialog.SetButton (0, Localization.Translate("IDS_GLOBAL_TOURNAMENTS_LOST_CONNECTION_ALERT_WAIT_BUTTON"), delegate {
				
				if(repeatNetworkRequestCallback != null) {
					repeatNetworkRequestCallback();
				}
				dialogController.Hide();
			});
			dialogController.Dialog.SetButton (1, Localization.Translate("IDS_GLOBAL_TOURNAMENTS_LOST_CONNECTION_ALERT_EXIT_BUTTON"), exitSessionCallback);
			return dialogController;
		}
			

		public AlertController<iGUISmartPrefab_WarningPopup> ShowNoInternetScreen(System.Action repeatNetworkRequestCallback, System.Action quitCallback)
		{
			AlertController<iGUISmartPrefab_WarningPopup> dialogController = new  AlertController<iGUISmartPrefab_WarningPopup> (m_dialogDisplay);
			dialogController.Show();
			dialogController.Dialog.SetTextMessage(Localization.Translate("IDS_NO_INTERNET"));
			dialogController.Dialog.SetButtonsCount (2);
			dialogController.Dialog.SetButton (0, Localization.Translate("IDS_RECONNECT"), delegate {
				dialogController.Hide();

				if(repeatNetworkRequestCallback != null) {
					repeatNetworkRequestCallback();
				}
			});
			dialogController.Dialog.SetButton (1, Localization.Translate("IDS_QUIT"), quitCallback);
			return dialogController;
		}

        public void ShowLostConnectionOnFishingAlert(System.Action dismissedCallback)
        {
            ShowAlert(Localization.Translate("IDS_LOST_CONNECTION_ON_FISHING"), dismissedCallback);
        }

		public void ShowFBProgressExists(System.Action guestLoginSelected, System.Action fbLoginSelected)
		{

			ShowYesNoAlert(Localization.Translate("IDS_FB_PROGRESS_EXISTS"),fbLoginSelected,guestLoginSelected);
		}

		public void ShowUnsupportedProfileVersionAlert(System.Action dismissedCallback) {

			var alert = new AlertController<iGUISmartPrefab_InformationPopup>(m_dialogDisplay);

			alert.Show();
			alert.Dialog.SetTitle (Localization.Translate ("IDS_UNSUPPORTED_PROFILE_VERSION_TITLE"));
			alert.Dialog.SetDescription (Localization.Translate ("IDS_UNSUPPORTED_PROFILE_VERSION"));
			alert.Dialog.SetButtonLable (Localization.Translate ("IDS_UNSUPPORTED_PROFILE_VERSION_UPDATE_BUTTON"));
			alert.Dialog.ContinueButtonClicked += delegate(IDismissableDialog obj) {
				OpenAppStoreForUpdating();
			};
			alert.Dialog.SetIcon("PicturesQuestDialogs/quest_motivate");
			alert.Dialog.Dismissed += delegate(IDismissableDialog obj) {
				dismissedCallback();
			};
		}

		public void ShowUnsupportedFriendProfileVersionAlert() {
			this.ShowUnsupportedFriendProfileVersionAlert (Localization.Translate ("IDS_FRIEND_PROFILE_UNSUPPORTED_VERSION_FAIL"));
		}

		public void ShowUnsupportedFriendProfileVersionForVisitAlert() {
			this.ShowUnsupportedFriendProfileVersionAlert (Localization.Translate ("IDS_FRIEND_PROFILE_UNSUPPORTED_VERSION_FAIL_FOR_VISIT"));
		}

		private void ShowUnsupportedFriendProfileVersionAlert(string message) {
			this.ShowAlert (message,
				new string[] { Localization.Translate ("IDS_CLOSE"), Localization.Translate ("IDS_UPDATE") },delegate(int buttonIndex) {
					if(buttonIndex == 1) {
						OpenAppStoreForUpdating();
					}
				}
			);
		}

		private void OpenAppStoreForUpdating() {
			string appURL = string.Empty;

			appURL = "market://details?id=com.fenviria.fishingparadise";
				
			
			#if UNITY_EDITOR
			LOG.Info("(Editor) Opening app store URL: "+appURL);
			#else
			Application.OpenURL(appURL);
			#endif
		}

		public void ShowFBLoginFailedAlert(System.Action dismissedCallback)
		{
			ShowAlert(Localization.Translate("IDS_FB_AUTH_FAILED"),dismissedCallback);
		}

		public void ShowFBLoginFailedAlert()
		{
			ShowAlert(Localization.Translate("IDS_FB_AUTH_FAILED"));
		}

		public void ShowFBSharingFailedAlert(System.Action dismissed)
		{
			ShowAlert(Localization.Translate("IDS_FB_SHARING_FAILED"),() =>{dismissed();});
		}

		public void ShowFBSharingFailedAlertCertProblem(System.Action dismissed)
		{
			ShowAlert(Localization.Translate("IDS_FB_SHARING_FAILED_CERT_PROBLEM"),() =>{dismissed();});
		}

		public void ShowGuestLoginFailedAlert()
		{
			ShowAlert(Localization.Translate("IDS_GUEST_LOGIN_FAILED"));
		}

		public void ShowFriendInvitingFailed()
		{
			ShowAlert(Localization.Translate("IDS_FB_FRIEND_INVATING_FAILED"));
		}

		public void ShowFriendInvitingFailedCertProblem()
		{
			ShowAlert(Localization.Translate("IDS_FB_FRIEND_INVATING_FAILED_CERT_PROBLEM"));
		}
			
		public void ShowFacebookRequiredDialog()
		{
			if(m_facebookRequired == null) {
				m_facebookRequired = new AlertController<iGUISmartPrefab_InformationPopup>(m_dialogDisplay);
			}

			bool created = !m_facebookRequired.IsShown;
			m_facebookRequired.Show();
			m_facebookRequired.Dialog.SetTitle(Localization.Translate("IDS_FB_FORCE_LOGIN_SCREEN_TITLE"));
			m_facebookRequired.Dialog.SetDescription(Localization.Translate("IDS_FB_FORCE_LOGIN_SCREEN_DESCRIPTION"));
			m_facebookRequired.Dialog.SetButtonLable(Localization.Translate("IDS_UPGRADE"));
			m_facebookRequired.Dialog.SetIcon("PicturesQuestDialogs/quest_motivate");
			m_facebookRequired.Dialog.SetStyle (true, 10);
			// The handler goes on the dialog once: a showing while it is already shown must not add a second upgrade.
			if(created) m_facebookRequired.Dialog.ContinueButtonClicked += delegate(IDismissableDialog obj) {
				ShowThrobber();
				m_facebookRequired.Dialog.GetRootElement().passive = true;

				GameObjectGameSingleton<UserSessionManager>.GetInstance().UpgradeGuestProfileToFB(false /* without merging profile*/, delegate(USGuestProfileUpgradeResult upgradeResult) {
					HideThrobber();
					m_facebookRequired.Dialog.GetRootElement().passive = false;
					m_facebookRequired.Hide();

				}, delegate(USGuestProfileUpgradeError error) {
					if(error.Code == USGuestProfileUpgradeError.ErrorCode.FBAuthCancelled) {
						HideThrobber();
						m_facebookRequired.Dialog.GetRootElement().passive = false;
						return;
					} 
					else if(error.Code == USGuestProfileUpgradeError.ErrorCode.FBProfileAlreadyExist) {
						HideThrobber();
						m_facebookRequired.Dialog.GetRootElement().passive = false;

						ShowYesNoAlert(Localization.Translate("IDS_FB_PROFILE_REPLACE"), delegate {
							ShowNoYesAlert(Localization.Translate("IDS_FB_PROFILE_REPLACE_CONFIRMATION"), delegate {
								//ничего не делаем
							}, delegate {
								ShowThrobber();
								m_facebookRequired.Dialog.GetRootElement().passive = true;

								GameObjectGameSingleton<UserSessionManager>.GetInstance().UpgradeGuestProfileToFB(true /* with profile merging */, delegate(USGuestProfileUpgradeResult result) {
					                HideThrobber();
					                m_facebookRequired.Dialog.GetRootElement().passive = false;
					                m_facebookRequired.Hide();

				                }, delegate(USGuestProfileUpgradeError errorSecondTry) {
									HideThrobber();
									m_facebookRequired.Dialog.GetRootElement().passive = false;

									if(errorSecondTry.Code != USGuestProfileUpgradeError.ErrorCode.FBAuthCancelled) {
										if(errorSecondTry.Code != USGuestProfileUpgradeError.ErrorCode.LostConnection) {
                                            LOG.Info("UpgradeGuestProfileToFB failed: " + errorSecondTry.Code + "/" + errorSecondTry.ErrorDescription);
										} else {
                                            LOG.Error("UpgradeGuestProfileToFB failed: " + errorSecondTry.Code + "/" + errorSecondTry.ErrorDescription);
										}

										ShowFBLoginFailedAlert();
									}

								});

							});
						}, delegate {
						});
					}
					else if(error.Code == USGuestProfileUpgradeError.ErrorCode.GuestReAuthFailed) {
						HideThrobber();
						m_facebookRequired.Dialog.GetRootElement().passive = false;

						//если re-auth не удался, то юзер должен перезайти
						ShowAlert(Localization.Translate("IDS_FB_PROFILE_REPLACE_FAILED"), delegate {
							m_facebookRequired.Dialog.GetRootElement().passive = true;

							GameObjectGameSingleton<UserSessionManager>.GetInstance().LogoutOffile();

							SceneLoader.LoadLoginLevel(new SceneLoader.LoginSceneParams());
						});
					}
				    else if(error.Code == USGuestProfileUpgradeError.ErrorCode.UnsupportedProfileVersion) {
						HideThrobber();

						ShowUnsupportedProfileVersionAlert(delegate {
                            m_facebookRequired.Dialog.GetRootElement().passive = false;
						});
				    }
					else {
						if(error.Code != USGuestProfileUpgradeError.ErrorCode.LostConnection) {
                            LOG.Info("UpgradeGuestProfileToFB failed: " + error.Code + "/" + error.ErrorDescription);
						} else {
                            LOG.Error("UpgradeGuestProfileToFB failed: " + error.Code + "/" + error.ErrorDescription);
						}

						HideThrobber();
						m_facebookRequired.Dialog.GetRootElement().passive = false;

						//неожиданная ошибка при апграде. Покажем обычное сообщение
						ShowFBLoginFailedAlert();
					}
				});
			};
		}

		public bool IsThrobberShown()
		{
			return iGUILoadingHelper.isActive;
		}

		public void ShowThrobber(string message)
		{
			iGUILoadingHelper.showLoading(iGUILoading.Custom, 0.1f);
			iGUILoadingHelper.indicator.label.text = message;
			
			iGUILoadingHelper.indicator.opacity = 2.0f;

			m_dialogDisplay.GetContainerToDisplay().GetParentContainer().passive = true;
		}

		public void ShowThrobber()
		{
			ShowThrobber(string.Empty);
		}

		public void HideThrobber()
		{
			iGUILoadingHelper.hideLoading();

			m_dialogDisplay.GetContainerToDisplay().GetParentContainer().passive = false;
		}
	}
}
