// Stands in for the other web endpoints the game fetches, answered by the family service's HTTP server under these
// paths. Point the code's URLs at them with UNITY_URL_MAP, base = the URL FamilyService.Start returns:
//   http://assets.example/mobile/=<base>assets/     asset manifest (BraveBexLoader) and its asset bundles
//   http://checkip.dyndns.org=<base>checkip          IP lookup (GeoV2): the caller's address
//   http://www.insurer.example/=<base>insurer/       weather lookup (GeoV2): "<temperature>,<condition>"; the setting
//                                                    WEATHER_REPLY, when set, is the reply as it stands (e.g. "28,16")
//   https://graph.facebook.com/=<base>graph/         profile pictures (FBFriendBox): a 1x1 PNG
// The manifest is the manifest.xml shipped beside this assembly.
using System;
using System.Globalization;
using System.IO;
using System.Net;
using System.Text;

public static class AssetService
{
    static readonly byte[] s_picture = Convert.FromBase64String(
        "iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mNkYPhfDwAChwGA60e6kgAAAABJRU5ErkJggg==");

    // Weather condition codes (GeoDataWeatherType) by season: the cold, the near-freezing and the mild days.
    static readonly int[] s_cold = { 16, 15, 8, 1, 6, 16 };
    static readonly int[] s_freezing = { 13, 14, 6, 3, 1 };
    static readonly int[] s_mild = { 1, 1, 1, 3, 3, 2, 6, 7, 4, 5, 10, 9, 11, 12 };

    // Answers the request if its path is one of these endpoints; false leaves it to the caller.
    public static bool Answer(HttpListenerContext context)
    {
        string path = Uri.UnescapeDataString(context.Request.Url.AbsolutePath);
        if (path.StartsWith("/assets/", StringComparison.Ordinal))
        {
            if (path.EndsWith("/Resources/xml/manifest.xml", StringComparison.Ordinal))
            {
                Send(context, 200, "text/xml; charset=utf-8", File.ReadAllBytes(Path.Combine(AppContext.BaseDirectory, "manifest.xml")));
            }
            else if (path.Contains("/AssetBundles/"))
                Send(context, 200, "application/octet-stream", new byte[0]);
            else
                Send(context, 404, "text/plain", Encoding.UTF8.GetBytes("Not found: " + path));
            return true;
        }
        if (path == "/checkip" || path == "/checkip/")
        {
            string ip = context.Request.RemoteEndPoint.Address.ToString();
            string page = "<html><head><title>Current IP Check</title></head><body>Current IP Address: " + ip + "</body></html>";
            Send(context, 200, "text/html", Encoding.UTF8.GetBytes(page));
            return true;
        }
        if (path == "/insurer/api/game/geo-wxc-api-update.asp")
        {
            string ip = context.Request.QueryString["userIP"] ?? "";
            string reply = Environment.GetEnvironmentVariable("WEATHER_REPLY");
            Send(context, 200, "text/plain", Encoding.UTF8.GetBytes(reply ?? Weather(ip, DateTime.Today)));
            return true;
        }
        if (path.StartsWith("/graph/", StringComparison.Ordinal))
        {
            Send(context, 200, "image/png", s_picture);
            return true;
        }
        return false;
    }

    // The day's weather at the caller's address: the temperature follows the season (coldest in mid January) and
    // varies by a few degrees with the address; the condition suits the temperature and is picked by the address and day.
    public static string Weather(string ip, DateTime day)
    {
        uint hash = 2166136261;
        foreach (char c in ip + "|" + day.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture))
            hash = (hash ^ c) * 16777619;
        double season = -Math.Cos(2 * Math.PI * (day.DayOfYear - 15) / 365.25);
        int temperature = (int)Math.Round(55 + 30 * season) + (int)(hash % 11) - 5;
        int[] conditions = temperature <= 32 ? s_cold : temperature <= 40 ? s_freezing : s_mild;
        int condition = conditions[(hash / 11) % (uint)conditions.Length];
        return temperature.ToString(CultureInfo.InvariantCulture) + "," + condition.ToString(CultureInfo.InvariantCulture);
    }

    static void Send(HttpListenerContext context, int status, string contentType, byte[] bytes)
    {
        context.Response.StatusCode = status;
        context.Response.ContentType = contentType;
        context.Response.ContentLength64 = bytes.Length;
        context.Response.OutputStream.Write(bytes, 0, bytes.Length);
    }
}
