/*
 * Shared static helpers; ShuffleList reorders a list in place with a Fisher–Yates shuffle, drawing
 * from Unity's random generator.
 */
using System;
using System.Collections.Generic;
using Random = UnityEngine.Random;

public class GameUtils {

	private GameUtils(){}

	public static void ShuffleList<T> (List<T> list) {  
		int n = list.Count;  
		while (n > 1) {  
			n--;  
			int k = Random.Range(0,(n + 1));  
			T value = list[k];  
			list[k] = list[n];  
			list[n] = value;  
		}  
	}  
}
