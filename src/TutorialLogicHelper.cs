/*
 * Runs the tutorial flow by listening to the GUI director's section, close and continue events and
 * stepping through the quests of the chosen section, one info page per quest. SetGUIDirector must
 * be called before OnTutorialClicked or any event, because the director field starts null.
 * Choosing a section stores its index and shows quest 0. Each continue then moves to the next
 * quest or, after the last one, closes the info page and goes back to the section list.
 */
using iGUI;
using log4net;
using ZennoNix;
using ZennoNix.Catalog;

/// <summary>
/// Helper class for all tutorial-related activities
/// </summary>
public class TutorialLogicHelper
{
	private static readonly ILog LOG = LogManager.GetLogger (typeof(TutorialLogicHelper));

	private TutorialGUIDirector m_guiDirector;

	public TutorialLogicHelper(string id)
	{
		m_id = id;
		LOG.Debug ("TutorialLogicHelper started: " + m_id);
	}

	public void SetGUIDirector(TutorialGUIDirector guiDirector)
	{
		// Accepts exactly one non-null director; the assert rejects null and a second call.
		IxleNor.Debug.Assert (guiDirector != null && m_guiDirector == null);
		m_guiDirector = guiDirector;
		m_guiDirector.SectionClicked += OnSectionClicked;
		m_guiDirector.CloseInfoScreenClicked += OnCloseInfoClicked;
		m_guiDirector.ContinueInfoScreenClicked += OnContinueInfoScreenClicked;
	}

	public void Reset()
	{
	}

	public void OnTutorialClicked()
	{
		m_guiDirector.ShowTutorial ();
	}

	/// <summary>
	/// -1 means no section has been chosen yet, and OnContinueInfoScreenClicked assumes
	/// OnSectionClicked has already set a real index.
	/// </summary>
	int m_tutorialSectionIndex = -1;
	int m_tutorialSubSectionIndex = -1;
	string m_id;

	private void OnSectionClicked (int index)
	{
		m_tutorialSectionIndex = index;
		m_tutorialSubSectionIndex = 0;
		LOG.Debug ("OnSectionClicked: " + index);

		TutorialSection section = CatalogManager.Shared.TutorialManager.GetTutorialSection (index);
		// Assumes each section has at least one quest, since quest 0 is the first info page.
		Quest quest = section.Quests [0];

		m_guiDirector.ShowInfo (quest.XmlModel.Name,
		                       	quest.XmlModel.Description,
		                       	quest.XmlModel.Picture as ZennoNix.Catalog.XMLModel.Asset);
	}

	private void OnCloseInfoClicked ()
	{
		m_guiDirector.ShowTutorial ();
	}

	private void OnContinueInfoScreenClicked ()
	{
		TutorialSection section = CatalogManager.Shared.TutorialManager.GetTutorialSection (m_tutorialSectionIndex);
		m_tutorialSubSectionIndex++;
		// Example: with 3 quests, continues move the index from 0 to 1 to 2 and then to 3, which
		// equals Length, so the screen closes instead of indexing past the end.
		if(m_tutorialSubSectionIndex == section.Quests.Length)
		{
			m_guiDirector.HideInfo ();
			m_guiDirector.ShowTutorial ();
		}
		else
		{
			Quest quest = section.Quests[m_tutorialSubSectionIndex];
			m_guiDirector.ChangeInfo (quest.XmlModel.Name,
			                        	quest.XmlModel.Description,
			                        	quest.XmlModel.Picture as ZennoNix.Catalog.XMLModel.Asset);
		}
	}
}
