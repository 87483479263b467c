/*
 * Sample times a rule can read. Values follow declaration order, not minutes: EightMinAgo is 7.
 */
namespace CaldeRia.Components.Intelligence.Properties {
	public enum TimePropertyType {
		Current,
		OneMinAgo,
		TwoMinAgo,
		ThreeMinAgo,
		FourMinAgo,
		FiveMinAgo,
		SixMinAgo,
		EightMinAgo,
		TenMinAgo,

	}

}
