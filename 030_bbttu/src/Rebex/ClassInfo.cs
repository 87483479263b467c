/*
 * Supplies a fixed RebexTools descriptor for the terminal control product.
 */
namespace Rebex {
	internal static class ClassInfo {
		public static RebexTools Create() {
			// Each call builds a new instance from the same constant arguments.
			return new RebexTools(
				RebexProducts.TerminalControl,
				"Common", 8044,
				"R6.1",
				".NET 4.6-4.8",
				BuildTypes.Standard);
		}
	}
}
