using System;

namespace GARVARO.Infrastructure
{
    /// <summary> One shared instance of T, created on first use. </summary>
    public class Singleton<T> where T : class
    {
        private static readonly Lazy<T> _instance = new Lazy<T>(() => (T)Activator.CreateInstance(typeof(T), true));

        public static T Instance
        {
            get { return _instance.Value; }
        }
    }
}
