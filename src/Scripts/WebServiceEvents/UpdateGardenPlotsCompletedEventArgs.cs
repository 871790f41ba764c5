/*
 * Completion arguments for an asynchronous call. Result casts the first element of results to
 * UpdateListReturn, after RaiseExceptionIfNecessary throws if the call failed or was cancelled.
 */
using System;
using System.ComponentModel;

public class UpdateGardenPlotsCompletedEventArgs : AsyncCompletedEventArgs
{
    private object[] results;

    public UpdateGardenPlotsCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState)
        : base(exception, cancelled, userState)
    {
        this.results = results;
    }

    public BrinoVia.WebServices.ReturnObjects.UpdateListReturn Result
    {
        get
        {
            this.RaiseExceptionIfNecessary();
            return ((BrinoVia.WebServices.ReturnObjects.UpdateListReturn)(this.results[0]));
        }
    }
}
