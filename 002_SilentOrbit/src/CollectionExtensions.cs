/*
 * List helpers for stack and queue style removal, shuffling and shallow copying.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public static class CollectionExtensions {

	public static T Pop<T>(this List<T> aList)
	{
		// An empty list returns default(T) instead of throwing, so for a list of value types a
		// result of 0 or null can't be told apart from an empty list.
		if(aList.Count == 0) {
			return default(T);
		}

		T item = aList[aList.Count - 1];
		aList.RemoveAt(aList.Count - 1);
		
		return item;
	}

	public static T Shift<T>(this List<T> aList)
	{
		if(aList.Count == 0) {
			return default(T);
		}

		T item = aList[0];
		// Remove drops the first element equal to item, and the element at index 0 is that first
		// match.
		aList.Remove(item);
		
		return item;
	}

	/// <summary>
	/// Fisher-Yates shuffle, using a fresh unseeded Random on each call.
	/// </summary>
	public static void Shuffle<T>(this List<T> list) 
	{  
	    System.Random rng = new System.Random(); 
		int n = list.Count;

	    while (n > 1) {  
	        n--;  
	        // k is drawn from 0..n inclusive, so an element may stay in place. For 3 items, n
	        // becomes 2 and swaps with index 0, 1 or 2, then n becomes 1.
	        int k = rng.Next(n + 1);  
	        T value = list[k];  
	        list[k] = list[n];  
	        list[n] = value;  
	    }  
	}

	/// <summary>
	/// Copies the list.
	/// </summary>
	/// <returns>The list.</returns>
	/// <param name="aList">A list.</param>
	public static List<T> CopyList<T> (this List<T> aList){
		List<T> copy = new List<T>();
		aList.ForEach(item => copy.Add(item));

		return copy;
	}
}
