/*
 * Sends a dynamic DNS update to one of two providers: each public method builds the provider URL
 * with the escaped host name, and Update makes the authenticated GET and returns the response body
 * as text.
 */
using System;
using System.IO;
using System.Net;
using System.Text;

namespace MCSGUI
{
    /// <summary>
    /// 动态DNS更新
    /// </summary>
    public static class DNS
    {
        /// <summary>
        /// 公云(PubYun)动态DNS
        /// </summary>
        public static string SetPubYunDNS(string username, string password, string hostname)
        {
            return Update("https://members.3322.org/dyndns/update?hostname=" + Uri.EscapeDataString(hostname), username, password);
        }

        /// <summary>
        /// 花生壳(Oray)动态DNS
        /// </summary>
        public static string SetOrayDNS(string username, string password, string hostname)
        {
            return Update("https://ddns.oray.com/ph/update?hostname=" + Uri.EscapeDataString(hostname), username, password);
        }

        private static string Update(string url, string username, string password)
        {
            try
            {
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
                request.Timeout = 10000;
                request.UserAgent = "MCSGUI";
                // Adding the header directly sends Basic credentials with the first request rather
                // than after a 401 challenge; user and password are joined by a colon as Basic
                // authentication requires.
                request.Headers["Authorization"] = "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes(username + ":" + password));
                using (WebResponse response = request.GetResponse())
                using (StreamReader sr = new StreamReader(response.GetResponseStream()))
                {
                    return sr.ReadToEnd();
                }
            }
            catch
            {
                // Any failure, including the 10-second timeout or an error status, returns an
                // empty string.
                return "";
            }
        }
    }
}
