using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Weighted random choice: a key is picked with chance equal to its weight over the sum of weights.
/// </summary>
public static class SelectFromDictionary<T>
{
	/// <summary>
	/// Non-positive weights are never picked while a positive one exists; with none, every key is equally likely
	/// (a new site's clients come at attraction 0, where the first type's weight is 0). No key gives default(T).
	/// </summary>
	public static T SelectRandomKey(Dictionary<T, float> weights)
	{
		float total = 0f;
		foreach (var pair in weights) {
			if (pair.Value > 0f) total += pair.Value;
		}
		if (total <= 0f) {
			return weights.Count == 0 ? default(T) : weights.Keys.ElementAt(UnityEngine.Random.Range(0, weights.Count));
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
