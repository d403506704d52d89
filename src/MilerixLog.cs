/*
 * Keeps the most recent rendered log4net events in memory so that they can be dumped as one
 * string. Awake hooks an appender onto the root logger of this assembly's log4net repository, and
 * OnDestroy removes it. Each event passes through the appender into AddLine, which trims the queue
 * to MAX_LINES. GetLogDump reads the same queue under the same lock.
 */
using System.Collections.Generic;
using System.Text;
using log4net;
using log4net.Appender;
using log4net.Core;
using log4net.Layout;
using log4net.Repository.Hierarchy;
using UnityEngine;

/// <summary>
/// Keeps the recent log lines in memory for log reports. It lives on the "MilerixLogManager" object,
/// which the bug-report path keeps, and listens to every log4net logger from its Awake.
/// </summary>
public class MilerixLog : MonoBehaviour
{
	private const int MAX_LINES = 3000;
	private static MilerixLog s_instance;

	private readonly Queue<string> m_lines = new Queue<string>();
	private BufferAppender m_appender;

	public static MilerixLog SharedMilerixLog()
	{
		if (s_instance == null)
		{
			// An existing component in the scene is reused before a new object is made; the new
			// component's Awake also sets s_instance.
			s_instance = (MilerixLog)FindObjectOfType(typeof(MilerixLog)) ?? new GameObject("MilerixLogManager").AddComponent<MilerixLog>();
		}
		return s_instance;
	}

	void Awake()
	{
		// The latest Awake takes over as the shared instance.
		s_instance = this;
		gameObject.name = "MilerixLogManager";
		DontDestroyOnLoad(gameObject);
		// Each rendered line ends with %newline, so GetLogDump can join lines with no separator.
		PatternLayout layout = new PatternLayout("%date %-5level %logger - %message%newline");
		layout.ActivateOptions();
		m_appender = new BufferAppender(this);
		m_appender.Layout = layout;
		m_appender.ActivateOptions();
		Hierarchy hierarchy = (Hierarchy)LogManager.GetRepository(typeof(MilerixLog).Assembly);
		hierarchy.Root.AddAppender(m_appender);
		// A log4net Hierarchy that is not marked configured treats every level as disabled, so no
		// event would reach the appender without this.
		hierarchy.Configured = true;
	}

	void OnDestroy()
	{
		Hierarchy hierarchy = (Hierarchy)LogManager.GetRepository(typeof(MilerixLog).Assembly);
		hierarchy.Root.RemoveAppender(m_appender);
		// Destroying a second copy must not clear the live shared instance.
		if (s_instance == this)
		{
			s_instance = null;
		}
	}

	public string GetLogDump()
	{
		lock (m_lines)
		{
			StringBuilder dump = new StringBuilder();
			foreach (string line in m_lines)
			{
				dump.Append(line);
			}
			return dump.ToString();
		}
	}

	private void AddLine(string line)
	{
		lock (m_lines)
		{
			m_lines.Enqueue(line);
			// Drops the oldest lines first; the 3001st line pushes out the first.
			while (m_lines.Count > MAX_LINES)
			{
				m_lines.Dequeue();
			}
		}
	}

	private class BufferAppender : AppenderSkeleton
	{
		private readonly MilerixLog m_log;

		public BufferAppender(MilerixLog log)
		{
			m_log = log;
		}

		/// <summary>
		/// With a required layout, log4net checks that Layout is set before appending, and
		/// RenderLoggingEvent formats with it.
		/// </summary>
		protected override bool RequiresLayout
		{
			get { return true; }
		}

		protected override void Append(LoggingEvent loggingEvent)
		{
			m_log.AddLine(RenderLoggingEvent(loggingEvent));
		}
	}
}
