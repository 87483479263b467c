using System;
using System.ServiceModel;
using CaldeRia.App.Shared.Application.License;
using CaldeRia.App.Shared.Settings;
using GARVARO.Infrastructure;

namespace CaldeRia.CheckRegService
{
    /// <summary>
    /// Asks the licence check service (CheckRegSoap) about a registration. Its address is the
    /// CALDERIA_LICENSE_CHECK setting, else the service on this machine.
    /// </summary>
    public static class CheckRegClient
    {
        public const string AddressSetting = "CALDERIA_LICENSE_CHECK";

        public static string Address => Environment.GetEnvironmentVariable(AddressSetting) ?? "http://127.0.0.1:19660/";

        /// <summary>
        /// A refusal is OnlineCheckNotAcceptedError, no answer OnlineCheckConnectionPreventedError.
        /// An answer counts only when its signature verifies with the registration manager's
        /// licence public key, and the program holds none, so no answer is accepted.
        /// </summary>
        public static RegistrationResult Check(RegistrationSettings reg)
        {
            var factory = new ChannelFactory<CheckRegSoap>(new BasicHttpBinding { SendTimeout = TimeSpan.FromSeconds(20) }, new EndpointAddress(Address));
            try
            {
                factory.CreateChannel().Check(new CheckRequest(reg.Email, reg.RegistrationCode, reg.LicenseKey));
                // GetLicensePublicKey gives no key, so the answer's signature cannot verify.
                return RegistrationResult.OnlineCheckSignatureError;
            }
            catch (FaultException ex)
            {
                Logger.LogWarning("License check refused: " + ex.Message);
                return RegistrationResult.OnlineCheckNotAcceptedError;
            }
            catch (Exception ex) when (ex is CommunicationException || ex is TimeoutException)
            {
                Logger.LogWarning("License check not reached: " + ex.Message);
                return RegistrationResult.OnlineCheckConnectionPreventedError;
            }
            finally
            {
                factory.Abort();
            }
        }
    }
}
