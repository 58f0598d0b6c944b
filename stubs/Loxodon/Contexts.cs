// Stands in for Loxodon Framework (Contexts, Services, Localizations): plain stand-in, see README.
using System;
using System.Collections.Generic;
using System.Globalization;
using Loxodon.Framework.Services;

namespace Loxodon.Framework.Services
{
    /// <summary>
    /// Holds services by the type they were registered as.
    /// </summary>
    public interface IServiceContainer
    {
        void Register<T>(T target);

        /// <summary>The service registered as T, or default when there is none.</summary>
        T Resolve<T>();
    }

    public class ServiceContainer : IServiceContainer
    {
        private readonly Dictionary<Type, object> services = new Dictionary<Type, object>();

        public void Register<T>(T target)
        {
            services[typeof(T)] = target;
        }

        public T Resolve<T>()
        {
            object s;
            return services.TryGetValue(typeof(T), out s) ? (T)s : default(T);
        }
    }
}

namespace Loxodon.Framework.Contexts
{
    /// <summary>
    /// A scope of services.
    /// </summary>
    public class Context
    {
        private static ApplicationContext applicationContext;
        private readonly IServiceContainer container = new ServiceContainer();

        /// <summary>The one context of the whole program, made on first use.</summary>
        public static ApplicationContext GetApplicationContext()
        {
            if (applicationContext == null)
            {
                applicationContext = new ApplicationContext();
            }
            return applicationContext;
        }

        public IServiceContainer GetContainer()
        {
            return container;
        }

        public T GetService<T>()
        {
            return container.Resolve<T>();
        }
    }

    public class ApplicationContext : Context
    {
    }
}

namespace Loxodon.Framework.Localizations
{
    public static class Locale
    {
        /// <summary>The culture of the machine the program runs on.</summary>
        public static CultureInfo GetCultureInfo()
        {
            return CultureInfo.CurrentUICulture;
        }
    }
}
