/*
 * Completion arguments for an asynchronous call. Result casts the first element of results to
 * MessagesReturn, after RaiseExceptionIfNecessary throws if the call failed or was cancelled.
 */
using System;
using System.ComponentModel;

public class GetMessagesCompletedEventArgs : AsyncCompletedEventArgs
{
    private object[] results;

    public GetMessagesCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState)
        : base(exception, cancelled, userState)
    {
        this.results = results;
    }

    public BrinoVia.WebServices.ReturnObjects.MessagesReturn Result
    {
        get
        {
            this.RaiseExceptionIfNecessary();
            return ((BrinoVia.WebServices.ReturnObjects.MessagesReturn)(this.results[0]));
        }
    }
}
