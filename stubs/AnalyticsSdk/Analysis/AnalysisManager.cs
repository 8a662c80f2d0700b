// Stand-in for the analytics SDK and its server, which are not available here.
// Initialize keeps the identity it is given; every report writes one line to the console
// with the event's name and its parameters, in order. Nothing is sent anywhere.
using System;
using System.Collections.Generic;
using System.Linq;
using TorlaVex.Common.Enums;

namespace TorlaVex.Analysis
{
    public static class AnalysisManager
    {
        private static string s_identity = "";

        public static void Initialize(string packageName, string version, DataServicesPlatform packageChannel, long installTime, long updateTime, bool isVip, bool enabled)
        {
            s_identity = $"{packageName} {version} {packageChannel}";
        }

        public static void ReportCustomEvent(string eventName, List<KeyValuePair<string, object>>? eventParams = null)
        {
            Write(eventName, eventParams ?? new List<KeyValuePair<string, object>>());
        }

        public static void ReportPurchase(PrivilegeCategory category, int amount, string unit, string channel, string orderNo, bool suc, string purchaseSource)
        {
            Write("Purchase", new Dictionary<string, object>
            {
                ["category"] = category, ["amount"] = amount, ["unit"] = unit, ["channel"] = channel,
                ["orderNo"] = orderNo, ["suc"] = suc, ["purchaseSource"] = purchaseSource,
            });
        }

        public static void ReportFormalException(Exception ex)
        {
            Write("Exception", new Dictionary<string, object> { ["type"] = ex.GetType().FullName, ["message"] = ex.Message });
        }

        public static void ReportPageLoad(string pageName)
        {
            Write("PageLoad", new Dictionary<string, object> { ["page"] = pageName });
        }

        public static void AddUserInfoKeyValue(string key, string value)
        {
            Write("UserInfo", new Dictionary<string, object> { [key] = value });
        }

        private static void Write(string eventName, IEnumerable<KeyValuePair<string, object>> eventParams)
        {
            Console.WriteLine($"[analytics {s_identity}] {eventName} " + string.Join(", ", eventParams.Select(p => $"{p.Key}={p.Value}")));
        }
    }
}
