/*
 * Holds one Facebook user's names, picture string, id as text and number, happiness, last visit
 * action, visit counts per action and friend data.
 */
using System;
using System.Collections.Generic;
using BrinoVia.WebServices.ReturnObjects.Structs;

[System.Serializable]
public class BraveBexFacebookUser
{
	public string first_name = "";
	public string last_name = "";
	public string pic = "";
	public string uidStr = "";
	public long uid = -1;
	public double happiness = 0;
	public ActionData lastVisitAction;
	public Dictionary<string, int> visitActionCount = new Dictionary<string, int>();
	
	public BraveBexFacebookFriendData friendInfo;
}
