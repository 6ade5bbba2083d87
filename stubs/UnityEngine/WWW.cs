// Stands in for UnityEngine.WWW and WWWForm: HTTP through .NET (routed by the http_proxy setting) and file:// reads, run in the background; images read by System.Drawing.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public sealed class WWW
    {
        readonly Task fetch;
        byte[] bytes;
        string failure;

        public WWW(string url) : this(url, null, null) { }

        public WWW(string url, WWWForm form) : this(url, form.data, null) { }

        public WWW(string url, byte[] postData, Dictionary<string, string> headers) => fetch = Task.Run(() => Fetch(url, postData, headers));

        void Fetch(string url, byte[] postData, Dictionary<string, string> headers)
        {
            try
            {
                if (url.StartsWith("file://")) { bytes = File.ReadAllBytes(url.Substring(7)); return; }
                var request = (HttpWebRequest)WebRequest.Create(url);
                var proxy = Environment.GetEnvironmentVariable("http_proxy");
                request.Proxy = string.IsNullOrEmpty(proxy) ? null : new WebProxy(proxy);
                if (postData != null)
                {
                    request.Method = "POST";
                    request.ContentType = "application/x-www-form-urlencoded";
                    foreach (var header in headers ?? new Dictionary<string, string>())
                        if (header.Key == "Content-Type") request.ContentType = header.Value; else request.Headers[header.Key] = header.Value;
                    using (var body = request.GetRequestStream()) body.Write(postData, 0, postData.Length);
                }
                using (var response = request.GetResponse())
                using (var memory = new MemoryStream())
                {
                    response.GetResponseStream().CopyTo(memory);
                    bytes = memory.ToArray();
                }
            }
            catch (WebException e) when (e.Response is HttpWebResponse response)
            {
                failure = (int)response.StatusCode + " " + response.StatusDescription;
            }
            catch (Exception e)
            {
                failure = e.Message;
            }
        }

        // Simulated frames run faster than real time: the first look waits (up to 10 s) for the reply, so frames never outrun it.
        public bool isDone => fetch.Wait(10000);

        public string error => failure;

        public string text => bytes == null ? "" : Encoding.UTF8.GetString(bytes);

        // The downloaded image's own size (decoded by System.Drawing); data that is no image gives Unity's 8×8 question mark.
        public Texture2D texture
        {
            get
            {
                try { using (var image = System.Drawing.Image.FromStream(new MemoryStream(bytes))) return new Texture2D(image.Width, image.Height); }
                catch (Exception) { return new Texture2D(8, 8); }
            }
        }

        public Texture2D textureNonReadable => texture;

        public static string EscapeURL(string s) => WebUtility.UrlEncode(s);
    }

    public sealed class WWWForm
    {
        readonly List<string> fields = new List<string>();

        public void AddField(string fieldName, string value) => fields.Add(WWW.EscapeURL(fieldName) + "=" + WWW.EscapeURL(value));

        public byte[] data => Encoding.UTF8.GetBytes(string.Join("&", fields));
    }
}
