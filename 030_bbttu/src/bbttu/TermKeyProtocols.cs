/*
 * Builds ESC [ 37 ; ... ] strings for an application type, an encoding's code page, and operation
 * start and finish, plus a Point offset helper.
 */
using System.Drawing;
using System.Text;

namespace bbttu
{
	internal static class EmulatorSequences
	{
		public static string GetApplicationType(int applicationType)
		{
			return lvfcm.rrtbw("\x001b[37;{0}]", new object[]
			{
				applicationType
			});
		}

		public static string GetCodePage(Encoding encoding)
		{
			int codePage = encoding.CodePage;
			return lvfcm.rrtbw("\x001b[37;1;{0}]", new object[]
			{
				codePage
			});
		}

		public static string OperationStart
		{
			get
			{
				return "\x001b[37;2;0]";
			}
		}

		public static string OperationFinish
		{
			get
			{
				return "\x001b[37;2;1]";
			}
		}
	}

	internal static class PointHelper
	{
		public static Point Add(Point point, Size size)
		{
			// Adds the width to X and the height to Y: (3, 4) plus (10, 20) gives (13, 24).
			return new Point(point.X + size.Width, point.Y + size.Height);
		}
	}
}
