using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Collections.Concurrent;

namespace Rebex
{
	/// <summary>
	/// Dynamic function composition utility methods to make it easy to combine lambda expressions.
	/// </summary>
	internal static class RebexPatcher
	{
		/// <summary>
		/// The function that does nothing and returns an already completed task.
		/// </summary>
		public static readonly Func<Task> DoNothingAsync = new Func<Task>(() => Task.FromResult(0));

		#region Making functions lazily evaluate only once.

		/// <summary>
		/// Applies the "lazy" patch to the function. Only the first invocation will evaluate the original function and
		/// all the subsequent invocations will return the same value that was returned by the first invocation.
		/// </summary>
		/// <typeparam name="T">The type of the return value of the original function.</typeparam>
		/// <param name="originalFunction">The function to be evaluated once only. Cannot be null.</param>
		/// <returns>The patched function. Not synchronized, so concurrent first invocations may each evaluate the original function.</returns>
		public static Func<T> CacheFirstInvocation<T>(this Func<T> originalFunction)
		{
			if (originalFunction == null) throw new ArgumentNullException("originalFunction");

			var cached = false;
			var cachedValue = default(T);

			// The flag is kept apart from the value because default(T) may be a legitimate result.
			// With a null check instead, a function returning null would run on every call.
			return new Func<T>(() =>
				{
					if (!cached)
					{
						// The value is stored first and the flag is set only after it. If the
						// original function throws, nothing is cached, and the next call tries
						// again.
						var tmp = originalFunction();
						cachedValue = tmp;
						cached = true;
					}
					return cachedValue;
				});
		}

		#endregion

		#region Making functions lazily evaluate only once for a distinct set of arguments.

		/// <summary>
		/// Applies the "lazy" patch to the function. Only the first invocation per each distinct set of passed 
		/// arguments will evaluate the original function and all the subsequent invocations will return the same value that
		/// was returned by the first invocation.
		/// </summary>
		/// <typeparam name="TR">The type of the return value of the original function.</typeparam>
		/// <typeparam name="TA1">The type of the first argument of the original function.</typeparam>
		/// <param name="originalFunction">The function to be evaluated once per each distinct set of passed arguments.</param>
		/// <returns>The patched function. Under concurrent invocations the original function may be evaluated more than once, but the same value is always returned for each argument.</returns>
		public static Func<TA1, TR> CacheFirstInvocation<TR, TA1>(this Func<TA1, TR> originalFunction)
		{
			// This cache is keyed by argument, so each distinct argument gets its own entry.
			// Entries are never removed, so the cache grows with every new argument value. A null
			// key makes the dictionary throw.
			var cache = new ConcurrentDictionary<TA1, TR>();

			return new Func<TA1, TR>(
				(TA1 a1) =>
					{
						var r = default(TR);
						// This fast path skips the call for arguments that are already cached. Two
						// threads may both miss here and both evaluate the function.
						var cached = cache.TryGetValue(a1, out r);
						if (!cached)
						{
							var tmp = originalFunction(a1);
							// GetOrAdd keeps whichever value was stored first, so a thread that
							// loses the race returns the winner's value rather than its own. This
							// keeps every caller seeing the same result for a given argument.
							r = cache.GetOrAdd(a1, tmp);
						}
						return r;
					});
		}

		#endregion

		#region Ordering functions sequentially until first non-null value.

		/// <summary>
		/// Composes the sequence of functions so that the first function is invoked and if it returns null then the next
		/// function is invoked and so on.
		/// </summary>
		/// <typeparam name="TR">The type to which all the functions return.</typeparam>
		/// <param name="firstFunc">The first function to try. Cannot be null.</param>
		/// <param name="otherFuncs">Remaining functions to try. Can be empty but cannot be null.</param>
		/// <returns>The composed function.</returns>
		public static Func<TR> OrderBy<TR>(this Func<TR> firstFunc, IEnumerable<Func<TR>> otherFuncs)
			where TR : class
		{
			if (firstFunc == null) throw new ArgumentNullException("firstFunc");
			if (otherFuncs == null) throw new ArgumentNullException("otherFuncs");

			return new Func<TR>(
				() =>
					{
						var r = firstFunc();
						if (r == null)
						{
							// The sequence is copied to an array on every call, so a lazy
							// enumerable is enumerated again each time. The fallbacks run in
							// order, and the first non-null result wins.
							r = TryInvokeAll(otherFuncs.ToArray());
						}
						return r;
					});
		}

		/// <summary>
		/// Composes the sequence of functions so that the first function is invoked and if it returns null then the next
		/// function is invoked and so on.
		/// </summary>
		/// <typeparam name="TR">The type to which all the functions return.</typeparam>
		/// <param name="firstFunc">The first function to try. Cannot be null.</param>
		/// <param name="otherFuncs">Remaining functions to try. Can be empty but cannot be null.</param>
		/// <returns>The composed function.</returns>
		public static Func<TR> OrderBy<TR>(this Func<TR> firstFunc, params Func<TR>[] otherFuncs)
			where TR : class
		{
			if (firstFunc == null) throw new ArgumentNullException("firstFunc");
			if (otherFuncs == null) throw new ArgumentNullException("otherFuncs");

			// This is computed once when the composition is built. The array itself is captured by
			// reference, so later changes to its elements are seen by later calls.
			var hasOthers = otherFuncs.Length != 0;

			return new Func<TR>(
				() =>
					{
						var r = firstFunc();
						if (r == null)
						{
							if (hasOthers)
							{
								// Calling OrderBy again here dispatches to the IEnumerable
								// overload, because Skip returns a sequence. The remaining
								// functions are then tried in array order until one returns
								// non-null.
								r = otherFuncs[0].OrderBy(otherFuncs.Skip(1))();
							}
							else
							{
								// When there are no fallbacks, a null result from the first
								// function is returned as null.
								r = default(TR);
							}
						}
						return r;
					});
		}

		/// <summary>
		/// Composes the sequence of functions with one parameter so that the first function is invoked and if it returns null then the next
		/// function is invoked and so on.
		/// </summary>
		/// <typeparam name="TA1">The type of the parameter of the functions.</typeparam>
		/// <typeparam name="TR">The type to which all the functions return.</typeparam>
		/// <param name="firstFunc">The first function to try. Cannot be null.</param>
		/// <param name="otherFuncs">Remaining functions to try. Can be empty but cannot be null.</param>
		/// <returns>The composed function.</returns>
		public static Func<TA1, TR> OrderBy<TA1, TR>(this Func<TA1, TR> firstFunc, params Func<TA1, TR>[] otherFuncs)
			where TR : class
		{
			if (firstFunc == null) throw new ArgumentNullException("firstFunc");
			if (otherFuncs == null) throw new ArgumentNullException("otherFuncs");

			// The argument is bound to every function when each call is made. The chain then
			// behaves like the parameterless version, and a function after the first non-null
			// result is never called.
			return new Func<TA1, TR>(
				(p) =>
				{
					// Select is lazy, so the binding happens inside the IEnumerable overload's
					// ToArray. Only the functions that are reached are ever invoked.
					return firstFunc.BindArgument(p)
									.OrderBy(otherFuncs
												.Select(f => f.BindArgument(p)))();
				});
		}

		/// <summary>
		/// Returns the function that takes no parameter and invokes the original function with one parameter.
		/// </summary>
		/// <typeparam name="TA1">The type of the parameter.</typeparam>
		/// <typeparam name="TR">The return value of the function.</typeparam>
		/// <param name="originalFunc">The original function. Cannot be null.</param>
		/// <param name="parameterValue">The value of the parameter that will be passed to the original function</param>
		/// <returns>The patched function with no parameters.</returns>
		public static Func<TR> BindArgument<TA1, TR>(this Func<TA1, TR> originalFunc, TA1 parameterValue)
		{
			if (originalFunc == null) throw new ArgumentNullException("originalFunc");

			// The bound value is captured once. If it is a reference type, every call shares the
			// same instance.
			return new Func<TR>(() => originalFunc(parameterValue));
		}

		#endregion

		#region Convert to function.

		/// <summary>
		/// Converts the action to function with an empty return value.
		/// </summary>
		/// <param name="action">The action to convert. Cannot be null.</param>
		/// <returns>The original action patched to return the empty value always.</returns>
		public static Func<Nothing> AsFunction(this Action action)
		{
			if (action == null) throw new ArgumentNullException("action");

			// Nothing.Empty lets an Action flow through APIs that expect a Func, such as
			// ExecuteAndCatch and the exception wrappers.
			return new Func<Nothing>(
				() =>
				{
					action();
					return Nothing.Empty;
				});
		}

		/// <summary>
		/// Converts the action to function with an empty return value.
		/// </summary>
		/// <typeparam name="TA">The type of the parameter of the action.</typeparam>
		/// <param name="action">The action to convert. Cannot be null.</param>
		/// <returns>The original action patched to return the empty value always.</returns>
		public static Func<TA, Nothing> AsFunction<TA>(this Action<TA> action)
		{
			if (action == null) throw new ArgumentNullException("action");

			return new Func<TA, Nothing>(
				(a) =>
				{
					action(a);
					return Nothing.Empty;
				});
		}

		#endregion

		#region Chaining functions.

		/// <summary>
		/// Concatenates two functions so that they are invoked one after another and the result of the first function
		/// is passed as the paramter to the second function.
		/// </summary>
		/// <typeparam name="TA">The parameter type of the first function.</typeparam>
		/// <typeparam name="TB">The return value type of the first function. Must be the same as the parameter type of the second function.</typeparam>
		/// <typeparam name="TC">The return value type of the second function.</typeparam>
		/// <param name="firstFunc">The first function to be evaluated. Cannot be null.</param>
		/// <param name="secondFunc">The second function to be evaluated. Takes as parameter the return value of the firstFunc. Cannot be null.</param>
		/// <returns>The function that will invoke the first and the second function in sequence.</returns>
		public static Func<TA, TC> ChainedWith<TA, TB, TC>(this Func<TA, TB> firstFunc, Func<TB, TC> secondFunc)
		{
			if (firstFunc == null) throw new ArgumentNullException("firstFunc");
			if (secondFunc == null) throw new ArgumentNullException("secondFunc");

			// secondFunc always receives firstFunc's result. Neither function is called until the
			// composed function is invoked.
			return new Func<TA, TC>((p) => { return secondFunc(firstFunc(p)); });
		}

		#endregion

		#region Invoke function.

		/// <summary>
		/// Invokes the function with the specified parameter.
		/// </summary>
		/// <typeparam name="TA1">The type of the parameter.</typeparam>
		/// <typeparam name="TR">The type of the return value of the function.</typeparam>
		/// <param name="func">The function to invoke. Cannot be null.</param>
		/// <param name="p1">The first parameter.</param>
		/// <returns>The return value of the function.</returns>
		public static TR Invoke<TA1, TR>(this Func<TA1, TR> func, TA1 p1)
		{
			if (func == null) throw new ArgumentNullException("func");

			return func(p1);
		}

		#endregion

		#region Binding arguments.

		/// <summary>
		/// Returns an equivalent function with one argument less. The first argument to the function is preset to the specified value.
		/// </summary>
		/// <typeparam name="TA1">The type of the first argument to the function.</typeparam>
		/// <typeparam name="TA2">The type of the second argument to the function.</typeparam>
		/// <typeparam name="TR">The return type of the function.</typeparam>
		/// <param name="func">The original function.</param>
		/// <param name="p1">The preset value to the first argument.</param>
		/// <returns>The equivalent function with one parameter (return value is unaffected).</returns>
		public static Func<TA2, TR> BindFirstParam<TA1, TA2, TR>(this Func<TA1, TA2, TR> func, TA1 p1)
		{
			if (func == null) throw new ArgumentNullException("func");

			return new Func<TA2, TR>((p2) => { return func(p1, p2); });
		}

		/// <summary>
		/// Returns an equivalent function with one argument less. The first argument to the function is preset to the specified value.
		/// </summary>
		/// <typeparam name="TA1">The type of the first argument to the function.</typeparam>
		/// <typeparam name="TA2">The type of the second argument to the function.</typeparam>
		/// <typeparam name="TA3">The type of the third argument to the function.</typeparam>
		/// <typeparam name="TR">The return type of the function.</typeparam>
		/// <param name="func">The original function.</param>
		/// <param name="p1">The preset value to the first argument.</param>
		/// <returns>The equivalent function with two parameters (return value is unaffected).</returns>
		public static Func<TA2, TA3, TR> BindFirstParam<TA1, TA2, TA3, TR>(this Func<TA1, TA2, TA3, TR> func, TA1 p1)
		{
			if (func == null) throw new ArgumentNullException("func");

			return new Func<TA2, TA3, TR>((p2, p3) => { return func(p1, p2, p3); });
		}

		/// <summary>
		/// Returns an equivalent function with one argument less. The first argument to the function is preset to the specified value.
		/// </summary>
		/// <typeparam name="TA1">The type of the first argument to the function.</typeparam>
		/// <typeparam name="TA2">The type of the second argument to the function.</typeparam>
		/// <typeparam name="TA3">The type of the third argument to the function.</typeparam>
		/// <typeparam name="TA4">The type of the fourth argument to the function.</typeparam>
		/// <typeparam name="TR">The return type of the function.</typeparam>
		/// <param name="func">The original function.</param>
		/// <param name="p1">The preset value to the first argument.</param>
		/// <returns>The equivalent function with three parameters (return value is unaffected).</returns>
		public static Func<TA2, TA3, TA4, TR> BindFirstParam<TA1, TA2, TA3, TA4, TR>(this Func<TA1, TA2, TA3, TA4, TR> func, TA1 p1)
		{
			if (func == null) throw new ArgumentNullException("func");

			return new Func<TA2, TA3, TA4, TR>((p2, p3, p4) => { return func(p1, p2, p3, p4); });
		}

		/// <summary>
		/// Returns an equivalent function with one argument less. The first argument to the function is preset to the specified value.
		/// </summary>
		/// <typeparam name="TA1">The type of the first argument to the function.</typeparam>
		/// <typeparam name="TA2">The type of the second argument to the function.</typeparam>
		/// <typeparam name="TA3">The type of the third argument to the function.</typeparam>
		/// <typeparam name="TA4">The type of the fourth argument to the function.</typeparam>
		/// <typeparam name="TA5">The type of the fifth argument to the function.</typeparam>
		/// <typeparam name="TR">The return type of the function.</typeparam>
		/// <param name="func">The original function.</param>
		/// <param name="p1">The preset value to the first argument.</param>
		/// <returns>The equivalent function with four parameters (return value is unaffected).</returns>
		public static Func<TA2, TA3, TA4, TA5, TR> BindFirstParam<TA1, TA2, TA3, TA4, TA5, TR>(this Func<TA1, TA2, TA3, TA4, TA5, TR> func, TA1 p1)
		{
			if (func == null) throw new ArgumentNullException("func");

			return new Func<TA2, TA3, TA4, TA5, TR>((p2, p3, p4, p5) => { return func(p1, p2, p3, p4, p5); });
		}

		#endregion

		#region Combining conditions together.

		/// <summary>
		/// If the original condition is true then the next condition is evaluated as well and its result 
		/// is returned, otherwise returns false.
		/// </summary>
		/// <param name="originalCondition">The original condition. Cannot be null.</param>
		/// <param name="nextCondition">The next condition to evaluate if the original condition returns true. Cannot be null.</param>
		/// <returns>True only if both the first and the next condition evaluate to true.</returns>
		public static Func<bool> AndThen(this Func<bool> originalCondition, Func<bool> nextCondition)
		{
			if (originalCondition == null) throw new ArgumentNullException("originalCondition");
			if (nextCondition == null) throw new ArgumentNullException("nextCondition");

			return new Func<bool>(() =>
			{
				// This uses short-circuit evaluation, so nextCondition runs only when
				// originalCondition returns true. Side effects in nextCondition are skipped
				// otherwise.
				return (originalCondition() && nextCondition());
			});
		}

		/// <summary>
		/// If the original condition is true then the next condition is evaluated as well and its result 
		/// is returned, otherwise returns false.
		/// </summary>
		/// <typeparam name="TA1">The type of single parameter to both conditions.</typeparam>
		/// <param name="originalCondition">The original condition. Cannot be null.</param>
		/// <param name="nextCondition">The next condition to evaluate if the original condition returns true. Cannot be null.</param>
		/// <returns>True only if both the first and the next condition evaluate to true.</returns>
		public static Func<TA1, bool> AndThen<TA1>(this Func<TA1, bool> originalCondition, Func<TA1, bool> nextCondition)
		{
			if (originalCondition == null) throw new ArgumentNullException("originalCondition");
			if (nextCondition == null) throw new ArgumentNullException("nextCondition");

			return new Func<TA1, bool>((a) =>
			{
				return (originalCondition(a) && nextCondition(a));
			});
		}

		/// <summary>
		/// If the original condition is true then true is returned straight, otherwise continues
		/// with the evaluation of the next condition and returns its result.
		/// </summary>
		/// <param name="originalCondition">The original condition. Cannot be null.</param>
		/// <param name="nextCondition">The next condition to evaluate if the original condition returns false. Cannot be null.</param>
		/// <returns>True if either of the conditions evaluates to true.</returns>
		public static Func<bool> OrElse(this Func<bool> originalCondition, Func<bool> nextCondition)
		{
			if (originalCondition == null) throw new ArgumentNullException("originalCondition");
			if (nextCondition == null) throw new ArgumentNullException("nextCondition");

			return new Func<bool>(() =>
			{
				// This uses short-circuit evaluation, so nextCondition runs only when
				// originalCondition returns false.
				return (originalCondition() || nextCondition());
			});
		}

		#endregion

		#region Making "async" function out of the sync.

		/// <summary>
		/// Converts the synchronous function into "async" function (therefore not really "async" but a wrapper
		/// artificially returning a task of the original function value.
		/// </summary>
		/// <typeparam name="T">Type of the return value of the original function.</typeparam>
		/// <param name="originalFunction">The function to be "turned" into "async" function (really a wrapper "artificially" providing "await" functionality). Cannot be null.</param>
		/// <returns>The "async" function artificially providing "await" capability to the one calling this patched function.</returns>
		public static Func<Task<T>> MakeAsync<T>(this Func<T> originalFunction)
		{
			if (originalFunction == null) throw new ArgumentNullException("originalFunction");

			// Everything runs synchronously on the calling thread. The returned task is already
			// completed, either with the result or faulted with the thrown exception.
			return new Func<Task<T>>(() =>
				{
					// A TaskCompletionSource is used so that an exception becomes a faulted task
					// instead of being thrown to the caller of the delegate.
					var tcs = new TaskCompletionSource<T>();
					try
					{
						var r = originalFunction();
						tcs.TrySetResult(r);
					}
					catch (Exception e)
					{
						tcs.TrySetException(e);
					}

					return tcs.Task;
				});
		}

		#endregion

		#region Global exception handling functions.

		/// <summary>
		/// Executes the given function (in a try-catch block). If an exception is thrown, then the exceptionalFunc 
		/// is executed with the exception passed as the argument.
		/// </summary>
		/// <typeparam name="TR">The return type of both the functions.</typeparam>
		/// <param name="originalFunc">The function to keep an eye on. Cannot be null.</param>
		/// <param name="exceptionalFunc">The function to call if an exception is thrown in the original function. Cannot be null.</param>
		/// <returns>The return value of the original function or the return value of the exceptionalFunc if an exception is thrown.</returns>
		public static TR ExecuteAndCatch<TR>(this Func<TR> originalFunc, Func<Exception, TR> exceptionalFunc)
		{
			if (originalFunc == null) throw new ArgumentNullException("originalFunc");
			if (exceptionalFunc == null) throw new ArgumentNullException("exceptionalFunc");

			// Every exception is caught, including ones thrown by a nested call. Exceptions thrown
			// by exceptionalFunc itself escape to the caller.
			try
			{
				return originalFunc();
			}
			catch (Exception ex)
			{
				return exceptionalFunc(ex);
			}
		}

		/// <summary>
		/// Executes the given function (in a try-catch block). If an exception is thrown, the exception 
		/// is ignored by calling the default function that takes exception as parameter and returns the default value.
		/// </summary>
		/// <typeparam name="TR">The type of the return value.</typeparam>
		/// <param name="originalFunc">The function to execute. Cannot be null.</param>
		/// <returns>Return value of the original function if no exception is thrown, otherwise the default value.</returns>
		public static TR IgnoreExceptions<TR>(this Func<TR> originalFunc)
		{
			// DefaultExceptionHandler discards the exception, so the caller receives default(TR),
			// for example null or 0, which cannot be told apart from a real default result. A null
			// originalFunc is rejected by ExecuteAndCatch.
			return originalFunc.ExecuteAndCatch(DefaultExceptionHandler<TR>);
		}

		/// <summary>
		/// Executes the given action (in a try-catch block). If an exception is thrown, the exception 
		/// is ignored.
		/// </summary>
		/// <param name="action">The action to execute. Cannot be null.</param>
		public static void IgnoreExceptions(this Action action)
		{
			if (action == null) throw new ArgumentNullException("action");

			// The action is adapted to a Func so it can reuse the function overload. The Nothing
			// result is discarded.
			action.AsFunction().IgnoreExceptions();
		}

		/// <summary>
		/// Wraps the given function so that each evaluation executes it in a try-catch block. If the original function doesn't throw an exception,
		/// the return value of the original function is returned straight through. If an exception is thrown,
		/// the result of calling exceptionalFunc with the exception is returned.
		/// </summary>
		/// <typeparam name="TR">The type of the return value.</typeparam>
		/// <param name="originalFunc">The function to execute. Cannot be null.</param>
		/// <param name="exceptionalFunc">The function to call if an original function throws an exception. Cannot be null.</param>
		/// <returns>The wrapper function.</returns>
		public static Func<TR> WithExceptionHandler<TR>(
			this Func<TR> originalFunc,
			Func<Exception, TR> exceptionalFunc)
		{
			if (originalFunc == null) throw new ArgumentNullException("originalFunc");
			if (exceptionalFunc == null) throw new ArgumentNullException("exceptionalFunc");

			// A new try/catch wraps each invocation. Exceptions are not cached between calls.
			return new Func<TR>(() => originalFunc.ExecuteAndCatch(exceptionalFunc));
		}

		/// <summary>
		/// Wraps the given function so that each evaluation executes it in a try-catch block. If an exception is thrown,
		/// the exception is ignored and the default value is returned.
		/// </summary>
		/// <typeparam name="TR">The type of the return value.</typeparam>
		/// <param name="originalFunc">The function to execute. Cannot be null.</param>
		/// <returns>The wrapper function.</returns>
		public static Func<TR> IgnoringExceptions<TR>(this Func<TR> originalFunc)
		{
			if (originalFunc == null) throw new ArgumentNullException("originalFunc");

			// A failed call returns default(TR) rather than throwing, and the next call tries
			// again.
			return new Func<TR>(() => originalFunc.IgnoreExceptions());
		}

		/// <summary>
		/// Wraps the asynchronous function with single argument so that any exception it throws is ignored.
		/// </summary>
		/// <typeparam name="TA">The type of the argument.</typeparam>
		/// <param name="originalFunc">The function to wrap. Cannot be null.</param>
		/// <returns>The wrapper function.</returns>
		public static Func<TA, Task> IgnoringExceptions<TA>(this Func<TA, Task> originalFunc)
		{
			if (originalFunc == null) throw new ArgumentNullException("originalFunc");

			// Each call returns a task that completes normally even when the original function
			// throws synchronously or its task faults.
			return new Func<TA, Task>((a) => originalFunc.IgnoreExceptions(a));
		}

		/// <summary>
		/// Wraps the asynchronous function with two arguments so that any exception it throws is ignored.
		/// </summary>
		/// <typeparam name="TA1">The first argument of the original function.</typeparam>
		/// <typeparam name="TA2">The second argument of the original function.</typeparam>
		/// <param name="originalFunc">The function to wrap. Cannot be null.</param>
		/// <returns>The wrapper function.</returns>
		public static Func<TA1, TA2, Task> IgnoringExceptions<TA1, TA2>(this Func<TA1, TA2, Task> originalFunc)
		{
			if (originalFunc == null) throw new ArgumentNullException("originalFunc");

			return new Func<TA1, TA2, Task>((a, b) => originalFunc.IgnoreExceptions(a, b));
		}

		/// <summary>
		/// Wraps the given function so that each evaluation executes it in a try-catch block. If the original function doesn't throw an exception,
		/// the return value of the original function is returned straight through. If an exception is thrown,
		/// the result of calling exceptionalFunc with the exception is returned.
		/// </summary>
		/// <param name="originalFunc">The function to execute and keep an eye on. Cannot be null.</param>
		/// <param name="exceptionalFunc">The function to call when exception has occurred in the original function. Cannot be null.</param>
		/// <returns>The wrapper function that executes the original function inside a try/catch and calls the exceptionalFunc for any thrown exception.</returns>
		public static Func<Nothing> WithExceptionHandler<TR>(
			this Func<Nothing> originalFunc,
			Func<Exception, Nothing> exceptionalFunc)
		{
			if (originalFunc == null) throw new ArgumentNullException("originalFunc");
			if (exceptionalFunc == null) throw new ArgumentNullException("exceptionalFunc");

			return new Func<Nothing>(() =>
			{
				return originalFunc.ExecuteAndCatch(exceptionalFunc);
			});
		}

		/// <summary>
		/// Wraps the given action so that each evaluation executes it in a try-catch block. If an exception is thrown,
		/// the exceptionalAction is called with the exception.
		/// </summary>
		/// <param name="originalAction">The action to execute. Cannot be null.</param>
		/// <param name="exceptionalAction">The action to call when original action throws an exception. Cannot be null.</param>
		/// <returns>The function whose evaluation executes the original action inside a try/catch.</returns>
		public static Func<Nothing> WithExceptionHandler<TR>(
			this Action originalAction,
			Action<Exception> exceptionalAction)
		{
			if (originalAction == null) throw new ArgumentNullException("originalAction");
			if (exceptionalAction == null) throw new ArgumentNullException("exceptionalAction");

			return new Func<Nothing>(() =>
			{
				// The exception handler's Nothing result becomes the wrapper's result, so the
				// caller cannot tell success from a handled failure.
				return originalAction.AsFunction().ExecuteAndCatch(exceptionalAction.AsFunction());
			});
		}

		/// <summary>
		/// Executes the given asynchronous function with the specified argument. If it throws an exception, the exceptionalFunc is awaited.
		/// </summary>
		/// <typeparam name="TA">The type of the argument.</typeparam>
		/// <param name="originalFunc">The function to execute. Cannot be null.</param>
		/// <param name="argument">The argument passed to the original function.</param>
		/// <param name="exceptionalFunc">The function to call if the original throws an exception. Cannot be null.</param>
		/// <returns>The task of the whole execution.</returns>
		public static async Task ExecuteAndCatch<TA>(
			this Func<TA, Task> originalFunc,
			TA argument,
			Func<Exception, Task> exceptionalFunc)
		{
			if (originalFunc == null) throw new ArgumentNullException("originalFunc");
			if (exceptionalFunc == null) throw new ArgumentNullException("exceptionalFunc");

			// Both a synchronous throw from originalFunc and a faulted returned task are caught
			// here. This holds because the call itself sits inside the try.
			try
			{
				// ConfigureAwait(false) avoids resuming on the caller's synchronization context,
				// so this wrapper does not deadlock if a caller blocks on it.
				await originalFunc(argument).ConfigureAwait(false);
			}
			catch (Exception e)
			{
				// A fault in exceptionalFunc's own task escapes, because it is awaited outside the
				// try.
				await exceptionalFunc(e).ConfigureAwait(false);
			}
		}

		/// <summary>
		/// Executes the given asynchronous function with the specified arguments. If it throws an exception, the exceptionalFunc is awaited.
		/// </summary>
		/// <typeparam name="TA1">The type of the first argument.</typeparam>
		/// <typeparam name="TA2">The type of the second argument.</typeparam>
		/// <param name="originalFunc">The function to execute. Cannot be null.</param>
		/// <param name="argument1">The first argument passed to the original function.</param>
		/// <param name="argument2">The second argument passed to the original function.</param>
		/// <param name="exceptionalFunc">The function to call if the original throws an exception. Cannot be null.</param>
		/// <returns>The task of the whole execution.</returns>
		public static async Task ExecuteAndCatch<TA1, TA2>(
			this Func<TA1, TA2, Task> originalFunc,
			TA1 argument1,
			TA2 argument2,
			Func<Exception, Task> exceptionalFunc)
		{
			if (originalFunc == null) throw new ArgumentNullException("originalFunc");
			if (exceptionalFunc == null) throw new ArgumentNullException("exceptionalFunc");

			try
			{
				await originalFunc(argument1, argument2).ConfigureAwait(false);
			}
			catch (Exception e)
			{
				await exceptionalFunc(e).ConfigureAwait(false);
			}
		}

		/// <summary>
		/// Executes the given asynchronous function with the specified argument and ignores any exception it throws.
		/// </summary>
		/// <typeparam name="TA">The type of the argument.</typeparam>
		/// <param name="originalFunc">The function to execute. Cannot be null.</param>
		/// <param name="argument">The argument passed to the original function.</param>
		/// <returns>The task of the execution.</returns>
		public static Task IgnoreExceptions<TA>(this Func<TA, Task> originalFunc, TA argument)
		{
			// The async handler discards the exception, so the returned task always completes
			// successfully once the original function's task has finished or faulted.
			return originalFunc.ExecuteAndCatch(argument, DefaultAsyncExceptionHandler);
		}

		/// <summary>
		/// Executes the given asynchronous function with the specified arguments and ignores any exception it throws.
		/// </summary>
		/// <typeparam name="TA1">The type of the first argument.</typeparam>
		/// <typeparam name="TA2">The type of the second argument.</typeparam>
		/// <param name="originalFunc">The function to execute. Cannot be null.</param>
		/// <param name="argument1">The first argument passed to the original function.</param>
		/// <param name="argument2">The second argument passed to the original function.</param>
		/// <returns>The task of the execution.</returns>
		public static Task IgnoreExceptions<TA1, TA2>(this Func<TA1, TA2, Task> originalFunc, TA1 argument1, TA2 argument2)
		{
			return originalFunc.ExecuteAndCatch(argument1, argument2, DefaultAsyncExceptionHandler);
		}

		/// <summary>
		/// Executes the given asynchronous function and handles all the exceptions with default handler.
		/// </summary>
		/// <param name="originalFunc">The function to remain silent about. Cannot be null.</param>
		/// <returns>The task of the execution with exception ignoring capability.</returns>
		public static Task IgnoreExceptions(this Func<Task> originalFunc)
		{
			return originalFunc.ExecuteAndCatch(DefaultAsyncExceptionHandler);
		}

		/// <summary>
		/// Executes the given asynchronous function and handles all the exceptions with default handler.
		/// </summary>
		/// <typeparam name="T">Return type of the original function.</typeparam>
		/// <param name="originalFunc">The function to remain silent about. Cannot be null.</param>
		/// <returns>The task of the execution; its result is the default value if an exception is thrown.</returns>
		public static Task<T> IgnoreExceptions<T>(this Func<Task<T>> originalFunc)
		{
			// When an exception occurs, the task's result is default(T).
			return originalFunc.ExecuteAndCatch(DefaultAsyncExceptionHandler<T>);
		}

		/// <summary>
		/// Awaits the given task ignoring its exception, then executes the finally action and finally awaits
		/// the task again so that its exception is propagated after the finally action.
		/// </summary>
		/// <param name="task">The task to await. Cannot be null.</param>
		/// <param name="finallyAction">The action to execute in the finally block. Cannot be null.</param>
		/// <returns>The task that completes after both the original task and the finally action.</returns>
		public static Task TryCatchFinally(this Task task, Func<Task> finallyAction)
		{
			if (task == null) throw new ArgumentNullException("task");
			if (finallyAction == null) throw new ArgumentNullException("finallyAction");

			// The arguments are checked outside the async method, so a null argument throws right
			// away instead of producing a faulted task.
			return TryCatchFinallyAsync(task, finallyAction);
		}

		/// <summary>
		/// Awaits the given task ignoring its exception, then executes the finally action and finally awaits
		/// the task again so that its result or exception is propagated after the finally action.
		/// </summary>
		/// <typeparam name="TR">Result type of the original task.</typeparam>
		/// <param name="task">The task to await. Cannot be null.</param>
		/// <param name="finallyAction">The action to execute in the finally block. Cannot be null.</param>
		/// <returns>The task that completes after both the original task and the finally action.</returns>
		public static Task<TR> TryCatchFinally<TR>(this Task<TR> task, Func<Task> finallyAction)
		{
			if (task == null) throw new ArgumentNullException("task");
			if (finallyAction == null) throw new ArgumentNullException("finallyAction");

			return TryCatchFinallyAsync(task, finallyAction);
		}

		/// <summary>
		/// Executes the given asynchronous function with try/catch block.
		/// </summary>
		/// <param name="originalFunc">The original function. Cannot be null.</param>
		/// <param name="exceptionalFunc">The function to execute if the original throws an exception</param>
		/// <returns>The task of the execution.</returns>
		public static Task ExecuteAndCatch(
			this Func<Task> originalFunc,
			Func<Exception, Task> exceptionalFunc)
		{
			if (originalFunc == null) throw new ArgumentNullException("originalFunc");
			if (exceptionalFunc == null) throw new ArgumentNullException("exceptionalFunc");

			// This is kept separate from the async helper so that argument errors are thrown
			// synchronously to the caller.
			return ExecuteAndCatchAsync(originalFunc, exceptionalFunc);
		}

		/// <summary>
		/// Executes the given asynchronous function with try/catch block.
		/// </summary>
		/// <typeparam name="TR">The return value of the originalFunc.</typeparam>
		/// <param name="originalFunc">The original function. Cannot be null.</param>
		/// <param name="exceptionalFunc">The function to execute if the original throws an exception</param>
		/// <returns>The task of the execution.</returns>
		public static Task<TR> ExecuteAndCatch<TR>(
			this Func<Task<TR>> originalFunc,
			Func<Exception, Task<TR>> exceptionalFunc)
		{
			if (originalFunc == null) throw new ArgumentNullException("originalFunc");
			if (exceptionalFunc == null) throw new ArgumentNullException("exceptionalFunc");

			return ExecuteAndCatchAsync(originalFunc, exceptionalFunc);
		}

		/// <summary>
		/// Awaits the task once only to wait for it, with any fault discarded, so the finally
		/// action always runs. The second await then returns the result or rethrows the first
		/// exception after the finally action has completed. If the finally action itself throws,
		/// that exception is what the caller sees and the task's own fault is lost.
		/// </summary>
		private static async Task<T> TryCatchFinallyAsync<T>(
			Task<T> task,
			Func<Task> finallyAction)
		{
			try
			{
				await task.ConfigureAwait(false);
			}
			catch (Exception ex)
			{
				DefaultExceptionHandler(ex);
			}

			await finallyAction().ConfigureAwait(false);
			// Awaiting a completed task again does not run it a second time. It only gives back
			// the stored result or exception.
			return await task.ConfigureAwait(false);
		}

		/// <summary>
		/// This is the non-generic form of the overload above. The order is the same: first wait
		/// with any fault ignored, then run the finally action, then await again to rethrow the
		/// fault.
		/// </summary>
		private static async Task TryCatchFinallyAsync(
			Task task,
			Func<Task> finallyAction)
		{
			try
			{
				await task.ConfigureAwait(false);
			}
			catch (Exception ex)
			{
				DefaultExceptionHandler(ex);
			}

			await finallyAction().ConfigureAwait(false);
			// This repeats the earlier await so that a faulted or cancelled task still surfaces to
			// the caller, but only after cleanup.
			await task.ConfigureAwait(false);
		}

		/// <summary>
		/// The call to originalFunc sits inside the try, so a synchronous throw is handled the same
		/// way as a faulted task.
		/// </summary>
		private static async Task ExecuteAndCatchAsync(
			Func<Task> originalFunc,
			Func<Exception, Task> exceptionalFunc)
		{
			try
			{
				await originalFunc().ConfigureAwait(false);
			}
			catch (Exception e)
			{
				await exceptionalFunc(e).ConfigureAwait(false);
			}
		}

		/// <summary>
		/// On failure, the handler's result takes the place of the original result.
		/// </summary>
		private static async Task<T> ExecuteAndCatchAsync<T>(
			Func<Task<T>> originalFunc,
			Func<Exception, Task<T>> exceptionalFunc)
		{
			try
			{
				return await originalFunc().ConfigureAwait(false);
			}
			catch (Exception e)
			{
				return await exceptionalFunc(e).ConfigureAwait(false);
			}
		}

		/// <summary>
		/// The functions are invoked in array order, stopping at the first non-null result. An
		/// empty array returns null. A null element throws NullReferenceException.
		/// </summary>
		private static TR TryInvokeAll<TR>(Func<TR>[] funcs)
			where TR : class
		{
			for (var i = 0; i < funcs.Length; i++)
			{
				var r = funcs[i]();
				if (r != null)
				{
					return r;
				}
			}
			return default(TR);
		}

		#pragma warning disable 1998
		private static async Task DefaultAsyncExceptionHandler(Exception ex)
		{
			DefaultExceptionHandler(ex);
		}

		private static async Task<T> DefaultAsyncExceptionHandler<T>(Exception ex)
		{
			DefaultExceptionHandler(ex);
			return default(T);
		}
		#pragma warning restore 1998

		/// <summary>
		/// This generic overload lets a method group fit Func&lt;Exception, TR&gt; and supplies
		/// default(T) as the substitute result.
		/// </summary>
		private static T DefaultExceptionHandler<T>(Exception ex)
		{
			DefaultExceptionHandler(ex);
			return default(T);
		}

		/// <summary>
		/// Every catch in this class routes through here, so changing this method changes what
		/// "ignore" means everywhere.
		/// </summary>
		private static void DefaultExceptionHandler(Exception ex)
		{
			// Ignore silently
		}

		#endregion
	}
}
