/*
 * Comparison operators: Equals through LessThan (0 to 5) compare values, while Contains through
 * EndsWith (6 to 9) match text.
 */
namespace CaldeRia.App.Shared.Settings.Types
{
    public enum CompareOperationType
    {
        Equals = 0,
        NotEquals = 1,
        GreaterThanOrEquals = 2,
        LessThanOrEquals = 3,
        GreaterThan = 4,
        LessThan = 5,
        Contains = 6,
        NotContains = 7,
        StartsWith = 8,
        EndsWith = 9,
    }
}
