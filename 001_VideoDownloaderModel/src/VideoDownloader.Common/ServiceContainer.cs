/*
 * Gives one instance per requested type, creating it with its parameterless constructor on the
 * first request and returning the same object on every later one.
 */
using System;
using System.Collections.Generic;

namespace VideoDownloader.Common
{
    /// <summary>
    /// Gives the one instance of a service class
    /// </summary>
    public static class ServiceContainer
    {
        /// <summary>
        /// Keyed by the exact requested type, so two related types each get their own instance.
        /// </summary>
        private static readonly Dictionary<Type, object> _services = new Dictionary<Type, object>();

        public static T Resolve<T>() where T : new()
        {
            // The lock makes the lookup and the add one step, so concurrent first calls create
            // only one instance; the constructor runs while the lock is held.
            lock (_services)
            {
                object service;
                if (!_services.TryGetValue(typeof(T), out service))
                {
                    service = new T();
                    _services.Add(typeof(T), service);
                }
                return (T)service;
            }
        }
    }
}
