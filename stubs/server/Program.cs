// Stands in for the game's web server (logSubmit.php, publishtowall.php): run as the game's http_proxy.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using Newtonsoft.Json.Linq;

public class GameServer
{
    HttpListener listener;
    // Per player (the posted g): the totals of the stock changes posted, under the accounts' column names the game reads back.
    readonly Dictionary<string, JObject> totals = new Dictionary<string, JObject>();
    static readonly Dictionary<string, string> stocks = new Dictionary<string, string> { ["undos"] = "stockundo", ["blueberries"] = "stockblueberries" };

    public void Start(int port)
    {
        listener = new HttpListener();
        listener.Prefixes.Add("http://+:" + port + "/");
        listener.Start();
        new Thread(Serve) { IsBackground = true }.Start();
    }

    public void Stop() => listener.Close();

    void Serve()
    {
        while (listener.IsListening)
        {
            HttpListenerContext context;
            try { context = listener.GetContext(); }
            catch (Exception) { return; }
            var request = context.Request;
            string body = new StreamReader(request.InputStream).ReadToEnd();
            string path = request.Url.AbsolutePath, reply = null;
            if (path.EndsWith("/logSubmit.php"))
                try { reply = LogSubmit(body); } catch (Exception e) { Console.WriteLine(e.Message); }
            else if (path.EndsWith("/publishtowall.php"))
                reply = "ok";
            context.Response.StatusCode = reply == null ? 404 : 200;
            var bytes = Encoding.UTF8.GetBytes(reply ?? "Not Found");
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
            Console.WriteLine(request.HttpMethod + " " + request.RawUrl + " " + context.Response.StatusCode);
        }
    }

    // Form field a = Base64 of {"log": url-escaped log JSON, "g": FB id, "d": local id}; the log's stock changes are added to
    // the player's totals, and the reply carries them all.
    string LogSubmit(string body)
    {
        var a = body.Split('&').Select(f => f.Split('=')).Where(f => f[0] == "a").Select(f => WebUtility.UrlDecode(f[1])).First();
        var posted = JObject.Parse(Encoding.UTF8.GetString(Convert.FromBase64String(a)));
        var log = JObject.Parse(WebUtility.UrlDecode((string)posted["log"]));
        if (!totals.TryGetValue((string)posted["g"], out JObject player)) totals[(string)posted["g"]] = player = new JObject();
        foreach (var stock in stocks)
            if (log[stock.Key] != null) player[stock.Value] = ((int?)player[stock.Value] ?? 0) + (int)log[stock.Key] + "";
        var reply = new JObject { ["e"] = "", ["log"] = player };
        return Convert.ToBase64String(Encoding.UTF8.GetBytes(reply.ToString(Newtonsoft.Json.Formatting.None)));
    }
}

public static class Program
{
    public static void Main(string[] args)
    {
        int port = args.Length > 0 ? int.Parse(args[0]) : 8080;
        new GameServer().Start(port);
        Console.WriteLine("Game server stand-in on port " + port);
        Thread.Sleep(Timeout.Infinite);
    }
}
