/*
 * Versioned settings for up to three custom progress lines and one small line, each with its text
 * and a flag choosing whether that line is used.
 */
using System;
using CaldeRia.Infrastructure.Components;

namespace CaldeRia.App.Shared.Settings
{
	[Serializable]
	public class CustomProgressField : ConfigVersion
	{
		public CustomProgressField()
		{
		}

        #region Properties

        public bool UseLine1 { get; set; }
        public bool UseLine2 { get; set; }
        public bool UseLine3 { get; set; }
        public bool UseSmallLine1 { get; set; }

        public string Line1 { get; set; }
        public string Line2 { get; set; }
        public string Line3 { get; set; }
        public string SmallLine1 { get; set; }

        #endregion
    
        /// <summary>
        /// Every field declared here is a bool or an immutable string, so a memberwise copy already
        /// separates them from the original.
        /// </summary>
        public CustomProgressField Clone()
        {
            CustomProgressField clone = (CustomProgressField)this.MemberwiseClone();
            return clone;
        }
}
}
