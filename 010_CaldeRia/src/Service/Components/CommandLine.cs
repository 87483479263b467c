using System;

namespace CaldeRia.Service.Components
{
    /// <summary>
    /// The agent's command line: --port N, --proxy URL, --instance NAME and --console, each
    /// name also accepted as --name=value.
    /// </summary>
    public static class CommandLine
    {
        /// <summary>
        /// 0 when not given; a positive value overrides the configured port.
        /// </summary>
        public static int Port { get; private set; }

        /// <summary>
        /// The cloud proxy address, or null for the default one.
        /// </summary>
        public static string Proxy { get; private set; }

        /// <summary>
        /// A custom instance name, or null for the branded one.
        /// </summary>
        public static string Instance { get; private set; }

        /// <summary>
        /// Run in the foreground: Ctrl+C stops the agent.
        /// </summary>
        public static bool IsConsole { get; private set; }

        public static void Parse(string[] args)
        {
            for (int i = 0; i < args.Length; i++)
            {
                string name = args[i].TrimStart('-').ToLowerInvariant();
                string value = null;
                int equals = name.IndexOf('=');
                if (equals >= 0)
                {
                    value = args[i].Substring(args[i].IndexOf('=') + 1);
                    name = name.Substring(0, equals);
                }

                switch (name)
                {
                    case "console":
                        IsConsole = true;
                        break;
                    case "port":
                        Port = Convert.ToInt32(value ?? args[++i]);
                        break;
                    case "proxy":
                        Proxy = value ?? args[++i];
                        break;
                    case "instance":
                        Instance = value ?? args[++i];
                        break;
                    default:
                        throw new ArgumentException("Unknown argument: " + args[i]);
                }
            }
        }
    }
}
