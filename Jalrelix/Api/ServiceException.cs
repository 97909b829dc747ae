using System;

namespace Jalrelix.Api
{
    /// <summary>
    /// Thrown when the search service cannot be reached or answers with an error.
    /// </summary>
    public class ServiceException : Exception
    {
        public ServiceException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
