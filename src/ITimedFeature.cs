/// <summary>
/// A feature that exposes its countdown through Timer.
/// </summary>
public interface ITimedFeature
{
	ITimerProperties Timer { get; }
}
