/*
 * Wraps a Rebex terminal scripting object so callers can send commands, raw text, bytes or Ctrl+C
 * to a remote shell, optionally reading the output back.
 */
using System;
using CaldeRia.Infrastructure.Components.ConnectionAbstraction.Ssh;

namespace CaldeRia.ResourceAccess.SecureShell
{
    public class SshScript : ISshScript
    {
        private Rebex.TerminalEmulation.Scripting br;

        public SshScript(Rebex.TerminalEmulation.Scripting scripting)
        {
            br = scripting;
        }


        public string ExecuteAndRead(string cmd, bool readResponse=true)
        {
            br.SendCommand(cmd);
            if (readResponse) {
                // Returns output collected until the prompt reappears, the session closes or a
                // timeout occurs, whichever comes first.
                return br.ReadUntil(Rebex.TerminalEmulation.ScriptEvent.Prompt,
                    Rebex.TerminalEmulation.ScriptEvent.Closed, Rebex.TerminalEmulation.ScriptEvent.Timeout);
            }

            // Null means output was not read, as distinct from an empty response.
            return null;
        }

        public void Send(string str)
        {
            br.Send(str);
        }

        public void SendData(byte[] data)
        {
            br.SendData(data, 0, data.Length);
        }

        public void SendCtrlC()
        {
            br.Send(ConsoleKey.C, ConsoleModifiers.Control);
        }
    }
}
