/*
 * Lets any thread queue an action and get a wait handle back, while RunAsyncJobs runs queued
 * actions in order on its caller's thread until the queue is empty. The lock covers only queue
 * access, so actions may enqueue more work.
 */
using System;
using System.Collections.Generic;
using System.Threading;

namespace bbttu
{
	internal class NetworkStreamAsyncDispatcher
	{
		private class WorkItem
		{
			private readonly Action mAction;

			private readonly ManualResetEvent mEvent;

			public WorkItem(Action action)
			{
				mAction = action;
				mEvent = new ManualResetEvent(false);
			}

			public void ExecuteAction()
			{
				try
				{
					mAction();
				}
				finally
				{
					// Set in finally so waiters wake even when the action throws; that exception
					// still escapes RunAsyncJobs and stops the drain.
					mEvent.Set();
				}
			}

			public WaitHandle Finished
			{
				get { return mEvent; }
			}
		}

		private Queue<WorkItem> mQueue;

		public NetworkStreamAsyncDispatcher()
		{
			mQueue = new Queue<WorkItem>();
		}

		public void RunAsyncJobs()
		{
			while (true)
			{
				WorkItem workItem;

				lock (mQueue)
				{
					if (mQueue.Count == 0)
					{
						break;
					}

					workItem = mQueue.Dequeue();
				}

				workItem.ExecuteAction();
			}
		}

		public WaitHandle BeginInvoke(Action job)
		{
			WorkItem workItem;

			lock (mQueue)
			{
				workItem = new WorkItem(job);
				mQueue.Enqueue(workItem);
			}

			return workItem.Finished;
		}
	}
}
