/*
 * Set action kinds: power cost changes and pausing or resuming all rules.
 */
namespace CaldeRia.App.Shared.Intelligence.Properties
{
    public enum SetPropertyType
    {
        SetGlobalPowerCost,
        SetProfilePowerCost,
        PauseAllRules,
        ResumeAllRules
    }
}
