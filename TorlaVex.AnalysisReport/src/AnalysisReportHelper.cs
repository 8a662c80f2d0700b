/*
 * Wraps AnalysisManager in one static helper per app action. Each Report_ method sends a fixed
 * event name and, where it has data, a parameter list built by chaining the two AddKeyValue
 * overloads. Init passes the package identity, channel, install and update times and the VIP flag
 * to AnalysisManager.Initialize, with an extra true as the last argument. Purchases, exceptions
 * and the exit page use dedicated AnalysisManager calls rather than custom events.
 */
using TorlaVex.Analysis;
using TorlaVex.Common.Enums;
using System;
using System.Collections.Generic;

namespace TorlaVex.AnalysisReport
{
    public static class AnalysisReportHelper
    {
        public static void Init(string packageName, string version, DataServicesPlatform packageChannel, long installTime, long updateTime, bool isVip)
        {
            // The trailing true is passed unconditionally; every other value is forwarded
            // unchanged.
            AnalysisManager.Initialize(packageName, version, packageChannel, installTime, updateTime, isVip, true);
        }

        public static void Report_CustomEvent(string eventName, List<KeyValuePair<string, object>> eventParams)
        {
            AnalysisManager.ReportCustomEvent(eventName, eventParams);
        }

        /// <summary>
        /// 合成动图
        /// </summary>
        /// <param name="State">状态开始，失败，成功</param>
        /// <param name="Reason">可能存在失败的原因</param>
        /// <param name="ex">存在异常</param>
        public static void Report_CompoundGif(string State, string Reason = "", string ex = "")
        {
            // Empty defaults are still added as pairs, so every event carries all three keys
            // (State, Reason, Exception), in that order.
            AnalysisManager.ReportCustomEvent("合成Gif", AddKeyValue("State", State).AddKeyValue("Reason", Reason).AddKeyValue("Exception", ex));
        }
        /// <summary>
        /// 转换
        /// </summary>
        /// <param name="OriginFileType">原始文件</param>
        /// <param name="ConvertFileType">目的文件</param>
        /// <param name="State">状态开始，失败，成功, 存在暂停</param>
        /// <param name="Reason">可能存在失败的原因</param>
        /// <param name="ex">存在异常</param>
        public static void Report_Convert(string OriginFileType, string ConvertFileType, string State, string Reason = "", string ex = "")
        {
            // The static AddKeyValue creates the list and each chained extension call appends to
            // that same list, so the event carries five pairs in call order.
            AnalysisManager.ReportCustomEvent("转换", AddKeyValue("OriginFileType", OriginFileType).AddKeyValue("ConvertFileType", ConvertFileType).AddKeyValue("State", State).AddKeyValue("Reason", Reason).AddKeyValue("Exception", ex));
        }
        /// <summary>
        /// 添加文件
        /// </summary>
        /// <param name="Loaction"></param>
        /// <param name="State"></param>
        /// <param name="FileType"></param>
        public static void Report_AddFile(string Loaction, string State, string FileType, string ex = "")
        {
            // The key order differs from the parameter order: State, Loaction, Exception, then
            // FileType.
            AnalysisManager.ReportCustomEvent("添加文件", AddKeyValue("State", State).AddKeyValue("Loaction", Loaction).AddKeyValue("Exception", ex).AddKeyValue("FileType", FileType));
        }
        /// <summary>
        /// 点击登录
        /// </summary>
        public static void Report_ClickLogin()
        {
            // Uses the AnalysisManager overload that takes only an event name, so no parameter
            // list is sent.
            AnalysisManager.ReportCustomEvent("点击登录");
        }
        /// <summary>
        /// 登出
        /// </summary>
        public static void Report_ClickLoginOut()
        {
            AnalysisManager.ReportCustomEvent("登出");
        }

        /// <summary>
        /// 刷新用户信息
        /// </summary>
        public static void Report_RefreshCurrentAccount()
        {
            AnalysisManager.ReportCustomEvent("刷新用户信息");
        }

        public static void Report_LoginState()
        {
            // One call emits two events: the login-state event with State "1" and a separate
            // UserLogin event with Login "1". Both values are the string "1", not a number.
            AnalysisManager.ReportCustomEvent("登录状态", AddKeyValue("State", "1"));
            AnalysisManager.ReportCustomEvent("UserLogin", AddKeyValue("Login", "1"));
        }

        public static void Report_LoginPagePopup()
        {
            AnalysisManager.ReportCustomEvent("登录页面弹出");
        }
        public static void Report_UserInfoPopup()
        {
            AnalysisManager.ReportCustomEvent("个人中心弹出");
        }

        public static void Report_ClickOpenVip()
        {
            AnalysisManager.ReportCustomEvent("点击开通VIP");
        }

        public static void Report_OpenVipPage(string pageType)
        {
            // The caller's page type goes out unchanged under the key PageType; the same key is
            // used by the close-retention event below.
            AnalysisManager.ReportCustomEvent("访问Vip页面", AddKeyValue("PageType", pageType));
        }

        public static void Report_OpenVipWhenClose(string pageType)
        {
            AnalysisManager.ReportCustomEvent("弹出关闭挽留", AddKeyValue("PageType", pageType));
        }

        /// <summary>
        /// 购买
        /// </summary>
        /// <param name="amount"></param>
        /// <param name="unit"></param>
        /// <param name="channel"></param>
        /// <param name="orderNo"></param>
        /// <param name="suc"></param>
        /// <param name="purchaseSource">购买来源</param>
        public static void Report_VipBuy(PrivilegeCategory category, int amount, string unit, string channel, string orderNo, bool suc, string purchaseSource)
        {
            // Purchases do not go through custom events; all seven values are handed to
            // ReportPurchase unchanged.
            AnalysisManager.ReportPurchase(category, amount, unit, channel, orderNo, suc, purchaseSource);
        }
        /// <summary>
        /// 上报激活
        /// </summary>
        /// <param name="firstInstallTime">安装时间</param>
        public static void Report_Activation(long firstInstallTime)
        {
            // The install time is added as a boxed long, not a string, unlike the text values the
            // other helpers send.
            AnalysisManager.ReportCustomEvent("np_callback_event", AddKeyValue("active_time", firstInstallTime));
        }



        /// <summary>
        /// 上报异常
        /// </summary>
        /// <param name="ex"></param>
        public static void Report_Exception(Exception ex)
        {
            AnalysisManager.ReportFormalException(ex);
        }

        public static void Report_UnInstallApp()
        {
            AnalysisManager.ReportCustomEvent("卸载应用");
        }

        public static void Report_Exit()
        {
            // Exit is recorded as a page load named "Exit", not as a custom event.
            AnalysisManager.ReportPageLoad("Exit");
        }

        /// <summary>
        /// Starts a fresh list holding one pair, so two reports never share a parameter list.
        /// </summary>
        public static List<KeyValuePair<string, object>> AddKeyValue(string key, object value)
        {
            return new List<KeyValuePair<string, object>>() { new KeyValuePair<string, object>(key, value) };
        }

        /// <summary>
        /// Appends to the given list and returns that same list so calls can chain. A List does not
        /// check keys, so a repeated key gives two pairs, and a null list throws on Add.
        /// </summary>
        public static List<KeyValuePair<string, object>> AddKeyValue(this List<KeyValuePair<string, object>> list, string key, object value)
        {
            list.Add(new KeyValuePair<string, object>(key, value));
            return list;
        }
    }
}
