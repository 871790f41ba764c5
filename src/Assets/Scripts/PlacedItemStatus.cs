/*
 * Bit-flag helpers on long masks; HasFlag is true only when every bit of i_flag is set.
 */
using System;

public class PlacedItemStatus
{
	public enum STATUSFLAG : long
	{
		ZERO_COST = 1
	}

	public static bool HasFlag( long i_flags, long i_flag )
	{
		return (i_flags & i_flag) == i_flag;
	}

	public static long SetFlag( long i_flags, long i_flag )
	{
		return i_flags | i_flag;
	}
}
