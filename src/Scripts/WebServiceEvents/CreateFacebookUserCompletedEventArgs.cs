/*
 * Completion arguments holding only the error, the cancel flag and the user state; the results
 * array is not kept.
 */
using System;
using System.ComponentModel;

public class CreateFacebookUserCompletedEventArgs : AsyncCompletedEventArgs
{
    public CreateFacebookUserCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState)
        : base(exception, cancelled, userState)
    {
    }
}
