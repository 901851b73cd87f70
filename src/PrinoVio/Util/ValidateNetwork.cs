/*
 * Fetches short text answers over HTTP from the host in PublicConst.Domain: the caller's IP, the
 * server time and a software version number. Every request goes through GetURLText, which swallows
 * any failure and returns an empty string. Each caller then turns an empty or unreadable answer
 * into its own fallback value.
 */
using System;
using System.IO;
using System.Net;
using System.Text;

namespace PrinoVio.Util
{
  internal static class ValidateNetwork
  {
    public static string GetURLText(string URL)
    {
      return GetURLText(URL, 30);
    }

    public static string GetURLText(string URL, int Timeout)
    {
      string str = "";
      try
      {
        HttpWebRequest httpWebRequest = (HttpWebRequest) WebRequest.Create(URL);
        httpWebRequest.Accept = "text/html, application/xhtml+xml, */*";
        httpWebRequest.Headers.Add(HttpRequestHeader.AcceptLanguage, "zh-CN,zh");
        httpWebRequest.Headers.Add(HttpRequestHeader.AcceptEncoding, "deflate");
        httpWebRequest.UserAgent = "Net Surfing Company";
        httpWebRequest.KeepAlive = false;
        // Timeout is given in seconds, so the default 30 becomes 30000 ms.
        httpWebRequest.Timeout = Timeout * 1000;
        using (StreamReader streamReader = new StreamReader(httpWebRequest.GetResponse().GetResponseStream(), Encoding.Default))
          str = streamReader.ReadToEnd();
      }
      catch
      {
      }
      return str;
    }

    public static string GetIPAddress()
    {
      // The tick count makes each request URL differ from the previous one.
      string str = GetURLText(string.Format("http://{0}/API/IP.php?_={1}", PublicConst.Domain, DateTime.Now.Ticks));
      if (string.IsNullOrEmpty(str))
        str = "";
      return str;
    }

    public static DateTime GetDatatime()
    {
      // Uses a 5-second timeout; empty or unparseable text gives DateTime.MinValue.
      string URLText = GetURLText(string.Format("http://{0}/API/Time.php?_={1}", PublicConst.Domain, DateTime.Now.Ticks), 5);
      DateTime dateTime;
      try
      {
        dateTime = string.IsNullOrEmpty(URLText) ? DateTime.MinValue : Convert.ToDateTime(URLText);
      }
      catch
      {
        dateTime = DateTime.MinValue;
      }
      return dateTime;
    }

    public static double GetSoftVersion(int SoftID)
    {
      string URLText = GetURLText(string.Format("http://{0}/API/Ver.php?sid={1}&_{2}", PublicConst.Domain, SoftID, DateTime.Now.Ticks), 15);
      double num;
      try
      {
        // A blank or non-numeric answer yields 9999.9999.
        if (string.IsNullOrWhiteSpace(URLText))
          num = 9999.9999;
        else
          num = Convert.ToDouble(URLText.Trim());
      }
      catch
      {
        num = 9999.9999;
      }
      return num;
    }
  }
}
