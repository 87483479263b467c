/*
 * Base class for service proxies that run each call through a cached WCF channel and retry once
 * after a recoverable failure. MakeServiceRequest can serialize calls with an instance lock, then
 * takes a channel from the ChannelFactoryProvider and invokes the caller's delegate on it.
 * Channel-state exceptions lead to eviction of the cached channel and factory before a retry;
 * other exceptions go to the overridable HandleServiceException, which decides whether a retry is
 * tried. FaultException results are never retried, and enableExceptions controls whether failures
 * are rethrown or turned into default(R).
 */
#region Using

using System;
using System.ServiceModel;

#endregion

namespace GARVARO.Infrastructure.ServiceModel
{
    /// <summary>
    /// Base class to manage WCF client connections.
    /// </summary>
    public abstract class ChannelProviderBase
    {
        string serverName;
        /// <summary>
        /// When true, every request on this instance runs under lockThis, so only one call at a
        /// time uses the channels.
        /// </summary>
        bool lockConnections;

        protected ChannelFactoryProvider channelFactoryManager;

        private readonly object lockThis = new object();

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="operationTimeout">Default operation timeout in milliseconds.</param>
        /// <param name="hostname">Server hostname.</param>
        /// <param name="connectionLock">Turn off WCF connection multithreading.</param>
        public ChannelProviderBase(int operationTimeout, String hostname, bool connectionLock = false)
        {
            serverName = hostname;
            lockConnections = connectionLock;
            channelFactoryManager = new ChannelFactoryProvider(operationTimeout);
        }

        /// <summary>
        /// Shutdown all wcf channels cleanly.
        /// </summary>
        public void Shutdown()
        {
            channelFactoryManager.Dispose();
        }

        /// <summary>
        /// Provides a client channel and wraps exception handling around service calls.
        /// </summary>
        /// <typeparam name="T">Type of service interface</typeparam>
        /// <typeparam name="R">Return type of Func var</typeparam>
        /// <param name="invokeHandler">Implemented delegate of the wcf service.</param>
        /// <returns></returns>
        protected R MakeServiceRequest<T, R>(Func<T, R> invokeHandler, bool enableExceptions = false) where T : class
        {
            R result;
            if (lockConnections)
            {
                lock (lockThis)
                {
                    result = MakeServiceRequestInternal(invokeHandler, enableExceptions);
                }
            }
            else
            {
                result = MakeServiceRequestInternal(invokeHandler, enableExceptions);
            }

            return result;
        }

        private R MakeServiceRequestInternal<T, R>(Func<T, R> invokeHandler, bool enableExceptions) where T : class
        {
            // The three flags below drive whether the caches are cleaned, whether a retry is made
            // and whether the exception escapes.
            bool exceptionHandled = false;

            R _result = default(R);
            bool bSuccess = false;
            bool bFaulted = false;
            bool bBusinessFault = false;
            try
            {

                T channelObject = channelFactoryManager.CreateChannel<T>();
                _result = invokeHandler.Invoke(channelObject);
                bSuccess = true;
            }

            catch (System.ServiceModel.ProtocolException)
            {
                // These four exception types mean the cached channel or factory is no longer
                // usable, so they are logged and marked for eviction and retry, and are never
                // rethrown from here.
                bFaulted = true;
                Logger.LogError("Please confirm that the <serviceMetadata> element is enabled in your host application configuration file and that the primary address has the proper scheme for the " + typeof(T) + " contract. " + serverName);
            }
            catch (System.ServiceModel.CommunicationObjectFaultedException)
            {
                bFaulted = true;
                Logger.LogError("Attempted to connect to already faulted channel " + typeof(T) + " contract. " + serverName);
            }
            catch (System.ObjectDisposedException)
            {
                bFaulted = true;
                Logger.LogError("Attempted to connect to disposed " + typeof(T) + " contract. " + serverName);
            }
            catch(System.ServiceModel.CommunicationObjectAbortedException)
            {
                bFaulted = true;
                Logger.LogError("Attempted to connect to aborted " + typeof(T) + " contract. " + serverName);
            }
            catch (Exception e)
            {
                // FaultException derives from CommunicationException, so the default handler marks
                // it handled; bBusinessFault still stops the retry and makes it rethrow or log.
                bBusinessFault = e is FaultException;
                exceptionHandled = HandleServiceException(e);
                // Example: a TimeoutException is not a CommunicationException, so it is unhandled;
                // with enableExceptions true it is rethrown, otherwise it is logged and default(R)
                // is returned without a retry.
                if (enableExceptions && (!exceptionHandled || bBusinessFault)) throw e;

                // Handled communication errors other than FaultException are not logged here
                // because the retry below will report them if it fails; EndpointNotFoundException
                // is never logged at this point.
                if((!exceptionHandled || bBusinessFault) && !(e is EndpointNotFoundException)) Logger.LogException(e, false, ". " + serverName);
            }

            if (bFaulted)
            {
                // The channel is evicted before the factory so the next CreateChannel rebuilds
                // both from the registered endpoint settings.
                channelFactoryManager.CleanupChannelByType<T>();
                channelFactoryManager.CleanupFactoryByType<T>();

                exceptionHandled = true;
            }

            //if we bifurcated out early try a new connection
            if (!bSuccess && exceptionHandled && !bBusinessFault)
            {
                // For a handled CommunicationException no eviction is done, so CreateChannel
                // returns the cached channel unless its Faulted event has already removed it.
                try
                {

                    T channelObject = channelFactoryManager.CreateChannel<T>();
                    _result = invokeHandler.Invoke(channelObject);
                }
                catch (EndpointNotFoundException)
                {
                }

                catch (Exception e)
                {
                    // The log call passes true only when the message contains one of two fixed
                    // texts, and false otherwise; either way the exception is rethrown only if
                    // enableExceptions is set.
                    if (e.Message.ToString().Contains("Die Firewall- bzw. Proxyserverkonfiguration verfügt möglicherweise nicht über entsprechende Zugriffsrichtlinien") || e.Message.ToString().Contains("Der Zeitraum für den Vorgang ist abgelaufen")) {
                        Logger.LogException(e, true, "Https transfer needs to be enabled " + serverName);
                    }
                    else {
                        Logger.LogException(e, false, "Https transfer needs to be enabled " + serverName);
                    }

                    if (enableExceptions) throw e;
                }
            }
            // Holds default(R) when both attempts failed and no exception was rethrown.
            return _result;
        }

        /// <summary>
        /// Create a dispatch type mapping for abstract heirarchy.
        /// Allows for more RPC coupling.
        /// </summary>
        /// <param name="exceptionType"></param>
        /// <returns>True to handle exception, false to rethrow.</returns>
        protected virtual bool HandleServiceException(Exception exceptionType)
        {
            // Override to choose which exceptions count as recoverable and are retried; the
            // default accepts any CommunicationException.
            return (exceptionType is CommunicationException);
        }
    }
}
