/*
 * Pool status queries: whether enabled, whether dead, and a numeric priority.
 */
namespace CaldeRia.Infrastructure.Contracts.Status
{
    public interface IPoolStatus
    {
        bool IsEnabled();
        bool IsDead();
        int GetPriority();
    }
}
