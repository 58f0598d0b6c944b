// Stands in for Loxodon Framework (Loxodon.Log: ILog, ILogFactory, LogImpl, Level): plain stand-in, see README.
using System;

namespace Loxodon.Log
{
    /// <summary>
    /// How much a logger lets through: everything, errors only, or nothing.
    /// </summary>
    public enum Level
    {
        ALL,
        ERROR,
        OFF
    }

    /// <summary>
    /// A named logger.
    /// </summary>
    public interface ILog
    {
        bool IsErrorEnabled { get; }

        void Error(object message);
    }

    /// <summary>
    /// Makes loggers and holds the level they share.
    /// </summary>
    public interface ILogFactory
    {
        Level Level { get; }

        bool InUnity { get; }

        ILog GetLogger(Type type);

        ILog GetLogger(string name);
    }

    /// <summary>
    /// A logger that writes to the Unity console (or standard error outside Unity).
    /// </summary>
    public class LogImpl : ILog
    {
        private readonly string name;
        private readonly ILogFactory factory;

        public LogImpl(string name, ILogFactory factory)
        {
            this.name = name;
            this.factory = factory;
        }

        public bool IsErrorEnabled
        {
            get { return factory.Level <= Level.ERROR; }
        }

        public void Error(object message)
        {
            if (!IsErrorEnabled)
            {
                return;
            }
            string line = "[" + name + "] " + message;
            if (factory.InUnity)
            {
                UnityEngine.Debug.LogError(line);
            }
            else
            {
                Console.Error.WriteLine(line);
            }
        }
    }
}
