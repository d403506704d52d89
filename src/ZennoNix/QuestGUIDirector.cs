/*
 * Shows the quests' GUI for a scene. It feeds quest controllers to an optional quests panel and
 * passes the panel's skip clicks on as its own event. It shows one cached popup for both new and
 * completed quests, and each popup call takes a callback that runs once, when that showing is
 * dismissed. Without a panel or a messages container, the matching calls do nothing.
 */
using System;
using iGUI;
using ZennoNix.Catalog;
using ZennoNix.Common;
using ZennoNix.Quests;

namespace ZennoNix
{
	/// <summary>
	/// The quests' GUI of a scene: the quests panel (where the scene has one), the new-quest and
	/// quest-prize popups and the quests' messages.
	/// </summary>
	public class QuestGUIDirector
	{
		private readonly SmartPrefab<iGUISmartPrefab_QuestsPanel> m_questsPanel;
		private readonly MessagesGUIContainer m_messages;
		private readonly CachedWindowController<iGUISmartPrefab_QuestCompletePopup> m_questPopup;

		/// <summary>
		/// Used in scenes without a quests panel: SetQuests then does nothing and
		/// SkipConditionClicked is never raised.
		/// </summary>
		public QuestGUIDirector(IDialogDisplay dialogDisplay, MessagesGUIContainer messages)
			: this(dialogDisplay, null, messages)
		{
		}

		public QuestGUIDirector(IDialogDisplay dialogDisplay, SmartPrefab<iGUISmartPrefab_QuestsPanel> questsPanel, MessagesGUIContainer messages)
		{
			IxleNor.Debug.Assert(dialogDisplay != null);
			m_questsPanel = questsPanel;
			m_messages = messages;
			m_questPopup = new CachedWindowController<iGUISmartPrefab_QuestCompletePopup>(dialogDisplay);
			if (m_questsPanel != null)
			{
				// The null check runs on each click, so handlers added to SkipConditionClicked
				// after construction are still reached.
				m_questsPanel.Script.SkipConditionClicked += (questID, index) =>
				{
					if (SkipConditionClicked != null)
					{
						SkipConditionClicked(questID, index);
					}
				};
			}
		}

		public event Action<string, int> SkipConditionClicked;

		public void SetQuests(QuestController[] quests)
		{
			if (m_questsPanel != null)
			{
				m_questsPanel.Script.SetQuests(quests);
			}
		}

		public void ShowNewQuest(Quest quest, Action dismissedCallback)
		{
			ShowQuestPopup(Localization.Translate("IDS_QUEST_NEW_TITLE", Localization.Translate(quest.XmlModel.Name)),
				Localization.Translate(quest.XmlModel.Description), quest.Reward, dismissedCallback);
		}

		public void ShowCompletedQuest(Quest quest, Action dismissedCallback)
		{
			ShowQuestPopup(Localization.Translate("IDS_QUEST_COMPLETED_TITLE", Localization.Translate(quest.XmlModel.Name)),
				Localization.Translate(quest.XmlModel.Description), quest.Reward, dismissedCallback);
		}

		public void ShowNotEnoughMoneyToSkip()
		{
			if (m_messages != null)
			{
				m_messages.ShowAlert(Localization.Translate("IDS_QUEST_SKIP_NOT_ENOUGH_MONEY"));
			}
		}

		private void ShowQuestPopup(string title, string description, Reward reward, Action dismissedCallback)
		{
			m_questPopup.Show();
			m_questPopup.Dialog.SetStyle(title, Localization.Translate("IDS_CONTINUE"), false);
			m_questPopup.Dialog.SetQuestInfo(description, reward);

			// The handler is declared first so that it can remove itself. The popup is cached and
			// shown again, so without the removal an earlier callback would also run on later
			// dismissals.
			Action<IDismissableDialog> dismissed = null;
			dismissed = obj =>
			{
				m_questPopup.Dialog.Dismissed -= dismissed;
				if (dismissedCallback != null)
				{
					dismissedCallback();
				}
			};
			m_questPopup.Dialog.Dismissed += dismissed;
		}
	}
}
