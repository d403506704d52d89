using UnityEngine;
using iGUI;
using ZennoNix;

/// <summary>GUI of the bug-report scene: what went wrong (SceneLoader.BugReportParams) and the button that starts the game again.</summary>
public class iGUICode_BugReport : MonoBehaviour
{
	[HideInInspector]
	public iGUILabel bugReportLabel;
	[HideInInspector]
	public iGUIButton bugReportRestartButton;

	void Start()
	{
		bugReportLabel.label.text = Localization.Translate("IDS_BUG_REPORT_" + SceneLoader.BugReportParams.ProblemType);
		bugReportRestartButton.label.text = Localization.Translate("IDS_BUG_REPORT_RESTART");
		bugReportRestartButton.clickCallback = caller => SceneLoader.LoadLoginLevel(new SceneLoader.LoginSceneParams());
	}
}
