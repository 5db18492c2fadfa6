/*
 * Carries one read-only log message string as event data, fixed when the object is constructed.
 */
using System;

namespace TPCLDrvSetup
{
    public class LogEventArgs : EventArgs
    {
        private readonly string _message;

        public LogEventArgs(string message)
        {
            this._message = message;
        }

        public string Message
        {
            get { return _message; }
        }
    }
}
