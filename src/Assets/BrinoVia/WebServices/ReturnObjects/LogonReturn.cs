/*
 * The service's reply to a log-on: the user's name, Facebook id, status flags, session string and
 * last access time, with the error code from ReturnObject.
 */
using System;
using BrinoVia.WebServices.Enums;

namespace BrinoVia.WebServices.ReturnObjects
{
    public class LogonReturn : ReturnObject
    {
        public LogonReturn()
            : base()
        {
        }

        public string Username
        {
            get;
            set;
        }

        public long FacebookID
        {
            get;
            set;
        }

        public long StatusFlags
        {
            get;
            set;
        }

        public string Session
        {
            get;
            set;
        }

        public DateTime LastAccess
        {
            get;
            set;
        }
    }
}
