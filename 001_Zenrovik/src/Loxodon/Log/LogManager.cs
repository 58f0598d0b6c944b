/*
 * Static entry point for loggers. Requests go to the factory set through Registry when one is set,
 * and otherwise to the built-in DefaultLogFactory that Default exposes.
 */
using System;

namespace Loxodon.Log
{
    public static class LogManager
    {
        private static readonly DefaultLogFactory _defaultFactory = new DefaultLogFactory();
        private static ILogFactory _factory = null;

        public static DefaultLogFactory Default
        {
            get { return _defaultFactory; }
        }

        public static ILog GetLogger(Type type)
        {
            if (_factory != null)
                return _factory.GetLogger(type);

            return _defaultFactory.GetLogger(type);
        }

        public static ILog GetLogger(string name)
        {
            if (_factory != null)
                return _factory.GetLogger(name);

            return _defaultFactory.GetLogger(name);
        }

        public static void Registry(ILogFactory factory)
        {
            // Registering the same instance again is accepted. Any different factory, including
            // null, throws once one is set. Registering null first leaves the default factory in
            // use.
            if (_factory != null && !object.ReferenceEquals(_factory, factory))
                throw new Exception("Don't register log factory many times");

            _factory = factory;
        }
    }
}
