/*
 * Serves the static Web/error404.html page for every 404 in Nancy, keeping the 404 status on the
 * response.
 */
using CaldeRia.Components.InterfaceProviders;
using Nancy;
using Nancy.ErrorHandling;
using Nancy.Responses;

namespace CaldeRia.Components.InterfaceProviders
{
    public class My404Hander : IStatusCodeHandler
    {
        public My404Hander()
        {
        }

        public bool HandlesStatusCode(HttpStatusCode statusCode, NancyContext context)
        {
            return (int)statusCode == 404;
        }

        public void Handle(HttpStatusCode statusCode, NancyContext context)
        {
            // Replaces any response already set on the context.
            context.Response = new GenericFileResponse("Web/error404.html", "text/html")
            {
                StatusCode = statusCode
            };
        }
    }
}
