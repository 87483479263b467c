/*
 * Chooses the maximum, average or minimum when sampling temperatures.
 */
namespace CaldeRia.App.Shared.Rules.RuleTrigger
{
    public enum TemperatureSampleType
    {
        Max = 0,
        Avg = 1, 
        Min = 2,
    }
}
