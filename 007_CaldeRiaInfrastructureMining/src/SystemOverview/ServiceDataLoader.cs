/*
 * Loads one kind of service data into memory and announces each accepted value to subscribers.
 * Init reads a JSON embedded resource and deserializes it. It then passes the result to
 * ConsiderLoad along with the last downloaded copy, so a newer download wins over the built-in
 * data. ConsiderLoad can also be called directly with fresh downloads. It runs under a lock, may
 * reject input by version, stores what it accepts in LatestData, and then raises ProcessData.
 * Every failure is logged and none is rethrown.
 */
using GARVARO.Infrastructure;
using GARVARO.Infrastructure.Utils;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CaldeRia.Infrastructure.Mining.SystemOverview
{
    public class ServiceDataLoader<T>
        where T : SystemVersionBase
    {
        /// <summary>
        /// Starts at 0, so when versioning is on, input whose Version is 0 or negative is never
        /// accepted.
        /// </summary>
        private int currentVersion;

        /// <summary>
        /// Serializes ConsiderLoad so that the version check, the data update and the event call
        /// act as one step.
        /// </summary>
        private object locker = new object();

        private string featureDescription;
        private bool useVersioning;

        private EventHandler<T> processData;

        private T latestData;

        /// <summary>
        /// The add and remove accessors swap the delegate with compare-and-exchange and retry if
        /// another thread changed it between the read and the swap, so no subscription is lost
        /// without taking the lock.
        /// </summary>
        public event EventHandler<T> ProcessData
        {
            add
            {
                EventHandler<T> handler = this.processData;
                EventHandler<T> handler2;
                do
                {
                    handler2 = handler;
                    EventHandler<T> value2 = (EventHandler<T>)Delegate.Combine(handler2, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref this.processData, value2, handler2);
                }
                while ((object)handler != (object)handler2);
            }
            remove
            {
                EventHandler<T> handler = this.processData;
                EventHandler<T> handler2;
                do
                {
                    handler2 = handler;
                    EventHandler<T> value2 = (EventHandler<T>)Delegate.Remove(handler2, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref this.processData, value2, handler2);
                }
                while ((object)handler != (object)handler2);
            }
        }

        /// <summary>
        /// Read without the lock; it holds whichever input was accepted last, and is null before
        /// the first load.
        /// </summary>
        public T LatestData { get { return this.latestData; } }

        private void UpdateData(T input)
        {
            this.latestData = input;
        }

        public ServiceDataLoader()
        {
        }

        /// <summary>
        /// When the resource text is null or empty, the method only logs and returns. In that case
        /// even considerLastDownloadedData is not loaded, because ConsiderLoad is never called.
        /// </summary>
        public void Init(string featureDescription, Type type, string embededResource, T considerLastDownloadedData, bool useVersioning)
        {
            this.featureDescription = featureDescription;
            this.useVersioning = useVersioning;

            try
            {
                string jsonString = AssemblyHelper.LoadTextResource(type, embededResource);

                if (String.IsNullOrEmpty(jsonString))
                {
                    Logger.LogMessage(featureDescription + " failed to load from embeded resource.");
                    return;
                }

                var dataObj = Newtonsoft.Json.JsonConvert.DeserializeObject<T>(jsonString);

                this.ConsiderLoad(dataObj, considerLastDownloadedData);
            }
            catch (Exception exc)
            {
                Logger.LogException(exc, true, featureDescription, false, true);
            }
        }

        /// <summary>
        /// Handlers run inside the lock. An exception from a handler is caught and logged here, but
        /// only after currentVersion and latestData have already been updated.
        /// </summary>
        public void ConsiderLoad(T inputObj, T considerLastDownloadedData = null)
        {
            try
            {
                lock (this.locker)
                {
                    if (inputObj == null)
                    {
                        Logger.LogMessage(featureDescription + ": Aborted load as input is null");
                        return;
                    }

                    // With versioning off, any non-null input replaces the data and
                    // considerLastDownloadedData is ignored.
                    if (useVersioning)
                    {
                        var version = inputObj.Version;

                        if (considerLastDownloadedData != null)
                        {
                            var comp = considerLastDownloadedData.Version;

                            // Example: input Version 5, last download 7, current 3. The download
                            // replaces the input, and 7 > 3 upgrades the data to 7. If current
                            // were already 7, the load would be skipped.
                            if (comp > version)
                            {
                                version = comp;
                                inputObj = considerLastDownloadedData;
                            }
                        }

                        if (version <= this.currentVersion)
                        {
                            Logger.LogMessage(featureDescription + ": Skipped upgrade as up to date: " + this.currentVersion);
                            return;
                        }

                        // The upgrade message is written only after a first load, that is, when
                        // currentVersion is no longer 0.
                        if (this.currentVersion > 0)
                        {
                            Logger.LogMessage(featureDescription + ": Upgrade to version: " + version + " from: " + this.currentVersion);
                        }

                        this.currentVersion = version;
                    }

                    this.UpdateData(inputObj);

                    // The delegate is copied to a local so that a concurrent unsubscribe cannot
                    // null it between the check and the call.
                    var eh = this.processData;

                    if (eh != null)
                        eh(this, inputObj);
                }
            }
            catch (Exception exc)
            {
                Logger.LogException(exc, true, "Failed update: " + featureDescription, false, true);
            }
        }
    }
}
