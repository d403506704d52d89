/// <summary>A GUI object that the player clicks; it raises Clicked.</summary>
public interface IClickable
{
	event SmartObjectEventHandler Clicked;
}
