using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Runs an action after a delay in milliseconds of game time; a routine may be cancelled by its id
/// before it runs.
/// </summary>
public class DelayedRoutineManager : GameObjectGameSingleton<DelayedRoutineManager>
{
	private int m_lastId;
	private readonly HashSet<int> m_pending = new HashSet<int>();

	public int RunDelayed(Action action, long delayMilliseconds)
	{
		int id = ++m_lastId;
		m_pending.Add(id);
		StartCoroutine(RunAfter(id, action, delayMilliseconds / 1000f));
		return id;
	}

	public void CancelAndRemoveDelayedRoutine(int id)
	{
		m_pending.Remove(id);
	}

	private IEnumerator RunAfter(int id, Action action, float seconds)
	{
		yield return new WaitForSeconds(seconds);
		if (m_pending.Remove(id))
		{
			action();
		}
	}
}
