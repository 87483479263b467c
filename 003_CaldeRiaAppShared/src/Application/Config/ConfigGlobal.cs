/*
 * Serializable holder for an application mode, a language and a last server; the empty constructor
 * leaves the strings null and the mode at its enum default.
 */
using System;
using CaldeRia.App.Shared.Settings;
using GARVARO.Infrastructure;

namespace CaldeRia.App.Shared.Application.Config
{
    [Serializable]
    public class ConfigGlobal
    {
        public ConfigGlobal()
        {
        }

        public ApplicationMode ApplicationMode { get; set; }

        public string Language { get; set; }

        public string LastServer { get; set; }
    }
}
