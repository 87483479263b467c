/*
 * Declares an empty status type that has only a parameterless constructor.
 */
using CaldeRia.Infrastructure.Definition;

namespace CaldeRia.Infrastructure.Contracts.Status
{
    public class NotifyStatus
    {
        public NotifyStatus()
        {
        }
    }
}
