/*
 * Completes a TaskCompletionSource, passed in on every call, with a result, one or many
 * exceptions, or cancellation. The pairs mirror TaskCompletionSource itself, whose Set methods
 * throw if the task is already complete while its TrySet methods return false.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace bbttu;

/// <summary>
/// Methods to be called after successful or unsuccessful asynchronous operation.
/// </summary>
interface ICompletionHandler<T>
{
    bool TrySetResult(T result, TaskCompletionSource<T> tcs);
    void SetResult(T result, TaskCompletionSource<T> tcs);

    bool TrySetExceptions(IEnumerable<System.Exception> errors, TaskCompletionSource<T> tcs);
    bool TrySetException(System.Exception error, TaskCompletionSource<T> tcs);
    void SetExceptions(IEnumerable<System.Exception> errors, TaskCompletionSource<T> tcs);
    void SetException(System.Exception error, TaskCompletionSource<T> tcs);

    bool TrySetCanceled(TaskCompletionSource<T> tcs);
    void SetCanceled(TaskCompletionSource<T> tcs);
}
