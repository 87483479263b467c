/*
 * Keeps one value per thread in a concurrent dictionary keyed by the Thread object, and Values can
 * list the values of every thread. Each entry is a ValueHolder that holds either the factory's
 * result or the exception it threw. Reading that entry throws the stored exception again on every
 * read. Clear and Dispose only drop the entries and never call Dispose on the stored values.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace bbttu
{
	internal class ThreadLocalDisposable<T> : IDisposable
	{
		private class ValueHolder
		{
			private T value;

			private Exception exception;

			public T Value
			{
				get
				{
					// A failed factory call is remembered, so the same exception is thrown on each
					// read rather than the factory being retried.
					if (Error != null)
					{
						throw Error;
					}
					return value;
				}
				private set
				{
					this.value = value;
				}
			}

			private Exception Error
			{
				get
				{
					return exception;
				}
				set
				{
					exception = value;
				}
			}

			public static implicit operator ValueHolder(T value)
			{
				return new ValueHolder
				{
					Value = value
				};
			}

			public static implicit operator ValueHolder(Exception exception)
			{
				return new ValueHolder
				{
					Error = exception
				};
			}
		}

		private readonly Func<Thread, ValueHolder> factory;

		private readonly ConcurrentDictionary<Thread, ValueHolder> values;

		private bool disposed;

		public T Value
		{
			get
			{
				ThrowIfDisposed();
				// An entry is created on the first read from each thread and then kept until
				// RemoveCurrent or Clear removes it.
				return values.GetOrAdd(Thread.CurrentThread, factory).Value;
			}
			set
			{
				ThrowIfDisposed();
				// Converts through the implicit operator, so assigning replaces a stored error
				// with a plain value.
				values[Thread.CurrentThread] = value;
			}
		}

		public IList<T> Values
		{
			get
			{
				ThrowIfDisposed();
				// Reads every holder, so one thread's failed factory makes the whole list throw.
				return values.Values.Select((ValueHolder holder) => holder.Value).ToList();
			}
		}

		public bool IsValueCreated
		{
			get
			{
				ThrowIfDisposed();
				// Also true when the factory threw, because the error holder is stored as an
				// entry.
				return values.ContainsKey(Thread.CurrentThread);
			}
		}

		public ThreadLocalDisposable()
		{
			factory = delegate
			{
				try
				{
					return (ValueHolder)default(T);
				}
				catch (Exception exception)
				{
					return (ValueHolder)exception;
				}
			};
			values = new ConcurrentDictionary<Thread, ValueHolder>();
		}

		public ThreadLocalDisposable(Func<T> valueFactory)
		{
			if (valueFactory == null)
			{
				throw new ArgumentNullException("valueFactory");
			}
			factory = delegate
			{
				try
				{
					return (ValueHolder)valueFactory();
				}
				catch (Exception exception)
				{
					return (ValueHolder)exception;
				}
			};
			values = new ConcurrentDictionary<Thread, ValueHolder>();
		}

		public void Dispose()
		{
			if (disposed)
			{
				return;
			}
			Dispose(disposing: true);
			// Set after clearing, so ThrowIfDisposed guards every member from then on; the
			// finalizer path passes false and clears nothing.
			disposed = true;
			GC.SuppressFinalize(this);
		}

		public void RemoveCurrent()
		{
			ThrowIfDisposed();
			ValueHolder value;
			// The next Value read on this thread runs the factory again.
			values.TryRemove(Thread.CurrentThread, out value);
		}

		public void Clear()
		{
			ThrowIfDisposed();
			ClearValues();
		}

		protected virtual void Dispose(bool disposing)
		{
			if (disposing)
			{
				ClearValues();
			}
		}

		private void ThrowIfDisposed()
		{
			if (disposed)
			{
				throw new ObjectDisposedException(GetType().FullName);
			}
		}

		private void ClearValues()
		{
			values.Clear();
		}

		~ThreadLocalDisposable()
		{
			Dispose(disposing: false);
		}
	}
}
