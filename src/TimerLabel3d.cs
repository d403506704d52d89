using System;
using UnityEngine;
using iGUI;

/// <summary>A label over a point of the site counting down the time left until a timer is done.</summary>
public class TimerLabel3d
{
	private iGUILabel m_label;

	public TimerLabel3d(iGUIContainer container, Vector3 position, TimeSpan elapsed, TimeSpan total, bool hideWhenDone)
	{
		m_label = container.addElement<iGUILabel>(new Rect(0, 0, 80, 20));
		m_label.name = "timerLabel3d";
		Ticker ticker = m_label.gameObject.AddComponent<Ticker>();
		ticker.Init(m_label, total - elapsed, hideWhenDone);
		Position = position;
	}

	public Vector3 Position
	{
		set { m_label.setPosition(new Vector2(value.x, value.y)); }
	}

	/// <summary>Hides the label; destroy also removes it for good.</summary>
	public void ForceHide(bool destroy)
	{
		if (!m_label)
		{
			return;
		}
		m_label.setEnabled(false);
		if (destroy)
		{
			iGUIExtensions.RemoveFromParent(m_label);
		}
	}

	/// <summary>Counts the time left down by the frame time and shows it.</summary>
	private class Ticker : MonoBehaviour
	{
		private iGUILabel m_label;
		private double m_secondsLeft;
		private bool m_hideWhenDone;

		public void Init(iGUILabel label, TimeSpan left, bool hideWhenDone)
		{
			m_label = label;
			m_secondsLeft = Math.Max(0, left.TotalSeconds);
			m_hideWhenDone = hideWhenDone;
			Show();
		}

		private void Update()
		{
			m_secondsLeft = Math.Max(0, m_secondsLeft - Time.deltaTime);
			Show();
		}

		private void Show()
		{
			TimeSpan left = TimeSpan.FromSeconds(Math.Ceiling(m_secondsLeft));
			m_label.label.text = left.TotalHours >= 1 ? string.Format("{0}:{1:00}:{2:00}", (int)left.TotalHours, left.Minutes, left.Seconds) : string.Format("{0:00}:{1:00}", left.Minutes, left.Seconds);
			if (m_hideWhenDone && m_secondsLeft <= 0)
			{
				m_label.setEnabled(false);
			}
		}
	}
}
