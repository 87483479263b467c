using System;

namespace CaldeRia.Infrastructure.Cloud.Client
{
    public static class MinerProxyConstants
    {
        public const string ApiPath = @"/api" ;
        public const string WsPath = @"/ws/miner";

        public static string GetApiUrl(string userUrl)
        {
            if (!string.IsNullOrEmpty(userUrl))
            {
                return userUrl + ApiPath;
            }

            return "https://miner-cloud.example/api";
        }

        public static string GetWsUrl(string userUrl)
        {
            if (userUrl != null)
            {
                if (userUrl.StartsWith("https://"))
                {
                    return userUrl.Replace("https://", "wss://") + WsPath;
                }
                if (userUrl.StartsWith("http://"))
                {
                    return userUrl.Replace("http://", "ws://") + WsPath;
                }
            }

            return "wss://miner-cloud.example/ws/miner";
        }
    }
}
