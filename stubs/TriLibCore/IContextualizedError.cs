// Stands in for TriLib's model loader (TriLibCore.IContextualizedError): plain stand-in, see README.
using System;

namespace TriLibCore
{
    /// <summary>A load failure with the context of the load it ended.</summary>
    public interface IContextualizedError
    {
        Exception GetInnerException();
        object GetContext();
    }
}
