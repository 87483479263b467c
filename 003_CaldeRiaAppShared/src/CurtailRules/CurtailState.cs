/*
 * Curtailment states. None is the default value of an unset CurtailState.
 */
namespace CaldeRia.App.Shared.CurtailRules
{
    public enum CurtailState
    {
        None,
        Active,
        Inactive
    }
}
