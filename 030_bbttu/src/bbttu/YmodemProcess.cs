/*
 * Runs a YMODEM transfer as a series of steps under a monitor, so only one thread at a time
 * advances the state or cancels it. Each jpake call records its start tick and timeout and runs
 * one step of the subclass's ddgbd. If the step throws, jpake logs the error, calls mpmkf, ends
 * the transfer and rethrows it as a TerminalException. After any step, a pending cancel request in
 * cqfhe ends the transfer, and reaching paktb closes the stream. Callbacks run through jtngc with
 * the lock released.
 */
using System;
using System.Threading;
using Rebex;
using Rebex.TerminalEmulation;

namespace bbttu
{
    /// <summary>
    /// YMODEM generic process.
    /// </summary>
    internal abstract class YmodemProcess : ypmae
    {
        /// <summary>
        /// Every jpake call holds this monitor; jtngc releases it for the length of a callback.
        /// </summary>
        private readonly object syncRoot;

        protected readonly wpmgc brkrc;
        /// <summary>
        /// One packet reader shared by the subclass for all headers and data packets.
        /// </summary>
        protected readonly YmodemPackets gkwns;
        protected readonly bssuy xdono;
        protected readonly kbroj uekht;
        /// <summary>
        /// Selects how the receiver computes its waits and whether its retry timer counts down.
        /// </summary>
        protected readonly bool hyfug;
        protected readonly Action<LogLevel, string> pkged;

        /// <summary>
        /// Set by ndggf or by the subclass to request an end; jpake checks it before and after each
        /// step.
        /// </summary>
        protected bool cqfhe;
        /// <summary>
        /// When set, the receiver's ammwo skips xdono.rvgvt; the receiver sets it when the other
        /// side cancels.
        /// </summary>
        protected bool aygtm;
        /// <summary>
        /// Tick count and timeout of the current jpake call, so remaining time is ezjvl -
        /// (TickCount - zwane).
        /// </summary>
        protected int zwane;
        protected int ezjvl;
        protected rtedj bzrow;
        /// <summary>
        /// Stream for the current file; iowjg closes it only when werkq is true.
        /// </summary>
        protected System.IO.Stream clqlm;
        protected bool werkq;

        protected enum rtedj
        {
            hyhjn = 0,
            wyquu,
            lyrpc,
            paktb,
            czqlb,
            oivgp,
        }

        protected abstract int ddgbd(int timeout);
        protected abstract void ammwo();
        protected abstract void dgplj();
        protected abstract void mpmkf(Exception error);

        public bool ynpqk
        {
            get
            {
                return bzrow == rtedj.paktb; // Finished.
            }
        }

        public YmodemProcess(wpmgc channelType, ilvhu sender, kbroj receiver, Action<LogLevel, string> log, bool timeoutDriven)
        {
            syncRoot = new object();

            gkwns = new YmodemPackets();

            brkrc = channelType;
            xdono = new bssuy(sender);
            uekht = receiver;
            hyfug = timeoutDriven;
            pkged = log;
        }

        /// <summary>
        /// Waits in 1000 ms slices with no limit, so it returns only once the lock is held.
        /// </summary>
        private void AcquireLock()
        {
            while (!Monitor.TryEnter(syncRoot, 1000))
            {
            }
        }

        private void ReleaseLock()
        {
            Monitor.Exit(syncRoot);
            if (cqfhe)
            {
                Thread.Sleep(1); // Give the other thread a chance to take the lock.
            }
        }

        /// <summary>
        /// Returns ddgbd's result, or 1 at once when a cancel is already pending.
        /// </summary>
        public int jpake(int timeout)
        {
            AcquireLock();
            try
            {
                try
                {
                    if (cqfhe)
                    {
                        return 1; // Finished.
                    }

                    zwane = Environment.TickCount;
                    ezjvl = timeout;
                    return ddgbd(timeout);
                }
                catch (Exception e)
                {
                    TerminalException terminalException = e as TerminalException;
                    if (terminalException != null)
                    {
                        pkged(LogLevel.Error, "YMODEM process failed (" + terminalException.Status + "): " + e);
                    }
                    else
                    {
                        pkged(LogLevel.Error, "YMODEM process failed: " + e);
                    }

                    // The finally makes sure the transfer is ended even when mpmkf throws.
                    try
                    {
                        mpmkf(e);
                    }
                    finally
                    {
                        TerminateTransfer();
                    }

                    // Keeps the original status, so callers can still tell failure kinds apart.
                    if (terminalException != null)
                    {
                        throw new TerminalException(terminalException.Status, "YMODEM - file transfer failed.", e);
                    }

                    throw new TerminalException("YMODEM - file transfer failed.", e);
                }
                finally
                {
                    // Also runs after a normal return, so a cancel set during the step ends the
                    // transfer under the lock.
                    if (cqfhe)
                    {
                        TerminateTransfer();
                    }

                    if (bzrow == rtedj.paktb)
                    {
                        iowjg();
                    }
                }
            }
            finally
            {
                ReleaseLock();
            }
        }

        /// <summary>
        /// Blocks until the lock is free; the inner call returns 1 at once, and its finally runs
        /// TerminateTransfer and then iowjg.
        /// </summary>
        public void ndggf()
        {
            cqfhe = true;
            jpake(100);
        }

        /// <summary>
        /// Sets the state to paktb even when ammwo fails; dgplj runs only if the cancel and its
        /// error handling do not throw.
        /// </summary>
        private void TerminateTransfer()
        {
            if (bzrow == rtedj.paktb)
            {
                return; // Already finished.
            }

            try
            {
                ammwo();
            }
            catch (Exception e)
            {
                TerminalException terminalException = e as TerminalException;
                if (terminalException != null)
                {
                    pkged(LogLevel.Error, "YMODEM - cancelation failed (" + terminalException.Status + "): " + e);
                }
                else
                {
                    pkged(LogLevel.Error, "YMODEM - cancelation failed: " + e);
                }

                mpmkf(e);
            }
            finally
            {
                bzrow = rtedj.paktb;
            }

            dgplj();
        }

        /// <summary>
        /// Invokes the action outside the lock.
        /// </summary>
        /// <param name="action">Event call.</param>
        protected void jtngc(Action action)
        {
            // The caller must hold the lock. Another thread may change the state or cqfhe while
            // the action runs, so callers check again afterwards.
            ReleaseLock();
            try
            {
                action();
            }
            finally
            {
                AcquireLock();
            }
        }

        /// <summary>
        /// Always drops the reference, even when werkq leaves the stream open.
        /// </summary>
        protected void iowjg()
        {
            if (clqlm != null && werkq)
            {
                clqlm.Close();
            }
            clqlm = null;
        }
    }
}
