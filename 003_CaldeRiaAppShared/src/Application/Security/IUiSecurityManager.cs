/*
 * Declares UI security actions: Init, account change with an optional message, and a feature
 * access request.
 */
using CaldeRia.Infrastructure.Shared.Security;

namespace CaldeRia.App.Shared.Application.Security
{
    public interface IUiSecurityManager
    {
        void Init();

        void ChangeAccount(string contextMsg = null);

        bool RequestAccess(SecureFeatureType featureType);
    }
}
