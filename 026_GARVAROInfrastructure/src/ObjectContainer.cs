namespace GARVARO.Infrastructure
{
    /// <summary> Easily accessible object repository </summary>
    public static class ObjectContainer
    {
        //********************************************************************************
        /// <summary> Dictionary for adding an object in the container </summary>
        private static System.Collections.Generic.Dictionary<System.Type, object> lst = new System.Collections.Generic.Dictionary<System.Type, object>();

        /// <summary> Adds an instance of an object to the collection </summary>
        /// <typeparam name="T">The object type</typeparam>
        /// <param name="obj">The object instance</param>
        /// <param name="alreadyExistException">true if an exception should be thrown if an object instance already exist in the container, false to ignore</param>
        public static T AddSingleton<T>(T obj, bool alreadyExistException = true)
        {
            // A null instance is never stored and is returned unchanged, so Get later yields
            // default for that type.
            if (obj != null)
            {
                var type = typeof(T);
                // The key is the generic argument T, not obj.GetType(), so an instance passed as
                // its base type is found only under the base type.
                if (lst.ContainsKey(type))
                {
                    // With alreadyExistException false, the instance already stored is kept, the
                    // new one is dropped, and obj is still returned.
                    if (alreadyExistException) throw new System.Exception("An object already exist in the container for the type " + type);
                }
                else
                    lst.Add(typeof(T), obj);
            }
            return obj;
        }
        //********************************************************************************
        //********************************************************************************
        /// <summary> Adds an instance of an object typed with a specific interface + the object itself if not already defined </summary>
        /// <typeparam name="T">Object type</typeparam>
        /// <typeparam name="T2">Interface type</typeparam>
        /// <param name="obj">The object instance</param>
        /// <param name="alreadyExistException">true if an exception should be thrown if an object instance already exist in the container, false to ignore</param>
        public static T AddSingleton<T, T2>(T obj, bool alreadyExistException = true)
        {
            if (obj != null)
            {
                var type = typeof(T);
                if (lst.ContainsKey(type))
                {
                    if (alreadyExistException) throw new System.Exception("An object already exist in the container for the type " + type);
                }
                else
                    lst.Add(typeof(T), obj);

                // Each type is checked on its own, so a clash on T2 still leaves the T entry added
                // just before.
                var type2 = typeof(T2);
                if (lst.ContainsKey(type2))
                {
                    // Throwing here happens after T may already have been added, so the container
                    // can keep a partial registration.
                    if (alreadyExistException) throw new System.Exception("An object already exist in the container for the type " + type2);
                }
                else
                    lst.Add(typeof(T2), obj);
            }
            return obj;
        }
        //********************************************************************************
        //********************************************************************************
        /// <summary> Adds an instance of an object typed with 2 specific interface + the object itself if not already defined </summary>
        /// <typeparam name="T">Object type</typeparam>
        /// <typeparam name="T2">Interface 2 type</typeparam>
        /// <typeparam name="T3">Interface 3 type</typeparam>
        /// <param name="obj">The object instance</param>
        /// <param name="alreadyExistException">true if an exception should be thrown if an object instance already exist in the container, false to ignore</param>
        public static T AddSingleton<T, T2, T3>(T obj, bool alreadyExistException = true)
        {
            if (obj != null)
            {
                var type = typeof(T);
                if (lst.ContainsKey(type))
                {
                    if (alreadyExistException) throw new System.Exception("An object already exist in the container for the type " + type);
                }
                else
                    lst.Add(typeof(T), obj);

                var type2 = typeof(T2);
                if (lst.ContainsKey(type2))
                {
                    if (alreadyExistException) throw new System.Exception("An object already exist in the container for the type " + type2);
                }
                else
                    lst.Add(typeof(T2), obj);

                var type3 = typeof(T3);
                if (lst.ContainsKey(type3))
                {
                    if (alreadyExistException) throw new System.Exception("An object already exist in the container for the type " + type3);
                }
                else
                    lst.Add(typeof(T3), obj);
            }
            return obj;
        }
        //********************************************************************************
        //********************************************************************************
        /// <summary> Get the object corresponding to the specified type </summary>
        /// <typeparam name="T">Type of the object to retreive</typeparam>
        public static T Get<T>()
        {
            T returned;
            System.Type type = typeof(T);
            object buf;
            // An unregistered type gives default(T): null for reference types, the zero value for
            // value types.
            if (lst.TryGetValue(type, out buf)) returned = (T)buf;
            else returned = default(T);
            return returned;                       
        }
        //********************************************************************************
        public static void Reset()
        {
            // ObjectLoader<T> caches are static and not cleared here, so loaders that already
            // resolved an instance keep returning it after a reset.
            lst.Clear();
        }
    }

    /// <summary> Object loader that keep the found taget object in cache in order to optimize perfomances </summary>
    public class ObjectLoader<T> where T : class
    {
        //********************************************************************************
        /// <summary> Semaphore for acceding to the instance </summary>
        static object semInstance = new object();
        /// <summary> The cached instance object </summary>
        static T objInstance = null;
        /// <summary> Get the target object </summary>
        public T Get()
        {
            // The cache is static per closed T and shared by all ObjectLoader<T> instances. A null
            // lookup is not cached, so each call retries until the type is registered.
            if (objInstance is null)
            {
                lock (semInstance)
                {
                    // Checked again under the lock so only one thread performs the lookup when
                    // several see null at once.
                    if (objInstance is null) objInstance = GARVARO.Infrastructure.ObjectContainer.Get<T>();
                    return objInstance;
                }
            }
            else return objInstance;
        }
        //********************************************************************************
    }

}
