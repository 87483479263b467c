using System.Threading.Tasks;

namespace GARVARO.Infrastructure
{
    public static class TaskExtensions
    {
        /// <summary> Lets the task run on unobserved; a failure is logged under the given name. </summary>
        public static void FireAndForget(this Task task, string name)
        {
            task.ContinueWith(t => Logger.LogException(t.Exception, true, name), TaskContinuationOptions.OnlyOnFaulted);
        }
    }
}
