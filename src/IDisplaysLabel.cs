/// <summary>A GUI object that shows a text.</summary>
public interface IDisplaysLabel
{
	void SetLabel(string text);
}
