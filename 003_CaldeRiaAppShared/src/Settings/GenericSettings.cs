using System;
using CaldeRia.Infrastructure.Components;

namespace CaldeRia.App.Shared.Settings
{
    [Serializable]
    public sealed class GenericSettings : ConfigVersion
    {
        public GenericSettings Clone()
        {
            return (GenericSettings)this.MemberwiseClone();
        }
    }
}
