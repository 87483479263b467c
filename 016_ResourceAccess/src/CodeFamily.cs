/// <summary>
/// The family a card of the card table belongs to.
/// </summary>
internal enum CodeFamily
{
    Family1,
    Family2,
    Family3,
    Family4,
    Family5,
    Family6,
    Family7,
    Family8,
    Family9,
    Family10,
    Family11,
    Family12,
    Family13,
    Family14,
    Family15,
    Family16,
    Family17,
    Family18,
    Family19,
    Family20,
    Family21,
    Family22,
    Family23,
    Family24,
    Family25,
    Family26
}
