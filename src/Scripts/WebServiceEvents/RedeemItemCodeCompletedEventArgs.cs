/*
 * Completion arguments for an asynchronous call. Result casts the first element of results to
 * IdReturn, after RaiseExceptionIfNecessary throws if the call failed or was cancelled.
 */
using System;
using System.ComponentModel;

public class RedeemItemCodeCompletedEventArgs : AsyncCompletedEventArgs
{
    private object[] results;

    public RedeemItemCodeCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState)
        : base(exception, cancelled, userState)
    {
        this.results = results;
    }

    public BrinoVia.WebServices.ReturnObjects.IdReturn Result
    {
        get
        {
            this.RaiseExceptionIfNecessary();
            return ((BrinoVia.WebServices.ReturnObjects.IdReturn)(this.results[0]));
        }
    }
}
