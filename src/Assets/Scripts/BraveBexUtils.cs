/*
 * Stateless static helpers used across the game: thin wrappers over Unity's Debug logging, a scene
 * lookup that warns and returns null instead of throwing, and resolution of a hit transform to a
 * household item name through XMLData.houseHoldItems. It also formats durations, numbers and
 * percentages for display, shuffles with Fisher–Yates, and offers a coroutine that frees unused
 * assets after objects are destroyed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BraveBexUtils
{
	public delegate void Action();
	public delegate void Action<T>( T arg );
	public delegate TResult Func<TResult>();

	public static void DebugLog( string message )
	{
		Debug.Log( message );
	}

	// flags name the subsystem the message belongs to (e.g. 1 << 28 for the version check).
	public static void DebugLog( string message, long flags )
	{
		Debug.Log( "[" + flags + "] " + message );
	}

	public static void DebugLogWarning( string message )
	{
		Debug.LogWarning( message );
	}

	public static void DebugLogError( string message )
	{
		Debug.LogError( message );
	}

	/// <summary>
	/// Returns null after a warning when either the object path or the component is missing, so
	/// callers must null-check the result.
	/// </summary>
	public static T GetItSafely<T>( string gameObjectPath ) where T : Component
	{
		GameObject go = GameObject.Find( gameObjectPath );
		if( go == null )
		{
			DebugLogWarning( "GetItSafely could not find " + gameObjectPath );
			return null;
		}

		T component = go.GetComponent<T>();
		if( component == null )
		{
			DebugLogWarning( "GetItSafely found no " + typeof(T).Name + " on " + gameObjectPath );
		}
		return component;
	}

	// Walks up from the hit collider to the household item it belongs to.
	public static string GetHitItemsName( Transform hit )
	{
		for( Transform t = hit; t != null; t = t.parent )
		{
			if( XMLData.houseHoldItems.ContainsKey( t.name ) )
			{
				return t.name;
			}
		}
		// Falls back to the hit's own name when no ancestor is a known item, so hit itself must
		// not be null.
		return hit.name;
	}

	/// <summary>
	/// Shows only the two largest units: 3,725,000 ms is 1h 2m 5s and gives "1h 2m". Negative input
	/// is clamped and shows as "0s".
	/// </summary>
	public static string GetTimeString( double milliseconds )
	{
		TimeSpan span = TimeSpan.FromMilliseconds( Math.Max( 0, milliseconds ) );
		if( span.TotalDays >= 1 )
		{
			return (int)span.TotalDays + "d " + span.Hours + "h";
		}
		if( span.TotalHours >= 1 )
		{
			return span.Hours + "h " + span.Minutes + "m";
		}
		if( span.TotalMinutes >= 1 )
		{
			return span.Minutes + "m " + span.Seconds + "s";
		}
		return span.Seconds + "s";
	}

	public static string PrettyPrintInt( int value )
	{
		return value.ToString( "#,0" );
	}

	public static string PrettyPrintPercent( double ratio )
	{
		// Math.Round rounds halves to even, so 0.125 becomes 12.5 and is shown as "12%".
		return Math.Round( ratio * 100 ) + "%";
	}

	public static T[] RandomizeArray<T>( T[] array )
	{
		// Shuffles a shallow copy, so the caller's array keeps its order.
		T[] result = (T[])array.Clone();
		for( int i = result.Length - 1; i > 0; i-- )
		{
			int j = UnityEngine.Random.Range( 0, i + 1 );
			T temp = result[i];
			result[i] = result[j];
			result[j] = temp;
		}
		return result;
	}

	public static void ShuffleList<T>( List<T> list )
	{
		for( int i = list.Count - 1; i > 0; i-- )
		{
			int j = UnityEngine.Random.Range( 0, i + 1 );
			T temp = list[i];
			list[i] = list[j];
			list[j] = temp;
		}
	}

	public static IEnumerator CleanUpAfterDestruction()
	{
		// Destroy happens at the end of the frame, so wait for it before unloading.
		yield return null;
		Resources.UnloadUnusedAssets();
		GC.Collect();
	}
}
