/*
 * Wraps a file system failure, reusing the inner exception's message.
 */
using System;
namespace Messenger.Core.Exceptions
{
    public class FileSystemException : Exception
    {
        public FileSystemException(Exception ex)
            : base(ex.Message, ex) { }
    }
}
