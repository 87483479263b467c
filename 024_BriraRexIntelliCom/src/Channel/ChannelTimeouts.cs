/*
 * Holds per-channel timing settings in milliseconds and picks a random reconnect delay. The
 * command timeout and ping interval are seeded from process-wide defaults. Update copies settings
 * from another instance, and GetCommandTimeout lets a caller's explicit timeout override the
 * configured one.
 */
using System;

namespace BriraRex.IntelliCom.Channel
{
    public class ChannelTimeouts
    {
        /// <summary>
        /// Instance fields read the static defaults at construction, so changing
        /// DefaultCommandTimeout or DefaultPingTimeout later affects only instances created
        /// afterwards.
        /// </summary>
        private int commandTimeout = DefaultCommandTimeout;
        private double pingInterval = DefaultPingTimeout;
        private int pingReponseTimeout = 30000; // 30 sec
        private int maxAuthFailedAttempts = 3;
        private int reconnectTimeMin = 5000; // 5 sec
        private int reconnectTimeMax = 25000; // 25 sec

        public ChannelTimeouts()
        {
        }

        /// <summary>
        /// Setting this changes the ping interval only for instances created afterwards; no lock or
        /// range check guards the static field.
        /// </summary>
        public static int DefaultPingTimeout {
            get {
                return defaultPingTimeout;
            }
            set {
                defaultPingTimeout = value;
            }
        } private static int defaultPingTimeout = 60000; // 60 sec
        public static int DefaultCommandTimeout {
            get {
                return defaultCommandTimeout;
            }
            set {
                defaultCommandTimeout = value;
            }
        } private static int defaultCommandTimeout = 10000; // 10 sec

        public int CommandTimeout {
            get {
                return commandTimeout;
            }
            set {
                commandTimeout = value;
            }
        }

        public double PingInterval {
            get {
                return pingInterval;
            }
            set {
                pingInterval = value;
            }
        }

        public int PingReponseTimeout {
            get {
                return pingReponseTimeout;
            }
            set {
                pingReponseTimeout = value;
            }
        }

        public int MaxAuthFailedAttempts {
            get {
                return maxAuthFailedAttempts;
            }
            set {
                maxAuthFailedAttempts = value;
            }
        }

        public int ReconnectTimeMin {
            get {
                return reconnectTimeMin;
            }
            set {
                reconnectTimeMin = value;
            }
        }
        public int ReconnectTimeMax {
            get {
                return reconnectTimeMax;
            }
            set {
                reconnectTimeMax = value;
            }
        }
        private static readonly Random rnd = new Random();
        public void Update(ChannelTimeouts timeouts)
        {
            if (timeouts == null)
            {
                throw new ArgumentNullException("timeouts");
            }
            // Only these three values are copied; the ping response timeout and the reconnect
            // bounds keep their current values.
            CommandTimeout = timeouts.CommandTimeout;
            PingInterval = timeouts.PingInterval;
            MaxAuthFailedAttempts = timeouts.MaxAuthFailedAttempts;
        }

        public int GetCommandTimeout(int timeoutMs)
        {
            // Zero or a negative value means no explicit timeout: GetCommandTimeout(0) gives
            // CommandTimeout (10000 by default), while GetCommandTimeout(3000) gives 3000.
            return timeoutMs > 0 ? timeoutMs : CommandTimeout;
        }

        /// <summary>
        /// Random.Next excludes the upper bound, so the defaults give 5000 to 24999 ms; Min greater
        /// than Max throws ArgumentOutOfRangeException. Access to the shared Random instance is
        /// synchronised across threads.
        /// </summary>
        public int GetReconnectTimeout()
        {
            lock (rnd)
            {
                return rnd.Next(ReconnectTimeMin, ReconnectTimeMax);
            }
        }
    }
}
