/*
 * Password-based asynchronous calls: one fetches SubscriptionInfo and the other verifies a
 * password as a bool.
 */
using System.Threading.Tasks;
using CaldeRia.Infrastructure.Contracts.SubscriptionModels;

namespace CaldeRia.App.Shared.ClientServer.Interfaces
{
    public interface ICloudCS
    {
        Task<SubscriptionInfo> GetSubscriptionInfo(string password);
        Task<bool> VerifyPassword(string password);
    }
}
