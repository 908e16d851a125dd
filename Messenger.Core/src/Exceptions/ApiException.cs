/*
 * Wraps an API failure from plain text, or from an inner exception whose message it reuses.
 */
using System;

namespace Messenger.Core.Exceptions
{
    public class ApiException : Exception
    {
        public ApiException(Exception ex)
            : base(ex.Message, ex) { }

        public ApiException(string message) : base(message) { }
    }
}
