/*
 * Completion arguments for an asynchronous call. Result casts the first element of results to
 * ReturnObject, after RaiseExceptionIfNecessary throws if the call failed or was cancelled.
 */
using System;
using System.ComponentModel;

public class RemoveGardenPlotsByGardenIDCompletedEventArgs : AsyncCompletedEventArgs
{
    private object[] results;

    public RemoveGardenPlotsByGardenIDCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState)
        : base(exception, cancelled, userState)
    {
        this.results = results;
    }

    public BrinoVia.WebServices.ReturnObjects.ReturnObject Result
    {
        get
        {
            this.RaiseExceptionIfNecessary();
            return ((BrinoVia.WebServices.ReturnObjects.ReturnObject)(this.results[0]));
        }
    }
}
