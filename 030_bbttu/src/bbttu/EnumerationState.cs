namespace bbttu;

/// <summary>
/// NotEnumerated is 0, so new state starts as not yet enumerated.
/// </summary>
enum EnumerationState
{
    /// <summary>Changed items were not enumerated yet.</summary>
    NotEnumerated = 0,

    /// <summary>All items were enumerated.</summary>
    AllEnumerated = 1,

    /// <summary>All items of the parent item were enumerated.</summary>
    ParentEnumerated = 2
}
