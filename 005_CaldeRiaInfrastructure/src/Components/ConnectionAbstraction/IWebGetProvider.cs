/*
 * Contract for a GET request by URL, with an optional bearer argument.
 */
namespace CaldeRia.Infrastructure.Components.ConnectionAbstraction
{
    public interface IWebGetProvider
    {
        string MakeGet(string url, string authBearer = null);
    }
}
