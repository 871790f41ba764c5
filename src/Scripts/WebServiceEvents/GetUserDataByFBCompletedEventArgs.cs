/*
 * Completion arguments for an asynchronous call. Result casts the first element of results to
 * UserDataReturn, after RaiseExceptionIfNecessary throws if the call failed or was cancelled.
 */
using System;
using System.ComponentModel;

public class GetUserDataByFBCompletedEventArgs : AsyncCompletedEventArgs
{
    private object[] results;

    public GetUserDataByFBCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState)
        : base(exception, cancelled, userState)
    {
        this.results = results;
    }

    public BrinoVia.WebServices.ReturnObjects.UserDataReturn Result
    {
        get
        {
            this.RaiseExceptionIfNecessary();
            return ((BrinoVia.WebServices.ReturnObjects.UserDataReturn)(this.results[0]));
        }
    }
}
