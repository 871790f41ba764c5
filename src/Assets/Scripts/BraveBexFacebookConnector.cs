using System;
using System.Collections.Generic;
using UnityEngine;
using IFacebook;
using IFacebook.GraphApi;

// Signs the player in to Facebook, fills GlobalDataModel.fbFriends with the player and the friends once connected, and gets the friends' households.
public class BraveBexFacebookConnector : MonoBehaviour
{
	public static string APP_ID_STR = "135792468024680";

	private const string BASIC_PERMISSIONS = "public_profile";
	private const string FRIENDS_PERMISSIONS = "public_profile,user_friends";

	public event BraveBexUtils.Action facebookAvailable;
	public event BraveBexUtils.Action<string> facebookConnected;
	public event BraveBexUtils.Action facebookFriendsAllowed;
	public event BraveBexUtils.Action facebookDataReady;
	public event BraveBexUtils.Action<string> facebookFailure;

	public bool firstLogin = false;

	private bool _facebookAvailable = false;
	private bool _connected = false;
	private bool _dataReady = false;
	private int _friendsShared = eFacebookPermission.unknown;
	private string _connectedUserID;
	private BraveBexFacebookUser _you;
	private GlobalDataModel _globalDataModel;

	public bool FacebookAvailable { get { return _facebookAvailable; } }
	public bool Connected { get { return _connected; } }
	public bool DataReady { get { return _dataReady; } }
	public int FriendsShared { get { return _friendsShared; } }
	public string ConnectedUserID { get { return _connectedUserID; } }
	public BraveBexFacebookUser You { get { return _you; } }

	public void Init()
	{
		_globalDataModel = GameObject.Find( "Data Model/GlobalDataModel" ).GetComponent<GlobalDataModel>();
		_facebookAvailable = true;
		if( facebookAvailable != null )
		{
			facebookAvailable();
		}
	}

	/// <summary>
	/// Connects to Facebook. When not user initiated, only an existing Facebook session is picked up.
	/// onCancelled is called when the user's sign-in does not go through.
	/// </summary>
	public void ConnectFacebook( BraveBexUtils.Action onCancelled, bool userInitiated )
	{
		// An existing session is picked up at once, with no prompt, whether or not the user
		// started this.
		if( FB.IsLoggedIn )
		{
			OnLoggedIn();
			return;
		}

		// With no session and no user action, nothing is shown and onCancelled is not called.
		if( !userInitiated )
		{
			return;
		}

		// Sign-in asks only for the basic profile; the friends list needs
		// RequestUserFriendsPermission afterwards.
		FB.Login( BASIC_PERMISSIONS, delegate( bool loggedIn )
		{
			if( loggedIn )
			{
				OnLoggedIn();
			}
			else if( onCancelled != null )
			{
				onCancelled();
			}
		} );
	}

	private void OnLoggedIn()
	{
		// Order matters: _you must be built before PopulateFacebookFriends, which puts it first in
		// fbFriends, and facebookConnected fires only after fbFriends is filled.
		_connected = true;
		_connectedUserID = FB.UserId;

		_you = new BraveBexFacebookUser();
		_you.uidStr = FB.UserId;
		// Convert.ToInt64 throws on an id that is not all digits or does not fit in a long.
		_you.uid = Convert.ToInt64( FB.UserId );
		_you.pic = PictureURL( FB.UserId );
		SplitName( FB.UserName, _you );
		PopulateFacebookFriends();

		if( facebookConnected != null )
		{
			facebookConnected( _connectedUserID );
		}
	}

	public void RequestUserFriendsPermission()
	{
		// Logs in again asking for both permissions; only a successful login marks the friends as
		// shared.
		FB.Login( FRIENDS_PERMISSIONS, delegate( bool loggedIn )
		{
			if( loggedIn )
			{
				_friendsShared = eFacebookPermission.granted;
				if( facebookFriendsAllowed != null )
				{
					facebookFriendsAllowed();
				}
			}
			else if( facebookFailure != null )
			{
				facebookFailure( "friends permission was not granted" );
			}
		} );
	}

	/// <summary>
	/// Builds GlobalDataModel.fbFriends anew, then asks the game service for the friends' households.
	/// </summary>
	public void GetAndPopulateFacebookFriendData()
	{
		// Cleared first so DataReady stays false until FriendsDataResult reports success.
		_dataReady = false;
		PopulateFacebookFriends();
		// Needs a connected player, since fbFriends starts with _you; the player's own uid goes
		// out with the friends' ids.
		_globalDataModel.GetFacebookFriendsData( _globalDataModel.fbFriends.ConvertAll( friend => friend.uid ), FriendsDataResult );
	}

	// GlobalDataModel.fbFriends: the player and the Facebook friends (the player is ranked among them).
	private void PopulateFacebookFriends()
	{
		// A new list each time, so friends from an earlier call do not linger; the player is
		// always at index 0.
		List<BraveBexFacebookUser> friends = new List<BraveBexFacebookUser>();
		friends.Add( _you );
		foreach( FacebookFriend fbFriend in FB.Friends )
		{
			BraveBexFacebookUser friend = new BraveBexFacebookUser();
			friend.uidStr = fbFriend.id;
			friend.uid = Convert.ToInt64( fbFriend.id );
			friend.pic = PictureURL( fbFriend.id );
			SplitName( fbFriend.name, friend );
			friends.Add( friend );
		}
		_globalDataModel.fbFriends = friends;
	}

	private void FriendsDataResult( int errorVal )
	{
		// Only 0 counts as success; any other value goes to facebookFailure with the code in the
		// message.
		if( errorVal == 0 )
		{
			_dataReady = true;
			if( facebookDataReady != null )
			{
				facebookDataReady();
			}
		}
		else if( facebookFailure != null )
		{
			facebookFailure( "could not get the friends' data, error " + errorVal );
		}
	}

	// The invite goes out as an app request to the friends, through Facebook's servers, which this sign-in does not
	// reach: the request is only logged.
	public void MakeFriendRequest( string message, BraveBexUtils.Action fallback )
	{
		Debug.Log( "[Facebook] app request to friends: " + message );
	}

	// App requests go through Facebook's servers, which this sign-in does not reach: the request is only logged.
	public void SendRequest( string title, string message, string toFbId, string data )
	{
		Debug.Log( "[Facebook] request \"" + title + "\" to " + toFbId + " (" + data + "): " + message );
	}

	public void DisconnectFacebook()
	{
		// Resets every piece of connection state, so FriendsShared goes back to unknown and a
		// later sign-in starts from scratch.
		FB.Logout();
		_connected = false;
		_dataReady = false;
		_friendsShared = eFacebookPermission.unknown;
		_connectedUserID = null;
		_you = null;
	}

	public void Logout()
	{
		DisconnectFacebook();
	}

	private static string PictureURL( string fbId )
	{
		// The picture path for the id, built by plain concatenation, so the id is not escaped.
		return "https://graph.facebook.com/" + fbId + "/picture";
	}

	/// <summary>
	/// Splits at the first space: "A B C" gives first_name "A" and last_name "B C". With no space
	/// only first_name is set; a null or empty name sets nothing.
	/// </summary>
	private static void SplitName( string name, BraveBexFacebookUser user )
	{
		if( string.IsNullOrEmpty( name ) )
		{
			return;
		}
		int space = name.IndexOf( ' ' );
		if( space < 0 )
		{
			user.first_name = name;
		}
		else
		{
			user.first_name = name.Substring( 0, space );
			user.last_name = name.Substring( space + 1 );
		}
	}
}
