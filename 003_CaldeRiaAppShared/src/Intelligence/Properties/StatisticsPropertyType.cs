/*
 * Mining statistic kinds. HWError sits after KHashAvg rather than next to HWErrorPercent.
 */
namespace CaldeRia.App.Shared.Intelligence.Properties
{
    public enum StatisticsPropertyType
    {
        Accepted,
        AcceptedPercent,
        Rejected,
        RejectedPercent,
        HWErrorPercent,
        KHash5s,
        KHashAvg,
        HWError,
        SecondKHash5s
    }
}
