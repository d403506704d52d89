/// <summary>The sizes of the currency icons in the resources.</summary>
public enum CurrencyResourceSize
{
	Small,
	Medium,
	Big
}
