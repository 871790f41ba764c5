/*
 * Completion arguments for an asynchronous call. Result casts the first element of results to
 * UpdateReturn, after RaiseExceptionIfNecessary throws if the call failed or was cancelled.
 */
using System;
using System.ComponentModel;

public class UpdatePlacedItemCompletedEventArgs : AsyncCompletedEventArgs
{
    private object[] results;

    public UpdatePlacedItemCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState)
        : base(exception, cancelled, userState)
    {
        this.results = results;
    }

    public BrinoVia.WebServices.ReturnObjects.UpdateReturn Result
    {
        get
        {
            this.RaiseExceptionIfNecessary();
            return ((BrinoVia.WebServices.ReturnObjects.UpdateReturn)(this.results[0]));
        }
    }
}
