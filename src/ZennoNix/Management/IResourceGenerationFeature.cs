namespace ZennoNix.Management
{
	/// <summary>
	/// A building feature that produces something on a timer; a tap on the ready building gathers it.
	/// </summary>
	public interface IResourceGenerationFeature : ITimedFeature
	{
		bool GatherResources();
	}
}
