/*
 * Hands out loggers on demand and caches each under its key, so repeated requests for the same
 * type or name return the same LogImpl instance. The Level and InUnity settings live on this
 * factory, and every logger it creates is given a reference to it.
 */
using System;
using System.Collections.Generic;

namespace Loxodon.Log
{
    public class DefaultLogFactory : ILogFactory
    {
        private Level _level;
        /// <summary>
        /// Type lookups use the type's FullName as the key, while name lookups use the raw string,
        /// and both share this one dictionary. A name equal to a type's FullName therefore returns
        /// that type's logger.
        /// </summary>
        private Dictionary<string, ILog> repositories = new Dictionary<string, ILog>();

        private bool inUnity = true;

        public DefaultLogFactory()
        {
        }

        public Level Level
        {
            get { return _level; }
            set { _level = value; }
        }

        public bool InUnity
        {
            get { return this.inUnity; }
            set { this.inUnity = value; }
        }

        public ILog GetLogger<T>()
        {
            return this.GetLogger(typeof(T));
        }

        public ILog GetLogger(Type type)
        {
            ILog log;
            if (repositories.TryGetValue(type.FullName, out log))
                return log;

            // The logger is named with the short type Name but cached under FullName. Two types
            // with the same Name in different namespaces get separate loggers that carry equal
            // names.
            log = new LogImpl(type.Name, this);
            repositories[type.FullName] = log;
            return log;
        }

        public ILog GetLogger(string name)
        {
            ILog log;
            if (repositories.TryGetValue(name, out log))
                return log;

            log = new LogImpl(name, this);
            repositories[name] = log;
            return log;
        }
    }
}
