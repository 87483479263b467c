/*
 * Curtailment provider kinds. None is the first member, so it is the default value of an unset
 * field.
 */
namespace CaldeRia.App.Shared.CurtailRules
{
    public enum CurtailProviderType
    {
        None,
        Ppm,
        Pjm,
        Voltus,
        ElecDomain,
        Cpower
    }
}
