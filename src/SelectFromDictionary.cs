using System.Collections.Generic;

/// <summary>
/// Weighted random choice: a key is picked with chance equal to its weight over the sum of weights.
/// </summary>
public static class SelectFromDictionary<T>
{
	/// <summary>Non-positive weights are never picked; with no positive weight the result is default(T).</summary>
	public static T SelectRandomKey(Dictionary<T, float> weights)
	{
		float total = 0f;
		foreach (var pair in weights) {
			if (pair.Value > 0f) total += pair.Value;
		}
		if (total <= 0f) {
			return default(T);
		}
		float roll = UnityEngine.Random.Range(0f, total);
		T last = default(T);
		foreach (var pair in weights) {
			if (pair.Value <= 0f) continue;
			last = pair.Key;
			if (roll < pair.Value) {
				return pair.Key;
			}
			roll -= pair.Value;
		}
		return last;
	}
}
