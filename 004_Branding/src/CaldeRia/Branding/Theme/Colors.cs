namespace CaldeRia.Branding.Theme
{
	/// <summary>
	/// Colours for markup text, as "#RRGGBB".
	/// </summary>
	public static class Colors
	{
		public const string Success = "#2E9E44";

		public const string Offline = "#808080";

		public const string Error = "#D32F2F";

		public const string Muted = "#808080";

		public const string Blue = "#1E88E5";

		public const string Red = "#D32F2F";

		/// <summary>
		/// Markup tags, in the form MarkupHelper writes.
		/// </summary>
		public const string BoldOpen = "<b>";

		public const string BoldClose = "</b>";

		public const string GreyOpen = "<font color=\"gray\">";

		public const string GreyClose = "</font>";
	}
}
