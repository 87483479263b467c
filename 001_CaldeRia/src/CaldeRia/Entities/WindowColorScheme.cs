/*
 * Window colour schemes with Description labels for display.
 */
using System.Windows.Forms;
using GARVARO.Infrastructure.Utils;
using System.ComponentModel;
using CaldeRia.Infrastructure.GUI;

namespace CaldeRia.Entities
{
	public enum WindowColorScheme
	{
		[Description("Blue"     )] Blue,
		[Description("Silver"   )] Silver, 
		[Description("Black"    )] Black,
		/// <summary>
		/// Label "Dark Blue" has a space, unlike the member name DarkBlue.
		/// </summary>
		[Description("Dark Blue")] DarkBlue,
	}
}
