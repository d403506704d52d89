using System;
using UnityEngine;
using iGUI;

/// <summary>
/// The reel: a tap on the knob holds the line and turns the reel by one revolution (a drag turns it by
/// the dragged angle); the release button lets the line run.
/// </summary>
public class iGUISmartPrefab_ReelKnobObject : SmartObjectBase
{
	public const float DegreesPerTap = 360f;

	[HideInInspector]
	public iGUIButton reelKnob;
	[HideInInspector]
	public iGUIButton reelReleaseButton;
	[HideInInspector]
	public iGUILabel reelAngleLabel;

	public event Action Tapped;
	public event Action<float> Turned;
	public event Action Released;

	public iGUIElement GetRootElement() { return GetComponent<iGUIElement>(); }

	public iGUIElement Knob() { return reelKnob; }

	protected override void Init()
	{
		reelReleaseButton.label.text = ZennoNix.Localization.Translate("IDS_FISHING_RELEASE_LINE");
		iGUIButtonActionWrapper.WrapButtonClickCallback(reelKnob, delegate(iGUIElement caller) {
			if (Tapped != null) Tapped();
			Turn(DegreesPerTap);
		});
		iGUIButtonActionWrapper.WrapButtonClickCallback(reelReleaseButton, delegate(iGUIElement caller) {
			if (Released != null) Released();
		});
	}

	/// <summary>A drag on the knob: the angle swept, in degrees, positive when reeling in.</summary>
	public void Turn(float angle)
	{
		if (Turned != null) Turned(angle);
	}

	public void SetAngle(float degrees) { reelAngleLabel.label.text = Mathf.RoundToInt(degrees).ToString(); }

	public void Show() { GetRootElement().enabled = true; }

	public void Hide() { GetRootElement().enabled = false; }
}
