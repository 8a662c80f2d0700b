/*
 * Provides three independent static connectivity checks that share no state: a native Windows
 * connected-state query, a ping of a given host, and a DNS lookup of a fixed name. Each returns
 * false rather than throwing.
 */
using System;
using System.Net;
using System.Net.NetworkInformation;
using System.Runtime.InteropServices;
using System.Text;

namespace TorlaVex.Tool.Utils
{
    public class NetWorkHelp
    {

       

        [DllImport("wininet.dll", EntryPoint = "InternetGetConnectedState")]
        private static extern bool InternetGetConnectedState(int Description, int ReservedValue);


        /// <summary>
        /// 是否可正常上网
        /// </summary>
        /// <returns></returns>
        public static bool IsConnectInternet()
        {
            try
            {
                // A missing DLL or entry point throws here and is reported as false.
                return InternetGetConnectedState(0, 0);
            }
            catch (Exception)
            {
                return false;
            }
        }

        public static bool PingIpOrDomainName(string strIpOrDName)
        {
            try
            {
                using Ping objPingSender = new Ping();

                PingOptions options = new PingOptions();
                options.DontFragment = true;

                string data = "";
                byte[] buffer = Encoding.UTF8.GetBytes(data);

                // Ping.Send reads this as milliseconds, so a host slower than 120 ms to reply
                // counts as unreachable.
                int intTimeout = 120;

                PingReply reply = objPingSender.Send(strIpOrDName, intTimeout, buffer, options);
                string strInfo = reply.Status.ToString();

                // The status name "Success" equals IPStatus.Success; TimedOut or any other status
                // gives false.
                if (strInfo == "Success")
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception)
            {
                return false;
            }
        }




        public static bool IsIPHostConnected()
        {
            try
            {
                // Only name resolution is tested; success does not prove the host answers.
                Dns.GetHostEntry("www.baidu.com");
                return true;
            }
            catch
            {

            }

            return false;
        }
    }
}
