using UnityEngine;
using iGUI;
using ZennoNix;

/// <summary>The fight's bars: line tension against the safe limit, line length and the fish's pull.</summary>
public class iGUISmartPrefab_FishingBarsPanel : SmartObjectBase
{
	[HideInInspector]
	public iGUILabel tensionLabel;
	[HideInInspector]
	public iGUILabel lineLengthLabel;
	[HideInInspector]
	public iGUILabel fishStrengthLabel;

	public iGUIElement GetRootElement() { return GetComponent<iGUIElement>(); }

	public void Show() { GetRootElement().enabled = true; }

	public void Hide() { GetRootElement().enabled = false; }

	/// <summary>Tension as a percent of the safe tension; over 100 the gear is overloaded.</summary>
	public void SetValues(float tension, float maxSafeTension, float lineLength, float fishStrength, float maxFishStrength, bool aggressive)
	{
		tensionLabel.label.text = Localization.Translate("IDS_FISHING_TENSION", Mathf.RoundToInt(100f * tension / maxSafeTension));
		lineLengthLabel.label.text = Localization.Translate("IDS_FISHING_LINE", lineLength.ToString("F1"));
		fishStrengthLabel.label.text = Localization.Translate(aggressive ? "IDS_FISHING_FISH_AGGRESSIVE" : "IDS_FISHING_FISH_STRENGTH",
			maxFishStrength > 0f ? Mathf.RoundToInt(100f * fishStrength / maxFishStrength) : 0);
	}
}
