using System;
using UnityEngine;
using iGUI;

/// <summary>
/// The reel: a tap on the knob holds the line and turns the reel by one revolution; a finger pressed on
/// the knob holds the line and turns the reel by the angle it sweeps around the knob's centre, clockwise
/// reeling in; the release button lets the line run.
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

	private bool m_dragging;
	private float m_dragAngle;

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

	/// <summary>The finger on the knob: a press on it holds the line, each frame's move turns the reel.</summary>
	private void Update()
	{
		if (!Input.GetMouseButton(0)) {
			m_dragging = false;
			return;
		}
		Rect knob = reelKnob.getAbsoluteRect();
		// GUI rects count y down from the top, the pointer counts it up from the bottom.
		Vector2 finger = new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y);
		Vector2 offset = finger - knob.center;
		if (offset == Vector2.zero) {
			return;
		}
		float angle = Mathf.Atan2(offset.y, offset.x) * Mathf.Rad2Deg;
		if (m_dragging) {
			Turn(Mathf.DeltaAngle(m_dragAngle, angle));
		} else if (knob.Contains(finger) && reelKnob.IsClickable()) {
			m_dragging = true;
			if (Tapped != null) Tapped();
		} else {
			return;
		}
		m_dragAngle = angle;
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
