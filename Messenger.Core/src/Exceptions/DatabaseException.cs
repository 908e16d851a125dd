/*
 * Wraps a database failure, reusing the inner exception's message.
 */
using System;

namespace Messenger.Core.Exceptions
{
    public class DatabaseException : Exception
    {
        public DatabaseException(Exception ex) : base(ex.Message, ex) { }
    }
}
