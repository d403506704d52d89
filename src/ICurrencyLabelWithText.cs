/// <summary>A GUI object that shows a text, an amount and the icon of its currency.</summary>
public interface ICurrencyLabelWithText
{
	void SetLabel(string text, string amount, iGUI.Currency currency);
}
