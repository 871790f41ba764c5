/*
 * Completion arguments for an asynchronous call. Result casts the first element of results to
 * LogonReturn, after RaiseExceptionIfNecessary throws if the call failed or was cancelled.
 */
using System;
using System.ComponentModel;

public class CreateUserCompletedEventArgs : AsyncCompletedEventArgs
{
    private object[] results;

    public CreateUserCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState)
        : base(exception, cancelled, userState)
    {
        this.results = results;
    }

    public BrinoVia.WebServices.ReturnObjects.LogonReturn Result
    {
        get
        {
            this.RaiseExceptionIfNecessary();
            return ((BrinoVia.WebServices.ReturnObjects.LogonReturn)(this.results[0]));
        }
    }
}
