/*
 * A plain exception for session errors, with only the message constructors.
 */
using System;

namespace TrackIT.Validation
{
    public class SessionException : Exception
    {
        public SessionException() : base()
        {
        }

        public SessionException(string message) : base(message)
        {
        }
    }
}
