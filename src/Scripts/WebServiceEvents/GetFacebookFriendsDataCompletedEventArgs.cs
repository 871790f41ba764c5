/*
 * Completion arguments for an asynchronous call. Result casts the first element of results to
 * FacebookFriendsReturn, after RaiseExceptionIfNecessary throws if the call failed or was
 * cancelled.
 */
using System;
using System.ComponentModel;

public class GetFacebookFriendsDataCompletedEventArgs : AsyncCompletedEventArgs
{
    private object[] results;

    public GetFacebookFriendsDataCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState)
        : base(exception, cancelled, userState)
    {
        this.results = results;
    }

    public BrinoVia.WebServices.ReturnObjects.FacebookFriendsReturn Result
    {
        get
        {
            this.RaiseExceptionIfNecessary();
            return ((BrinoVia.WebServices.ReturnObjects.FacebookFriendsReturn)(this.results[0]));
        }
    }
}
