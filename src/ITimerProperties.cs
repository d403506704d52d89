using System;

/// <summary>
/// A countdown shown on a site object: ready once TimeElapsed reaches TimeTotal.
/// </summary>
public interface ITimerProperties
{
	bool IsReady { get; }
	TimeSpan TimeElapsed { get; }
	TimeSpan TimeTotal { get; }
}
