/*
 * Offers binding to a shell channel factory as Begin/End extension methods on the terminal
 * control, each forwarding straight to the control's own members.
 */
using System;

using TerminalControl = Rebex.TerminalEmulation.TerminalControl;

namespace Rebex.Legacy
{
	public static class TerminalControlExtensions
	{
		public static IAsyncResult BeginBind(this TerminalControl instance, Rebex.TerminalEmulation.IShellChannelFactory factory, AsyncCallback callback, object state)
		{
			return instance.rxfle(factory, callback, state);
		}

		public static void EndBind(this TerminalControl instance, IAsyncResult asyncResult)
		{
			instance.itrpb(asyncResult);
		}
	}
}
