/*
 * Wraps a prepared HttpWebRequest so callers get the response body as a string. GetResponseString
 * writes an optional body and reads the reply. On failure it follows the logging and rethrow flags
 * given at construction; otherwise it returns null or, if asked, the error response's body.
 */
using System;
using System.IO;
using System.Net;
using GARVARO.Infrastructure;

namespace CaldeRia.Infrastructure.Components.ConnectionAbstraction.Web
{
  public class HttpWebRequestStd : IHttpWebRequest
  {
    public HttpWebRequestStd(HttpWebRequest httpWebRequest, bool logException, bool throwException)
    {
      _httpWebRequest = httpWebRequest;
      _logException = logException;
      _throwException = throwException;
    }

    private readonly bool _logException;

    private readonly bool _throwException;

    private HttpWebRequest _httpWebRequest;

    public string GetResponseString(byte[] postBody = null, bool includeErrorInResponse = false)
    {
      string result = null;

      try
      {
        // The body must be written before GetResponse, because the request is sent when the
        // response is requested.
        if (postBody != null)
        {
          using (Stream requestStream = _httpWebRequest.GetRequestStream())
          {
            requestStream.Write(postBody, 0, postBody.Length);
          }
        }

        using (HttpWebResponse response = (HttpWebResponse)_httpWebRequest.GetResponse())
        {
          using (Stream responseStream = response.GetResponseStream())
          {
            using (StreamReader reader = new StreamReader(responseStream))
            {
              result = reader.ReadToEnd();

              if (result == null)
                result = string.Empty;
            }
          }
        }
      }
      catch (Exception e)
      {
        if (_logException)
          Logger.LogException(e, true, null, false, true);

        // Logging happens before the rethrow, so with both flags set the error is logged and still
        // propagates.
        if (_throwException)
          throw;

        // Reading the error body is best effort: any failure here, such as a WebException with no
        // Response, is swallowed and result stays null.
        try
        {
          if (includeErrorInResponse)
          {
            WebException we = e as WebException;

            if (we != null)
            {
              using (StreamReader reader = new StreamReader(we.Response.GetResponseStream()))
              {
                result = reader.ReadToEnd();
              }
            }
          }

        }
        catch (Exception)
        {

        }
      }

      return result;
    }

  }
}
