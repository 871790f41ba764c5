/*
 * Handler signature taking a MessagesReturn, the shape InboxPanel.ShowMessages has.
 */
using BrinoVia.WebServices.ReturnObjects;

public delegate void InboxListCallback(MessagesReturn messages);
