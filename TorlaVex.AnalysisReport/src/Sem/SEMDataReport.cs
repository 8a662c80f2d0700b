/*
 * Sends ad-conversion events for installs that came from paid search, to the Baidu OCPC upload API
 * or the 360 conversion API, chosen by AccountConfig.PackageChannel. Click data comes from the
 * JSON file source.vid (plus an optional DownExeName.txt) in the app-data Configs folder, and
 * GetDownFileData reads it fresh on every send. Credentials live in SemHelp's static fields:
 * SetTokenOrSign picks the entry whose key appears in the stored orginUrl, and GetBDToken and
 * GetQH360Config reload the local config when those fields are empty. Request bodies are written
 * by the small ToJson writer below.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Web;
using System.Net;
using System.IO;
using TorlaVex.Tool.Utils;
using TorlaVex.Tool.Model;
using TorlaVex.Tool.Enums;
using Newtonsoft.Json;
using System.Security.Cryptography;
using TorlaVex.Common.Enums;
using TorlaVex.Config;


namespace TorlaVex.AnalysisReport.Sem
{
    public class SEMDataReport
    {
        /// <summary>
        /// Each endpoint can be overridden through an environment setting read by
        /// SemUtil.GetEndpoint; otherwise the literal URL is used.
        /// </summary>
        static string QHApi = SemUtil.GetEndpoint("SEM_QH360_API", "https://convert.dop.360.cn/uploadWebConvert");
        /// <summary>
        /// GetBDToken overwrites this with SemHelp.config_token. SendNewUserPaymentMsg and
        /// SendDownloaderMsg call it before posting, while a direct call to a Send...ToBaidu method
        /// uses whatever value the field holds.
        /// </summary>
        static string token = "<BAIDU_OCPC_TOKEN>";
        static string baiduAPI = SemUtil.GetEndpoint("SEM_BAIDU_API", "https://ocpc.baidu.com/ocpcapi/api/uploadConvertData");

        /// <summary>
        /// Picks credentials from SemHelp.config_dic by matching the keys of the channel's section
        /// against orginUrl from SemHelp.SemDic. For 360, the matched child dictionary supplies
        /// config_sign and config_secret; for Baidu, the matched value becomes config_token. If
        /// several keys match, the last one in enumeration order wins. Nothing happens when either
        /// dictionary is null. Any exception (missing section or orginUrl, wrong value types) is
        /// swallowed, and values assigned before it remain set.
        /// </summary>
        public static void SetTokenOrSign()
        {
            try
            {
                if (AccountConfig.PackageChannel == DataServicesPlatform.SemQh360Waibao)
                {
                    if (SemHelp.config_dic != null && SemHelp.SemDic != null)
                    {
                        Dictionary<string, object> qhConfigDic = SemHelp.config_dic["QH360Config"] as Dictionary<string, object>;
                        string orginUrl = SemHelp.SemDic["orginUrl"] as string;
                        // Also refreshes SemHelp.IsContainOrginUrl from the online domain list.
                        // This network call runs on every 360 lookup, before the key matching.
                        SemHelp.SetIsContainOrginUrl(orginUrl);
                        foreach (string key in qhConfigDic.Keys)
                        {
                            if (orginUrl.Contains(key))
                            {
                                Dictionary<string, object> qhChildConfigDic = qhConfigDic[key] as Dictionary<string, object>;
                                SemHelp.config_sign = qhChildConfigDic["sign"] as string;
                                SemHelp.config_secret = qhChildConfigDic["secret"] as string;
                                Console.WriteLine("360数据获取成");
                            }
                        }
                    }
                }
                else if (AccountConfig.PackageChannel == DataServicesPlatform.SemBaidu)
                {
                    if (SemHelp.config_dic != null && SemHelp.SemDic != null)
                    {
                        Dictionary<string, object> bdConfigDic = SemHelp.config_dic["BDConfig"] as Dictionary<string, object>;
                        // Unlike the 360 branch, a missing orginUrl is checked here, so the method
                        // returns quietly and config_token is left unchanged.
                        if (SemHelp.SemDic.ContainsKey("orginUrl"))
                        {
                            string orginUrl = SemHelp.SemDic["orginUrl"] as string;
                            foreach (string key in bdConfigDic.Keys)
                            {
                                if (orginUrl.Contains(key))
                                {
                                    SemHelp.config_token = bdConfigDic[key] as string;
                                    Console.WriteLine("百度数据获取成");
                                }
                            }
                        }
                    }

                }

            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Reports two conversions to Baidu, the payment event and then the amount. A model without
        /// orginUrl (no source.vid, or none in it) or any other channel skips both. The model is
        /// returned in either case.
        /// </summary>
        public static SEMReportModel SendNewUserPaymentMsg(int paymentAmount)
        {
            SEMReportModel reportModel = SEMDataReport.GetDownFileData();
            if (!string.IsNullOrEmpty(reportModel?.orginUrl) && AccountConfig.PackageChannel == DataServicesPlatform.SemBaidu)
            {
                // The token is refreshed once, so both posts use the same value; both responses
                // are discarded.
                GetBDToken();
                SendPaymentEventToBaidu(reportModel.orginUrl);
                SendPaymentAmountToBaidu(reportModel.orginUrl, paymentAmount);
            }
            return reportModel;
        }

        /// <summary>
        /// Posts one NewUserPayment conversion for the click URL. It returns Baidu's response text,
        /// the error body of an HTTP error, or the exception text for any other failure, so the
        /// caller gets a string instead of an exception.
        /// </summary>
        public static string SendPaymentEventToBaidu(string url)
        {
            try
            {
                Dictionary<string, object> dicBaidu = new Dictionary<string, object>();

                dicBaidu.Add("logidUrl", url);
                dicBaidu.Add("newType", (int)SemConvertType.NewUserPayment); //新用户付费
                
                // Body shape: {"token": "...","conversionTypes": [{"logidUrl": "...","newType":
                // n}]}, with the enum sent as its integer value.
                Dictionary<string, object> dic = new Dictionary<string, object>();
                dic.Add("token", token);
                dic.Add("conversionTypes", new List<object> { dicBaidu });
                return HTTPPostNormal(baiduAPI, ToJson(dic));
            }
            catch (Exception e)
            {
                return e.ToString();
            }
        }

        /// <summary>
        /// Uses the same body as the payment event plus convertValue, which carries paymentAmount
        /// as a bare JSON number; errors are returned as text in the same way.
        /// </summary>
        public static string SendPaymentAmountToBaidu(string url, int paymentAmount)
        {
            try
            {
                Dictionary<string, object> dicBaidu = new Dictionary<string, object>();
                dicBaidu.Add("logidUrl", url);
                dicBaidu.Add("newType", (int)SemConvertType.PaymentAmount);
                dicBaidu.Add("convertValue", paymentAmount);

                Dictionary<string, object> dic = new Dictionary<string, object>();
                dic.Add("token", token);
                dic.Add("conversionTypes", new List<object> { dicBaidu });
                return HTTPPostNormal(baiduAPI, ToJson(dic));
            }
            catch (Exception e)
            {
                return e.ToString();
            }
         }

        /// <summary>
        /// Reads the click data and, only when isActive is false, sends one conversion of the given
        /// type. For 360 it needs a type that has a mapped event name and a non-empty qhclickid,
        /// and orderNo matters only for ORDER. For Baidu it needs a non-empty orginUrl. Other
        /// channels send nothing. It returns the model it read: null when source.vid has no
        /// orginUrl, and an empty model when the file is missing or unreadable.
        /// </summary>
        public static SEMReportModel SendDownloaderMsg(SemConvertType type, bool isActive = false, string orderNo = "")
        {
            SEMReportModel reportModel = GetDownFileData();
            if (reportModel != null)
            {
                if (!isActive)
                {
                    if (AccountConfig.PackageChannel == DataServicesPlatform.SemQh360Waibao)
                    {
                        string eventName = BDType2QH360Type(type);
                        if (!string.IsNullOrEmpty(eventName) && !string.IsNullOrEmpty(reportModel.qhclickid))
                        {
                            SendMsgToQH(reportModel.qhclickid, eventName, orderNo);
                        }
                    }
                    else if (AccountConfig.PackageChannel == DataServicesPlatform.SemBaidu && !string.IsNullOrEmpty(reportModel.orginUrl))
                    {
                        GetBDToken();
                        SendEventToBaidu(reportModel.orginUrl, type);
                    }
                }

            }
            return reportModel;
        }


        /// <summary>
        /// Same body and return behaviour as SendPaymentEventToBaidu, but the caller supplies the
        /// conversion type.
        /// </summary>
        public static string SendEventToBaidu(string url, SemConvertType type)
        {
            try
            {
                Dictionary<string, object> dicBaidu = new Dictionary<string, object>();
                dicBaidu.Add("logidUrl", url);
                dicBaidu.Add("newType", (int)type);

                Dictionary<string, object> dic = new Dictionary<string, object>();
                dic.Add("token", token);
                dic.Add("conversionTypes", new List<object> { dicBaidu });
                return HTTPPostNormal(baiduAPI, ToJson(dic));
            }
            catch (Exception e)
            {
                return e.ToString();
            }
        }

        /// <summary>
        /// Posts the JSON as UTF-8 and returns the response body. Any exception that escapes,
        /// including one raised while writing the request before the try, is caught by the calling
        /// Send method and returned as text.
        /// </summary>
        private static string HTTPPostNormal(string url, string jsonStr)
        {
            HttpWebRequest httpWebRequest = (HttpWebRequest)WebRequest.Create(url);
            httpWebRequest.Method = "POST";
            byte[] data = Encoding.UTF8.GetBytes(jsonStr);
            httpWebRequest.ContentType = "application/json";
            // The length comes from the UTF-8 byte count, not the string length, because non-ASCII
            // characters take several bytes; it must be set before the request stream is opened.
            httpWebRequest.ContentLength = data.Length;
            Stream newStream = httpWebRequest.GetRequestStream();
            newStream.Write(data, 0, data.Length);
            newStream.Close();
            try
            {
                HttpWebResponse httpWebResponse = (HttpWebResponse)httpWebRequest.GetResponse();
                using StreamReader sr = new StreamReader(httpWebResponse.GetResponseStream(), Encoding.GetEncoding("utf-8"));
                return sr.ReadToEnd();
            }
            catch (WebException e)
            {
                // HTTP error statuses arrive as WebException. The server's error body is returned,
                // so the caller gets response text in both cases.
                HttpWebResponse errorResponse = (HttpWebResponse)e.Response;
                using StreamReader sr = new StreamReader(errorResponse.GetResponseStream(), Encoding.GetEncoding("utf-8"));
                return sr.ReadToEnd();
            }
        }

        /// <summary>
        /// Posts {"data": {"data_industry": "ocpc_ps_convert","data_detail": {"qhclickid":
        /// ...,"event": ...}}}. An empty click id sends nothing. trans_id, the MD5 hex of orderNo,
        /// is added only for the ORDER event when orderNo is non-empty.
        /// </summary>
        public static void SendMsgToQH(string qhclickid, string eventName, string orderNo = "")
        {
            if (string.IsNullOrEmpty(qhclickid))
            {
                return;
            }
            Dictionary<string, object> dic = new Dictionary<string, object>();
            dic.Add("data_industry", "ocpc_ps_convert");
            Dictionary<string, object> dic_1 = new Dictionary<string, object>();
            dic_1.Add("qhclickid", qhclickid);
            dic_1.Add("event", eventName);
            if (!string.IsNullOrEmpty(eventName) && eventName.Equals("ORDER") && !string.IsNullOrEmpty(orderNo))
            {
                string trans_id = GetMD5WithString(orderNo);
                dic_1.Add("trans_id", trans_id);
            }

            dic.Add("data_detail", dic_1);
            HttpQHRequest(new Dictionary<string, object> { { "data", dic } });
        }

        /// <summary>
        /// Signs and posts a 360 request. App-Key is config_sign, and App-Sign is the MD5 of
        /// config_secret followed by the exact JSON text sent as the body. The response is written
        /// to the console, and every exception is swallowed.
        /// </summary>
        public static void HttpQHRequest(Dictionary<string, object> dict)
        {
            try
            {
                HttpWebRequest httpWebRequest = (HttpWebRequest)WebRequest.Create(QHApi);
                httpWebRequest.Method = "POST";

                httpWebRequest.ContentType = "application/json;charset=utf-8";

                string appKey = GetQH360Config(0);
                string json = ToJson(dict);
                // Example: with secret S and body B, App-Sign is MD5(S + B) as 32 lowercase hex
                // characters. The body must be this same json string, since any change to it would
                // no longer match the signature.
                string appSign = GetMD5WithString(GetQH360Config(1) + json);
                httpWebRequest.Headers["App-Key"] = appKey;
                httpWebRequest.Headers["App-Sign"] = appSign;

                byte[] data = Encoding.UTF8.GetBytes(json);
                // This assignment replaces the charset value set above, so the header sent is
                // plain application/json.
                httpWebRequest.ContentType = "application/json";
                httpWebRequest.ContentLength = data.Length;
                Stream newStream = httpWebRequest.GetRequestStream();
                newStream.Write(data, 0, data.Length);
                newStream.Close();

                HttpWebResponse httpWebResponse = (HttpWebResponse)httpWebRequest.GetResponse();
                using StreamReader sr = new StreamReader(httpWebResponse.GetResponseStream(), Encoding.GetEncoding("utf-8"));
                string text = sr.ReadToEnd();
                Console.WriteLine(text);
            }
            catch (Exception e)
            {

            }

        }

        /// <summary>
        /// Type 0 returns config_sign; any other value returns config_secret. An empty value
        /// triggers one reload through SemHelp.GetLocationAccountData, which rebuilds config_dic
        /// from the local file and reruns SetTokenOrSign. The value can still be empty after that,
        /// and an exception yields "".
        /// </summary>
        public static string GetQH360Config(int type)
        {
            try
            {
                if (type == 0)
                {
                    if (String.IsNullOrEmpty(SemHelp.config_sign))
                    {
                        SemHelp.GetLocationAccountData();
                    }
                    return SemHelp.config_sign;
                }
                else
                {
                    if (String.IsNullOrEmpty(SemHelp.config_secret))
                    {
                        SemHelp.GetLocationAccountData();
                    }
                    return SemHelp.config_secret;
                }
            }
            catch (Exception e)
            {
                return "";
            }

        }


        /// <summary>
        /// Returns the lowercase hex MD5 of the UTF-8 bytes. Convert.ToString(b, 16) drops leading
        /// zeros, so each byte is padded to two characters: byte 0x0A gives "a", padded to "0a".
        /// Sixteen bytes already make 32 characters, so the final pad never changes the result.
        /// </summary>
        public static string GetMD5WithString(string source)
        {
            MD5CryptoServiceProvider md5Hasher = new MD5CryptoServiceProvider();
            byte[] data = md5Hasher.ComputeHash(Encoding.UTF8.GetBytes(source));
            md5Hasher.Clear();
            string destString = string.Empty;
            for (var i = 0; i < data.Length; i++)
            {
                destString += Convert.ToString(data[i], 16).PadLeft(2, '0');
            }

            destString = destString.PadLeft(32, '0');
            return destString;
        }

        /// <summary>
        /// Reads source.vid from %AppData%\&lt;PackageName&gt;\Configs, and DownExeName.txt from
        /// the same folder when it exists. A missing source.vid or any read or parse error gives an
        /// empty model; a file without orginUrl gives null through analyticalData, so callers see
        /// both cases.
        /// </summary>
        private static SEMReportModel GetDownFileData()
        {
            try
            {
                string rootPath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\" + TorlaVex.Config.AccountConfig.PackageName + "\\Configs"; //获取应用程序数据路径
                string fullPath = Path.Combine(rootPath, "source.vid"); //获取文件所在路径
                string exeNameTextPath = Path.Combine(rootPath, "DownExeName.txt"); //获取文件所在路径
                if (File.Exists(fullPath)) //判断文件是否存在
                {
                    string str = File.ReadAllText(fullPath); //传入文件路径，读取文件文本
                    string exeName = "";
                    if (File.Exists(exeNameTextPath))
                    {
                        exeName = File.ReadAllText(exeNameTextPath); //传入文件路径，读取文件文本
                    }
                    return analyticalData(str, exeName);
                }
                return new SEMReportModel();
            }
            catch (Exception e)
            {
                return new SEMReportModel();
            }
        }

        /// <summary>
        /// Deserializes the click data with Newtonsoft and attaches the exe name when it is
        /// non-empty. It returns null for empty text or an empty orginUrl, so no model without
        /// orginUrl leaves this method, even one that has a qhclickid.
        /// </summary>
        private static SEMReportModel analyticalData(string bdDownStr, string downExeName)
        {
            if (!string.IsNullOrEmpty(bdDownStr))
            {
                SEMReportModel downData = JsonConvert.DeserializeObject<SEMReportModel>(bdDownStr);
                if (!string.IsNullOrEmpty(downExeName))
                {
                    downData.downExeName = downExeName;
                }
                if (!string.IsNullOrEmpty(downData.orginUrl))
                {
                    return downData;

                }
            }
            return null;
        }

        /// <summary>
        /// Maps four conversion types to 360 event names. Every other type maps to "", which
        /// SendDownloaderMsg treats as nothing to send.
        /// </summary>
        private static string BDType2QH360Type(SemConvertType type)
        {
            string eventName = "";
            switch (type)
            {
                case SemConvertType.ClickDownButton:
                    eventName = "CART_BUTTON";
                    break;
                case SemConvertType.CreatNewUser:
                    eventName = "ROLE_CREAT";
                    break;
                case SemConvertType.CreatNewAccount:
                    eventName = "REGISTERED";
                    break;
                case SemConvertType.OrderSucceeded:
                    eventName = "ORDER";
                    break;
                default:
                    break;
            }
            return eventName;
        }


        /// <summary>
        /// Small JSON writer for the request bodies. Strings are wrapped in quotes without
        /// escaping, so values containing quotes or backslashes pass through raw. Only exactly
        /// Dictionary&lt;string, object&gt; and List&lt;object&gt; recurse; a List&lt;string&gt;
        /// falls through to ToString(). Null becomes empty text, and numbers use ToString().
        /// </summary>
        private static string ToJson(object obj)
        {
            if (obj is string)      //为字符串类型时
            {
                return string.Format("\"{0}\"", obj);
            }
            else if (obj is Dictionary<string, object>)         //为目录时
            {
                return DictionaryToJson((Dictionary<string, object>)obj);
            }
            else if (obj is List<object>)       //为List<object>时
            {
                return ListToJson((List<object>)obj);
            }
            else
            {
                if (obj == null)
                    return "";
                else
                    return obj.ToString();
            }
        }

        /// <summary>
        /// 重复调用<see cref="ToJson"/>方法，获取集合的Json字符串
        /// </summary>
        /// <param name="list"></param>
        /// <returns></returns>
        private static string ListToJson(List<object> list)
        {
            // Example: a list holding one dictionary {"newType": 3} becomes [{"newType": 3}].
            return "[" + string.Join(",", list.Select(d => ToJson(d))) + "]";
        }


        /// <summary>
        /// 重复调用<see cref="ToJson"/>方法，获取字典的Json字符串
        /// </summary>
        /// <param name="dict"></param>
        /// <returns></returns>
        private static string DictionaryToJson(Dictionary<string, object> dict)
        {
            // Keys are quoted without escaping, and each value goes through ToJson; the
            // string.Join over a one-element array returns that single string. Example: {"a": "x",
            // "n": 5} gives {"a": "x","n": 5}.
            var entryArr = dict.Select(d => string.Format("\"{0}\": {1}", d.Key, string.Join(",", new string[] { ToJson(d.Value) })));
            return "{" + string.Join(",", entryArr) + "}";
        }

        /// <summary>
        /// Copies SemHelp.config_token into the static token, reloading the local config once if it
        /// is empty; the stored and returned value can still be empty. An exception returns "" and
        /// leaves token untouched.
        /// </summary>
        public static string GetBDToken()
        {
            try
            {
                if (String.IsNullOrEmpty(SemHelp.config_token))
                {
                    SemHelp.GetLocationAccountData();
                }
                token = SemHelp.config_token;
                return token;

            }
            catch (Exception e)
            {
                return "";
            }

        }


    }
}
