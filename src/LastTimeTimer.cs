using System;

/// <summary>
/// A period timer counted from a stored last time (server time): ready when a whole period has
/// passed since then; Reset starts the period again from now.
/// </summary>
public class LastTimeTimer : ITimerProperties
{
	public interface IDataSource
	{
		DateTime LastTime { get; set; }
		int PeriodSeconds { get; }
	}

	private readonly IDataSource m_source;
	private DateTime m_now;

	public LastTimeTimer(IDataSource source)
	{
		m_source = source;
		m_now = MainTimer.Now;
	}

	/// <summary>
	/// Takes the current time once a frame, so every reading in a frame agrees.
	/// </summary>
	public void Update()
	{
		m_now = MainTimer.Now;
	}

	public void Reset()
	{
		m_now = MainTimer.Now;
		m_source.LastTime = m_now;
	}

	public bool IsReady
	{
		get { return TimeElapsed >= TimeTotal; }
	}

	public TimeSpan TimeElapsed
	{
		get
		{
			TimeSpan elapsed = m_now - m_source.LastTime;
			if (elapsed < TimeSpan.Zero) return TimeSpan.Zero;
			return elapsed > TimeTotal ? TimeTotal : elapsed;
		}
	}

	public TimeSpan TimeTotal
	{
		get { return TimeSpan.FromSeconds(m_source.PeriodSeconds); }
	}
}
