/*
 * Resolves helper instances by interface. An explicit Register mapping wins; otherwise
 * ConfigManager is asked for a default implementation, and if both fail a KeyNotFoundException
 * names the interface. Create builds a fresh instance on each call, while Get keeps one per
 * interface until Register replaces that mapping.
 */
using System;
using System.Collections.Generic;

namespace TorlaVex.Config.Helpers.Impls
{
    /// <summary>
    /// Maps helper interfaces to implementations, with optional cached single instances; Register,
    /// Create and Get take the same lock.
    /// </summary>
    public class HelperFactory : IHelperFactory
    {
        /// <summary>
        /// Maps interface type to implementation type. A registered type is built with
        /// Activator.CreateInstance, so it needs a public parameterless constructor.
        /// </summary>
        private readonly Dictionary<Type, Type> r_interfaceDic = new Dictionary<Type, Type>();
        /// <summary>
        /// Instances handed out by Get, keyed by interface; Create neither reads nor fills this.
        /// </summary>
        private readonly Dictionary<Type, object> r_singleInstances = new Dictionary<Type, object>();
        public void Register<TInterface, TImpl>() where TInterface : IHelper where TImpl : TInterface
        {
            lock (this)
            {
                var itfType = typeof(TInterface);
                // Throws for a class type argument, which the generic constraints alone would
                // accept.
                ConfigRelated.Verify.ThrowIf(!itfType.IsInterface, "TInterface must be interface");
                var implType = typeof(TImpl);
                r_interfaceDic[itfType] = implType;
                // Dropping the cached instance makes the next Get build the newly registered type
                // instead of returning the old one.
                r_singleInstances.Remove(itfType);
            }
        }

        public TInterface Create<TInterface>() where TInterface : IHelper
        {
            lock (this)
            {
                if (r_interfaceDic.TryGetValue(typeof(TInterface), out var type))
                {
                    return (TInterface)Activator.CreateInstance(type)!;
                }
                if (ConfigRelated.ConfigManager.TryCreateDefaultImplement<TInterface>(out var helper))
                {
                    return helper;
                }
                throw new KeyNotFoundException(typeof(TInterface).FullName);
            }
        }

        /// <summary>
        /// Get caches the first instance per interface; reading and filling the cache happen under
        /// the lock, so parallel first calls share one instance.
        /// </summary>
        public TInterface Get<TInterface>() where TInterface : IHelper
        {
            lock (this)
            {
                if (r_singleInstances.TryGetValue(typeof(TInterface), out var obj))
                {
                    return (TInterface)obj;
                }
                TInterface repo;
                if (r_interfaceDic.TryGetValue(typeof(TInterface), out var type))
                {
                    repo = (TInterface)Activator.CreateInstance(type)!;
                }
                else if (ConfigRelated.ConfigManager.TryCreateDefaultImplement<TInterface>(out var helper))
                {
                    repo = helper;
                }
                else
                {
                    throw new KeyNotFoundException(typeof(TInterface).FullName);
                }
                // The cache entry is written only after construction succeeds, so a throwing
                // constructor leaves nothing cached and the next call tries again.
                r_singleInstances[typeof(TInterface)] = repo;
                return repo;
            }
        }
    }
}
