// Stands in for the Unity engine.
using System.Collections;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		internal bool m_started;

		public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine); }
		public void StopAllCoroutines() { Engine.StopCoroutines(this, c => true); }

		/// <summary>Calls the named method of this behaviour after the given seconds.</summary>
		public void Invoke(string methodName, float time) { Engine.AddInvoke(this, methodName, time); }
	}
}
