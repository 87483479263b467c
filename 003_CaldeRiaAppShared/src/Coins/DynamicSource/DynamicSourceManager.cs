/*
 * Turns a configured dynamic data source into a number. EvaluateUrl gets text either from a coin
 * stat adapter's last API responses or from an HTTP request. EvaluateString then reads a plain
 * number when no expression is set, or parses the text as JSON and hands it to EvaluateToken.
 * EvaluateToken fills a C# script template whose result is the expression minus the additional
 * expression. Non-local URL responses are shared through a 15-second cache keyed on URL, method
 * and body. Exceptions are logged, and whatever part of the result was already set is still
 * returned.
 */
using CaldeRia.Infrastructure.Components.ConnectionAbstraction;
using CaldeRia.Infrastructure.Components.ConnectionAbstraction.Web;
using CaldeRia.Infrastructure.Components.Currency;
using CaldeRia.Infrastructure.Components.DynamicSource;
using CaldeRia.ScriptInterface.DynamicSource;
using CaldeRia.App.ScriptEngine.Scripting;
using BriraRex.Json;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using GARVARO.Infrastructure;
using GARVARO.Infrastructure.Utils;
using CaldeRia.App.Shared.Coins.CoinStatServices;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Cache;
using System.Text;
using System.Timers;
using static GARVARO.Infrastructure.Utils.StringHelper;

namespace CaldeRia.App.Shared.Coins.DynamicSource
{
    public class DynamicSourceManager
    {
        /// <summary>
        /// Holds responses for non-local URLs, so repeated evaluations of the same request within
        /// 15 seconds reuse one fetch.
        /// </summary>
        private LazyCacheDict<string, string> lazyCacheDict = new LazyCacheDict<string, string>(TimeSpan.FromSeconds(15));
        IDynamicHelper helper = new DynamicHelper();
        /// <summary>
        /// The script engine gets the assemblies of JToken and IJsonEval as references, two
        /// namespace imports, and the global names "token" and "helper". Its template has
        /// {expression} and {additionalExpression} slots that EvaluateToken replaces.
        /// </summary>
        ScriptEngine<IJsonEval> jsonEvalEngine = new ScriptEngine<IJsonEval>(new List<string>() { typeof(JToken).Assembly.Location, typeof(IJsonEval).Assembly.Location }, new List<string>() { "Newtonsoft.Json.Linq;", "CaldeRia.ScriptInterface;" },
            new List<string>() { "token", "helper" }, "return (double?)({expression}) - ({additionalExpression});", false);

        /// <summary>
        /// includeDataInResponse also puts the formatted raw text into Data. debugLog is only
        /// passed on for the URL path.
        /// </summary>
        public DynamicSourceResult EvaluateUrl(DynamicDataSource dynamicSource, bool includeDataInResponse = false, bool debugLog = false)
        {
            var result = new DynamicSourceResult();

            if (dynamicSource == null)
            {
                Logger.LogWarning("DynamicSourceManager EvaluateUrl - dynamic source is null");
                return result;
            }

            try
            {
                // A configured stat provider takes priority: Url is ignored whenever StatProvider
                // is not None.
                if (dynamicSource.StatProvider != CoinStatProvider.None)
                {
                    List<string> res = ObjectContainer.Get<ICoinStatSource>().GetAdapter(dynamicSource.StatProvider).GetLastApiResponse();
                    var adapterDataBuilder = new StringBuilder();
                    // Every non-empty response is added to Data. Evaluation stops at the first
                    // entry that yields a non-null value.
                    foreach (var data in res)
                    {
                        if (!string.IsNullOrEmpty(data))
                        {
                            if (includeDataInResponse)
                                adapterDataBuilder.AppendLine(JsonHelper.GetFormattedJson(data) + Environment.NewLine);

                            if (result.Value == null)
                                result.Value = EvaluateString(data, dynamicSource.Expression, dynamicSource.AdditionalExpression);
                        }
                    }
                    if (includeDataInResponse)
                        result.Data = adapterDataBuilder.ToString();
                }
                else if (!string.IsNullOrEmpty(dynamicSource.Url))
                {
                    string response = null;
                    // Local-network URLs skip the cache, so each call makes a new request.
                    bool isLocal = IsInLocalNetwork(dynamicSource.Url);
                    if (isLocal)
                        response = CallUrlSafe(dynamicSource);      //call request before cache check
                    else
                    {
                        // Method and body are part of the key, so a GET and a POST to the same
                        // URL, or POSTs with different bodies, are cached separately.
                        var cacheKey = $"{dynamicSource.Url}{dynamicSource.RequestMethod}{dynamicSource.PostBody}";
                        response = lazyCacheDict.Get(cacheKey, () => CallUrlSafe(dynamicSource));
                    }
                    if (!string.IsNullOrEmpty(response))
                    {
                        result.Value = EvaluateString(response, dynamicSource.Expression, dynamicSource.AdditionalExpression, debugLog);
                        if (includeDataInResponse)
                            result.Data = JsonHelper.GetFormattedJson(response);

                        if (result.Value == null)
                            Logger.LogWarning($"DynamicSourceManager EvaluateUrl - evaluation result is null, url [{dynamicSource.Url}] expression [{dynamicSource.Expression}] additionalExpression [{dynamicSource.AdditionalExpression}]. Response a string: {StringHelper.MakeTextShorter(response, 200)}");
                    }

                    else
                        Logger.LogWarning($"DynamicSourceManager EvaluateUrl - No response for url [{dynamicSource.Url}]");
                }
            }
            catch (Exception e)
            {
                // Names the provider when one is set, otherwise the URL, so the log shows which
                // source failed.
                Logger.LogException(e, false, $"DynamicSource EvaluateUrl {(dynamicSource.StatProvider != CoinStatProvider.None ? dynamicSource.StatProvider.ToString() : dynamicSource.Url)} expression [{dynamicSource.Expression}] additionalExpression [{dynamicSource.AdditionalExpression}]", false, true);
            }

            return result;
        }

        bool IsInLocalNetwork(string input)
        {
            string[] arr = input.Split(new char[] { '/', ':' }, StringSplitOptions.RemoveEmptyEntries);
            if (arr.Length > 1)
            {
                try
                {
                    if (arr[1].Contains("localhost"))
                        return true;

                    else
                    {
                        string[] sections = arr[1].Split(new string[] { "." }, StringSplitOptions.RemoveEmptyEntries);
                        if (sections.Length == 4)
                        {
                            if (sections[0][0] == '1')
                            {
                                // A non-numeric section makes int.Parse throw; the empty catch
                                // turns that into false.
                                int[] ctsArray = sections.Select(x => int.Parse(x)).ToArray();
                                if (ctsArray[0] == 10 || ctsArray[0] == 127 || (ctsArray[0] == 192 && ctsArray[1] == 168 || (ctsArray[0] == 172 && ctsArray[1] >= 16 && ctsArray[1] <= 31)))
                                    return true;
                            }
                        }
                    }
                }
                catch (Exception) { }
            }

            return false;
        }

        /// <summary>
        /// Makes one uncached request with a UserAgent header and, when UseAuth is set, a Basic
        /// Authorization header. The response body is returned as a string.
        /// </summary>
        string CallUrlSafe(DynamicDataSource dynamicSource)
        {
            string responseString;
            using (IWebClientFull wClient = ConnectionAbstractionFactory.CreateWebFull(5000, false, false))
            {
                wClient.CachePolicy = new RequestCachePolicy(RequestCacheLevel.NoCacheNoStore);
                wClient.Headers.Add(HttpRequestHeader.UserAgent, "CaldeRia");
                if (dynamicSource.UseAuth)
                    wClient.Headers.Add(HttpRequestHeader.Authorization, NetHelper.GetHttpBasicAuthValue(dynamicSource.Username, dynamicSource.Password));

                // The comparison is case-sensitive, so any value other than exactly "POST"
                // (including "post") sends a plain download. A null PostBody is sent as an empty
                // body.
                if (dynamicSource.RequestMethod == "POST")
                    responseString = wClient.UploadString(dynamicSource.Url, dynamicSource.PostBody ?? string.Empty);

                else
                    responseString = wClient.DownloadString(dynamicSource.Url);
            }

            return responseString;
        }

        /// <summary>
        /// Without an expression, the text is read as a number. With one, the text must be JSON,
        /// because it is deserialized into a JToken for the script.
        /// </summary>
        public double? EvaluateString(string str, string expression, string additionalExpression = null, bool debugLog = false)
        {
            double? result = null;
            if (string.IsNullOrEmpty(expression))
            {
                string resultString = str ?? string.Empty;
                // Only the part before the first ';' is used, then surrounding quotes are trimmed.
                // For example, "\"42.5\";x" becomes "42.5".
                if (str != null && str.Contains(";"))
                    resultString = str.Substring(0, str.IndexOf(";")).Trim();

                resultString = resultString.Trim(new char[] { '\"' });

                // If the cut text does not parse, the whole trimmed string is tried as a second
                // chance.
                if (StringHelper.GetDoubleInput(resultString, out double value) ||
                    StringHelper.GetDoubleInput(str.Trim(), out value))
                {
                    result = value;
                    if (!string.IsNullOrEmpty(additionalExpression))
                    {
                        JToken expressionToken = new JValue(result);
                        // The number itself stands as the expression, so the template becomes
                        // "(token) - (additional)".
                        result = EvaluateToken(expressionToken, "(double)token", additionalExpression, debugLog);
                    }
                }
            }
            else
            {
                if (debugLog)
                    Logger.LogMessage("DynamicSourceManager EvaluateString deserialize response - response size: " + (str?.Length ?? 0));
                // If the text is not valid JSON this throws; EvaluateUrl's catch logs it.
                var token = JsonConvert.DeserializeObject<JToken>(str);
                if (debugLog)
                    Logger.LogMessage("DynamicSourceManager EvaluateString deserialize result size: " + (token != null));
                result = EvaluateToken(token, expression, additionalExpression, debugLog);
            }

            return result;
        }

        /// <summary>
        /// Builds the script from the template. For example, expression token["price"] and
        /// additional "2" give "return (double?)(token["price"]) - (2);". The script runs with the
        /// token and the DynamicHelper instance as its globals.
        /// </summary>
        double? EvaluateToken(JToken result, string expression, string additionalExpression, bool debugLog)
        {
            double? value = null;
            expression = expression ?? string.Empty;
            expression = expression.Trim();
            // Left untrimmed, unlike expression; a null or blank one becomes 0, so nothing is subtracted.
            additionalExpression = string.IsNullOrWhiteSpace(additionalExpression) ? "0" : additionalExpression;

            string script = jsonEvalEngine.DefaultScript.Replace("{expression}", expression).Replace("{additionalExpression}", additionalExpression);

            // value is only assigned inside the callback, so it stays null unless the engine
            // invokes it.
            jsonEvalEngine.Run(script, globals => value = globals.ExecuteJsonExpression(result, helper), debugLog);

            return value;
        }
    }

    /// <summary>
    /// Carries the evaluated number, null when nothing could be evaluated, and optionally the
    /// formatted source text. The parameterless constructor leaves both properties null.
    /// </summary>
    public class DynamicSourceResult
    {
        public DynamicSourceResult()
        {
        }

        public DynamicSourceResult(double? value, string data)
        {
            Value = value;
            Data = data;
        }

        public double? Value { get; set; }
        public string Data { get; set; }
    }
}
