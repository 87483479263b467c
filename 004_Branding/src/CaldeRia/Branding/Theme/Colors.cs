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
	}
}
