/*
 * Wraps text in HTML span tags with an inline green or red colour; the constants let callers build
 * the same tags by hand.
 */
namespace GARVARO.Infrastructure.Utils
{
	public static class HtmlHelper
	{
		public const string SpanStartGreen = "<span style=\"color: #00A000\">";
		public const string SpanStartRed = "<span style=\"color: #C00000\">";
		public const string EndSpan = "</span>";

		public static string MakeGreen(string str)
		{
			return SpanStartGreen + str + EndSpan;
		}

		public static string MakeRed(string str)
		{
			return SpanStartRed + str + EndSpan;
		}
	}
}
