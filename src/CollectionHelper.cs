/*
 * Shuffles any IList in place, and reproducibly when a seed is given.
 */
using System;
using System.Collections.Generic;

public static class CollectionHelper
{
	public static void Shuffle<T>(this IList<T> list, int? seed = null)
	{
		Random rng = seed != null ? new Random(seed.Value) : new Random();

		int n = list.Count;
		while (n > 1) {
			n--;
			// k ranges from 0 to n, so element n may stay put.
			int k = rng.Next(n + 1);
			T value = list[k];
			list[k] = list[n];
			list[n] = value;
		}
	}
}
