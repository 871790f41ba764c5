//  This (attempts to) handle all the implementation of google's analytics tracking for our game.

using System;
using UnityEngine;

/// <summary>
/// GATrackingSingleton ...so make it static :)
/// The class which hooks up page view and event tracking tothe Google analytics api.  Contains
/// all the logic.  In general, if we need to call it, call it static.
/// </summary>
public class GATrackingSingleton
{
	
	/// <summary>
	/// This is the event for all page view trackers which don't have number of times posted associated with them.
	///  It MUST be made static.
	/// </summary>
	/// <param name='i_sEventName'>
	/// Category name for the event.
	/// </param>	
	public static void PageViewEvent(string i_sEventName)
	{
		PageViewEvent(i_sEventName, 1);
	}

	/// <summary>
	/// This is the event for all page view trackers which don't have number of times posted associated with them.
	///  It MUST be made static.  This event would use for instance a counter we would increment to determine
	///  a page load count.
	/// </summary>
	/// <param name='i_sEventName'>
	/// Category name for the event.
	/// </param>	
	/// <param name='i_nValue'>
	/// Amount that we would increment the page count by
	/// </param>
	public static void PageViewEvent(string i_sEventName, int i_nValue)
	{
		// Logs one page view per count. A value of zero or less logs nothing.
		for(int i = 0; i < i_nValue; ++i)
		{
			Google.analytics.logPageView (i_sEventName);
		}
	}
	
	/// <summary>
	/// This is the typical call, which posts the event once with a category and action
	/// only.
	/// </summary>
	/// <param name='i_category'>
	/// Category name for the event.
	/// </param>
	/// <param name='i_action'>
	/// Action name for the event.
	/// </param>
	public static void GenericEvent(string i_category, string i_action)
	{
		// No label is sent.
		GenericEvent(i_category, i_action, null);
	}
	
	/// <summary>
	/// This is the less-typical call, which posts the event once with a category and action
	/// only.  It additionally has a label which is helpful to separate events with the other fields
	/// named the same.
	/// </summary>
	/// <param name='i_category'>
	/// Category name for the event.
	/// </param>
	/// <param name='i_action'>
	/// Action name for the event.
	/// </param>
	/// <param name='i_label'>
	/// Label name for the event.
	/// </param>
	public static void GenericEvent(string i_category, string i_action, string i_label)
	{
		GenericEvent(i_category, i_action, i_label, null);
	}
	
	/// <summary>
	/// This is the most verbose call, which posts the event once with a category, action, and label, and paired
	/// integer value.
	/// </summary>
	/// <param name='i_category'>
	/// Category name for the event.
	/// </param>
	/// <param name='i_action'>
	/// Action name for the event.
	/// </param>
	/// <param name='i_label'>
	/// Label name for the event.
	/// </param>
	/// <param name='i_value'>
	/// Integer value for the event.
	/// </param>
	public static void GenericEvent(string i_category, string i_action, string i_label, int? i_value)
	{
		// The host is the domain of the first platform entry that matches the running platform. It
		// stays an empty string when none match.
		string trackingHost = string.Empty;
		
		foreach (GATargetPlatform tp in Google.analytics.platforms) {
			if (tp.platform == Application.platform) {
				trackingHost = tp.domain;
				break;
			}
		}
		Google.analytics.logEvent (trackingHost, i_category, i_action, i_label, i_value);
	}

    public static void GenericEvent(string i_action)
    {
        // Every single-argument event goes under the category "default".
        GenericEvent("default", i_action);
    }
}
