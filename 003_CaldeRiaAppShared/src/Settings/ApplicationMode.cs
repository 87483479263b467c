/*
 * Run mode of the application; the enum is serializable, so keep the numbers fixed.
 */
using System;

namespace CaldeRia.App.Shared.Settings
{
    [Serializable]
    public enum ApplicationMode
    {
        Standalone = 0, 
        Server = 1, 
        Client = 2
    }
}
