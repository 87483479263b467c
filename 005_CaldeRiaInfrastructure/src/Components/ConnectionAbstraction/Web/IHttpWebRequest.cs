/*
 * Contract for fetching a response as text, with an optional POST body.
 */
namespace CaldeRia.Infrastructure.Components.ConnectionAbstraction.Web
{
    public interface IHttpWebRequest
    {
        string GetResponseString(byte[] postBody = null, bool includeErrorInResponse = false);
    }
}
