/*
 * Comparison operators a rule can apply: equal, not equal, at least, at most.
 */
namespace CaldeRia.Components.Intelligence.Properties {
	public enum CompareOperationType {
		Equals,
		NotEquals,
		GreaterThanOrEquals,
		LessThanOrEquals,
	}

}
