using System;

namespace VideoDownloader.Model.Exceptions
{
    /// <summary>
    /// Represents an error raised when a factory gets an unexpected task type.
    /// </summary>
    public class FactoryException : Exception
    {
        public FactoryException(string unexpectedTaskType)
            : base(unexpectedTaskType)
        {
        }

        public FactoryException()
        {

        }
    }
}
