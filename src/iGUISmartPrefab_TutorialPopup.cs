/*
 * Labels the four section buttons from numbered localization keys and raises
 * TutorialSectionClicked with a zero-based index when one is clicked; the close button raises
 * Dismissed.
 */
using System;
using UnityEngine;
using iGUI;

/// <summary>The help: a button per tutorial section (in the catalog's order); the cross closes it.</summary>
public class iGUISmartPrefab_TutorialPopup : SmartObjectBase, IDismissableDialog
{
	[HideInInspector]
	public iGUIButton tutorialSection1;
	[HideInInspector]
	public iGUIButton tutorialSection2;
	[HideInInspector]
	public iGUIButton tutorialSection3;
	[HideInInspector]
	public iGUIButton tutorialSection4;
	[HideInInspector]
	public iGUIButton tutorialCloseButton;

	public event Action<IDismissableDialog> Dismissed;
	public event Action<int> TutorialSectionClicked;

	public iGUIElement GetRootElement() { return GetComponent<iGUIElement>(); }
	public void OnShow() {}
	public void OnHide() {}

	protected override void Init()
	{
		iGUIButton[] sections = { tutorialSection1, tutorialSection2, tutorialSection3, tutorialSection4 };
		for (int i = 0; i < sections.Length; i++) {
			// A copy of the loop variable made inside the loop, so each button reports its own
			// index.
			int index = i;
			// Keys run from IDS_TUTORIAL_SECTION_1 to _4, while the event reports 0 to 3.
			sections[i].label.text = ZennoNix.Localization.Translate("IDS_TUTORIAL_SECTION_" + (i + 1));
			iGUIButtonActionWrapper.WrapButtonClickCallback(sections[i], delegate(iGUIElement c) {
				if (TutorialSectionClicked != null) TutorialSectionClicked(index);
			});
		}
		iGUIButtonActionWrapper.WrapButtonClickCallback(tutorialCloseButton, delegate(iGUIElement c) { if (Dismissed != null) Dismissed(this); });
	}
}
