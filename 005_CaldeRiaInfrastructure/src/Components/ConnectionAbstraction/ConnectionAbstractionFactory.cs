/*
 * Chooses between direct and Cloud Connect transports per miner. A miner whose CloudConnected flag
 * is set gets the Cloud Connect variant; anything else, including a null miner, gets the standard
 * one.
 */
using System.Net;
using CaldeRia.Infrastructure.Components.ConnectionAbstraction.Web;
using CaldeRia.Infrastructure.Components.ConnectionAbstraction.TcpApi;
using CaldeRia.Infrastructure.Contracts.Miner;

namespace CaldeRia.Infrastructure.Components.ConnectionAbstraction
{
  public class ConnectionAbstractionFactory
  {
    public ConnectionAbstractionFactory()
    {
    }


    /// <summary>
    /// A single static instance of each API client is returned to every caller.
    /// </summary>
    private static ICgApiClient _cgApiClientDefault = new CgApiClientDefault();
    private static ICgApiClient _cgApiClientCloudConnect = new CgApiClientCloudConnect();

    public static ICgApiClient GetApiClient(MinerBase miner)
    {
      if (miner != null && miner.CloudConnected)
        return _cgApiClientCloudConnect;

      return _cgApiClientDefault;
    }

    public static IWebClientBasic CreateWebBasic(MinerBase miner = null, int timeoutMs = 0, string authBearer = null)
    {
      // The Cloud Connect client takes no authBearer, so that argument only reaches the standard
      // client.
      if (miner != null && miner.CloudConnected)
        return new WebClientBasicCc(miner, timeoutMs);

      return new WebClientStd(timeoutMs, true, authBearer, false);
    }

    public static IWebClientFull CreateWebFull(int timeoutMs = 0, bool validateCertificate = true, bool disableExpect100 = false)
    {
      return new WebClientStd(timeoutMs, validateCertificate, null, disableExpect100);
    }

    public static IHttpWebRequest CreateHttpWebRequest(MinerBase miner, HttpWebRequest httpWebRequest, bool logException = false, bool throwException = false)
    {
      // logException and throwException apply only to the standard request; the Cloud Connect
      // wrapper gets just the miner and the request.
      if (miner != null && miner.CloudConnected)
        return new WebClientBasicCc(miner, httpWebRequest);

      return new HttpWebRequestStd(httpWebRequest, logException, throwException);
    }

  }
}
