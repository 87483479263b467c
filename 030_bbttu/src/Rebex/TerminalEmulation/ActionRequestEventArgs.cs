/*
 * Carries a requested action to event handlers with optional text and up to two numbers. Each
 * internal constructor sets only the arguments it takes, so any field it skips keeps null or zero.
 */
using System;

namespace Rebex.TerminalEmulation
{
	[Serializable]
	public class ActionRequestEventArgs : EventArgs
	{
		private RequestedAction action;

		private string text;

		private int number;

		private int number2;

		public RequestedAction Action
		{
			get
			{
				return this.action;
			}
		}

		public string Text
		{
			get
			{
				return this.text;
			}
		}

		public int Number
		{
			get
			{
				return this.number;
			}
		}

		public int Number2
		{
			get
			{
				return this.number2;
			}
		}

		internal ActionRequestEventArgs(RequestedAction action)
		{
			this.action = action;
		}

		internal ActionRequestEventArgs(RequestedAction action, string text) : this(action)
		{
			this.text = text;
		}

		internal ActionRequestEventArgs(RequestedAction action, int number) : this(action)
		{
			this.number = number;
		}

		/// <summary>
		/// Chains to the one-argument constructor to store the action first, then sets all three
		/// optional values.
		/// </summary>
		internal ActionRequestEventArgs(RequestedAction action, string text, int number, int number2) : this(action)
		{
			this.text = text;
			this.number = number;
			this.number2 = number2;
		}
	}
}
