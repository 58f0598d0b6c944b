// Stands in for TriLib's model loader (TriLibCore.ContextualizedError): plain stand-in, see README.
using System;

namespace TriLibCore
{
    /// <summary>A load failure: the exception that ended the load and the load's context.</summary>
    public class ContextualizedError : Exception, IContextualizedError
    {
        private readonly object _context;

        public ContextualizedError(Exception innerException, object context) : base(innerException.Message, innerException)
        {
            _context = context;
        }

        public Exception GetInnerException()
        {
            return InnerException;
        }

        public object GetContext()
        {
            return _context;
        }

        public override string ToString()
        {
            return InnerException.ToString();
        }
    }
}
