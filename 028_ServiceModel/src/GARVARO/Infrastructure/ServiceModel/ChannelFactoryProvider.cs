/*
 * Caches WCF client channels per contract type and builds them on demand from endpoint settings
 * registered in advance. AddServiceEndpoint stores an EndpointConfig per interface type.
 * CreateChannel first looks for a cached channel, then for a cached ChannelFactory, and creates
 * and opens a factory only when neither exists. Three dictionaries keyed by contract type hold the
 * settings, the opened factories and the channels. Fault handlers on channels and factories evict
 * the faulted object from these caches, so the next CreateChannel builds a fresh one. Dispose
 * aborts callback contexts, closes all factories and channels, and clears every cache.
 */
#region Using

using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.ServiceModel.Channels;

#endregion

namespace GARVARO.Infrastructure.ServiceModel
{
    /// <summary>
    /// Class for managing WCF client connections.
    /// </summary>
    public class ChannelFactoryProvider : IDisposable
    {
        /// <summary>
        /// Default timeout in milliseconds, used when an endpoint was registered with 0; if this is
        /// also 0, channels keep the binding's own timeout.
        /// </summary>
        int operationTimeout;
        private LogContext logContext = new LogContext(LogLevel.DebugConsole);

        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="operationTimeout">Default operation timeout in milliseconds.</param>
        public ChannelFactoryProvider(int operationTimeout)
        {
            this.operationTimeout = operationTimeout;
        }

        #endregion

        /// <summary>
        /// Static, so one lock serializes cache access across every provider instance in the
        /// process, not just this one.
        /// </summary>
        private static Object _lockThis = new Object();
        #region Public Methods

        /// <summary>
        /// Registers a WCF client endpoint
        /// </summary>
        /// <param name="serviceInterface"></param>
        /// <param name="binding"></param>
        /// <param name="address"></param>
        /// <param name="callbackContext">Optional duplex context.</param>
        /// <param name="operationTimeout">Optional operation timeout in milliseconds.</param>
        public void AddServiceEndpoint(Type serviceInterface, Binding binding, EndpointAddress address, InstanceContext callbackContext = null, int operationTimeout = 0)
        {
            // The first registration for an interface wins; later calls with the same type are
            // ignored, so changing a binding or address needs a new provider. This runs outside
            // the lock, so registration should be done before channels are requested.
            if (!serviceEndpointCollection.ContainsKey(serviceInterface))
            {
                serviceEndpointCollection.Add(serviceInterface, new EndpointConfig(address, binding, callbackContext, operationTimeout));
            }
        }

        /// <summary>
        /// Gets or creates a WCF client endpoint.
        /// </summary>
        /// <typeparam name="T">Type of client endpoint</typeparam>
        /// <returns>The WCF client endpoint.</returns>
        public T CreateChannel<T>() where T : class
        {
            T _objectChannel = null;
            lock (_lockThis)
            {
                if (connectionCollection.ContainsKey(typeof(T)))
                {
                    // The as-cast yields null if the cached object is not a T, which then takes
                    // the create path below.
                    _objectChannel = connectionCollection[typeof(T)] as T;
                }
                // A null here means nothing is cached or the cast failed; if the type was never
                // registered, the factory is null and the method returns null instead of throwing.
                if (_objectChannel == null)
                {
                    ChannelFactory<T> factory = GetChannelFactory<T>();
                    logContext.Log("Creating new connection for: " + typeof(T).ToString(), LogLevel.DebugConsole);
                    if (factory != null)
                    {
                        _objectChannel = factory.CreateChannel();
                        // Caching happens before the event hooks, all under the lock, so a Faulted
                        // event raised on another thread waits until the channel is fully
                        // registered before evicting it.
                        connectionCollection.Add(typeof(T), _objectChannel);
                        ((IClientChannel)_objectChannel).Faulted += ChannelFactoryProvider_Faulted;
                        ((IClientChannel)_objectChannel).Closed += ChannelFactoryProvider_Closed;

                        // Example: endpoint registered with 0 and provider default 30000 gives
                        // TimeSpan of 30 seconds; with both 0 no timeout is assigned.
                        int timeout = GetOperationTimeout<T>();
                        if (timeout != 0)
                            ((IClientChannel)_objectChannel).OperationTimeout = TimeSpan.FromMilliseconds(timeout);
                    }
                }
            }
            return _objectChannel;
        }

        /// <summary>
        /// Returns the per-endpoint timeout if one was registered and is non-zero, otherwise the
        /// provider default.
        /// </summary>
        private int GetOperationTimeout<T>() where T : class
        {
            int timeout = 0;
            if (serviceEndpointCollection.ContainsKey(typeof(T)))
            {
                timeout = serviceEndpointCollection[typeof(T)].GetOperationTimeout();
            }
            if (timeout == 0)
            {
                timeout = this.operationTimeout;
            }
            return timeout;
        }

        private ChannelFactory<T> GetChannelFactory<T>() where T : class
        {
            ChannelFactory _channelFactory = null;
            if (serviceEndpointCollection.ContainsKey(typeof(T)))
            {
                EndpointConfig _serviceContract = serviceEndpointCollection[typeof(T)];
                // A factory is built once per contract type and reused for every later channel of
                // that type until a fault or cleanup removes it.
                if (!factoryCollection.TryGetValue(typeof(T), out _channelFactory))
                {
                    _channelFactory = CreateChannelFactory<T>(_serviceContract);
                    // Added only after CreateChannelFactory returns, so if Open throws nothing is
                    // cached and the exception reaches the caller of CreateChannel.
                    factoryCollection.Add(typeof(T), _channelFactory);
                }
            }
            else
            {
                logContext.Log("Channel factory not GetChannelFactory in configuration collection", LogLevel.Log);
            }
            // Cast back to ChannelFactory<T>; DuplexChannelFactory<T> derives from it, so both
            // kinds pass.
            return _channelFactory as ChannelFactory<T>;
        }

        private ChannelFactory CreateChannelFactory<T>(EndpointConfig endpoint)
        {
            ChannelFactory _channelFactory = null;

            if (endpoint.GetCallbackContext() == null)
            {
                _channelFactory = new ChannelFactory<T>(endpoint.GetBinding(), endpoint.GetEndpoint());
            }
            else
            {
                _channelFactory = new DuplexChannelFactory<T>(endpoint.GetCallbackContext(), endpoint.GetBinding(), endpoint.GetEndpoint());
            }

            // Hooked before Open so that a fault during or after opening reaches the eviction
            // handler.
            _channelFactory.Faulted += ChannelFactoryProvider_FaultedFactory;

            _channelFactory.Open();
            return _channelFactory;
        }

        void ChannelFactoryProvider_Closed(object sender, EventArgs e)
        {
            logContext.Log("Channel Closed", LogLevel.DebugConsole);
        }

        void ChannelFactoryProvider_Faulted(object sender, EventArgs e)
        {
            lock (_lockThis)
            {
                logContext.Log("Channel Faulted", LogLevel.Log);

                // The sender is the channel proxy that raised the event; it is removed from the
                // cache by reference, then closed.
                IClientChannel _currentObject = (IClientChannel)sender;
                RemoveChannelFromCaches(_currentObject);

                // Reading RemoteAddress on a faulted or closed channel may throw; the exception is
                // swallowed so the handler finishes quietly.
                try
                {
                    logContext.Log("Channel Faulted for: " + _currentObject.RemoteAddress.Uri.ToString(), LogLevel.Log);
                }
                catch (Exception) { };
            }
        }

        void ChannelFactoryProvider_FaultedFactory(object sender, EventArgs e)
        {
            lock (_lockThis)
            {
                ChannelFactory _currentFactory = (ChannelFactory)sender;

                logContext.Log("Factory Faulted", LogLevel.Log);


                // Close on a faulted factory normally throws; CloseFactory swallows that and
                // aborts it.
                CloseFactory(_currentFactory);

                // ChannelFactory<T> and DuplexChannelFactory<T> each carry one generic argument,
                // the contract type, which is the key used in both caches.
                Type[] genericArgumentTypes = _currentFactory.GetType().GetGenericArguments();
                if (genericArgumentTypes != null && genericArgumentTypes.Length == 1)
                {
                    Type _currentType = genericArgumentTypes[0];

                    //remove from caches
                    if (factoryCollection.ContainsKey(_currentType))
                    {
                        factoryCollection.Remove(_currentType);
                    }

                    // The cached channel for the same contract is also evicted, since it came from
                    // the faulted factory; if none is cached, null is passed and nothing happens.
                    RemoveChannelFromCaches((connectionCollection.TryGetValue(_currentType, out object channel) ? channel : null) as IClientChannel);
                }
            }
        }

        private void RemoveChannelFromCaches(IClientChannel _currentObject)
        {
            if (_currentObject != null)
            {
                // Unsubscribing first keeps the Close and Abort below from re-entering these
                // handlers.
                _currentObject.Faulted -= ChannelFactoryProvider_Faulted;
                _currentObject.Closed -= ChannelFactoryProvider_Closed;

                // Found by the channel itself: a proxy's own type is the contract only on .NET Framework.
                foreach (Type key in new List<Type>(connectionCollection.Keys))
                {
                    // Keys are copied into a list first because removing entries while enumerating
                    // the dictionary itself would throw; every key mapped to this proxy is
                    // removed.
                    if (connectionCollection[key] == _currentObject)
                        connectionCollection.Remove(key);
                }

                // Closing happens after eviction, so even if Close fails the channel is no longer
                // handed out.
                CloseChannel(_currentObject);
            }
        }

        public void CleanupChannelByType<T>() where T : class
        {
            T _objectChannel = null;
            lock (_lockThis)
            {
                // Lookup is by the contract type T; if no channel of that type is cached, the call
                // does nothing.
                if (connectionCollection.ContainsKey(typeof(T)))
                {
                    _objectChannel = connectionCollection[typeof(T)] as T;
                }
                if (_objectChannel != null)
                {
                    logContext.Log("Closing Channel: " + typeof(T).ToString(), LogLevel.DebugConsole);

                    RemoveChannelFromCaches((_objectChannel as IClientChannel));
                }
            }
        }

        public void CleanupFactoryByType<T>() where T : class
        {
            lock (_lockThis)
            {
                ChannelFactory _currentFactory = null;
                logContext.Log("Closing ChannelFactory: " + typeof(T).ToString(), LogLevel.DebugConsole);

                if (factoryCollection.TryGetValue(typeof(T), out _currentFactory))
                {
                    // The handler is removed before closing so the closing factory does not
                    // trigger the fault-eviction path as well.
                    _currentFactory.Faulted -= ChannelFactoryProvider_FaultedFactory;
                    CloseFactory(_currentFactory);

                    factoryCollection.Remove(typeof(T));
                }
                else
                {
                    logContext.Log("Type not found in cache: " + typeof(T).ToString(), LogLevel.DebugConsole);
                }

            }
        }

        private void CloseChannel(IClientChannel objectClientChannel)
        {
            // Close is tried first for an orderly shutdown; if it throws, as on a faulted channel,
            // Abort still runs, and calling Abort after a successful Close has no further effect.
            try { objectClientChannel.Close(); }
            catch { }
            try { objectClientChannel.Abort(); }
            catch { }
        }

        private void CloseFactory(ChannelFactory objectFactory)
        {
            try { objectFactory.Close(); }
            catch { }
            try { objectFactory.Abort(); }
            catch { }
        }

        #endregion

        #region IDisposable Implementation

        /// <summary>
        /// Implementation of IDisposable.Dispose.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// Disposes the object.
        /// </summary>
        /// <param name="disposing">False when called from the destructor.</param>
        protected void Dispose(bool disposing)
        {
            // Nothing is released when disposing is false; all work is done under the shared
            // static lock.
            if (disposing)
            {
                lock (_lockThis)
                {
                    try
                    {
                        // Each callback context is aborted on its own, so one failing context does
                        // not stop the rest.
                        foreach (KeyValuePair<Type, EndpointConfig> serviceEndpoint in serviceEndpointCollection)
                        {
                            if (serviceEndpoint.Value.GetCallbackContext() != null)
                            {
                                try
                                {
                                    serviceEndpoint.Value.GetCallbackContext().Abort();
                                }
                                catch { }

                            }
                        }
                    }
                    catch {}

                    foreach (Type currentFactoryKey in factoryCollection.Keys)
                    {
                        CloseFactory(factoryCollection[currentFactoryKey]);
                    }

                    // Channels are copied into a list first because CleanupChannel removes entries
                    // from connectionCollection, which cannot change while it is enumerated.
                    var objectsToClose = new List<IClientChannel>();
                    foreach (Type currentChannelKey in connectionCollection.Keys)
                    {
                        objectsToClose.Add(connectionCollection[currentChannelKey] as IClientChannel);
                    }
                    objectsToClose.ForEach(obj => CleanupChannel(obj));

                    //Cleanup all cached connections.
                    serviceEndpointCollection.Clear();
                    // The factories were closed above without unsubscribing their Faulted handler;
                    // clearing the dictionaries leaves the provider empty, with no registrations,
                    // so it must be filled again before reuse.
                    factoryCollection.Clear();
                    connectionCollection.Clear();
                }
            }
        }

        private void CleanupChannel(IClientChannel obj)
        {
            RemoveChannelFromCaches(obj);
        }
        #endregion

        #region Private Properties and Members
        /// <summary>
        /// Dictionary collection of connection configuration mapped by Type.
        /// </summary>
        private Dictionary<Type, EndpointConfig> serviceEndpointCollection = new Dictionary<Type,EndpointConfig>();

        /// <summary>
        /// Dictionary collection of objects mapped by their interface type.
        /// </summary>
        private Dictionary<Type, object> connectionCollection = new Dictionary<Type,object>();

        /// <summary>
        /// Dictionary collection of channelfactories mapped by interface type.
        /// </summary>
        private Dictionary<Type, ChannelFactory> factoryCollection = new Dictionary<Type,ChannelFactory>();

        #endregion
    }
}
