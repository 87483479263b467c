/*
 * Times a named block of work with a stopwatch started in the constructor; Dispose stops it and
 * logs the elapsed milliseconds, so a using block measures its own body. PerformanceEnum builds
 * the names of an enum's values once per type and returns them by position.
 */
using System;

namespace GARVARO.Infrastructure
{
    public class PerfMeasure : IDisposable
    {
        System.Diagnostics.Stopwatch stopWatch = new System.Diagnostics.Stopwatch();
        string name;
        public PerfMeasure(string name)
        {
            this.name = name;
            stopWatch.Start();
        }
        //********************************************************************************
        /// <summary> Executes the specifed action the specified number of time to test the peformance loss on each call </summary>
        public T Test<T>(Func<T> func, int runCount)
        {
            // When runCount is zero or negative the loop never runs and default(T) is returned;
            // otherwise only the last call's result comes back.
            T returned = default(T);
            for (int i = 0; i < runCount; i++)
                returned = func.Invoke();

            return returned;
        }
        //********************************************************************************
        public void Stop()
        {
            stopWatch.Stop();
        }
        public void Log()
        {
            Logger.LogMessage("PERFENCE TEST (" + name + ") = " + stopWatch.ElapsedMilliseconds.ToString() + "ms");
        }
        public void Dispose()
        {
            Stop();
            Log();
        }                
    }
    //************************************************************
    /// <summary> Static class for automatic generation of a string table corresponding to an enum value </summary>
    public class PerformanceEnum<T> where T : struct
    {
        /// <summary>
        /// Filled once per closed generic type, in the order Enum.GetValues returns; GetString
        /// indexes it by position, so an index outside the array throws IndexOutOfRangeException.
        /// </summary>
        static readonly string[] list = GenerateList();
        static string[] GenerateList()
        {
            System.Collections.IList collection = System.Enum.GetValues(typeof(T));
            string[] returned = new string[collection.Count];
            for (int i = 0; i < collection.Count; i++)
                returned[i] = collection[i].ToString();
            return returned;
        }
        public static string GetString(int enumInt)
        {
            return list[enumInt];
        }
    }
}
