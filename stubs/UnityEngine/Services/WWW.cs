// Stand-in for UnityEngine.WWW: fetches the address on a background task (http/https through
// HttpClient: GET, or POST when post data is given, with the given headers; file:// from disk); a
// coroutine may yield it until done. A Unity frame lasts real time (about 1/60 s) and this loop's
// frames do not: a frame that asks whether to keep waiting gives the download that long.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction
    {
        private static readonly HttpClient client = new HttpClient();

        private readonly string address;
        private readonly byte[] postData;
        private readonly Dictionary<string, string> requestHeaders;
        private volatile bool done;
        private readonly Task fetching;
        private byte[] data;
        private string failure;

        public WWW(string url) : this(url, null, null)
        {
        }

        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            address = url;
            this.postData = postData;
            requestHeaders = headers == null ? new Dictionary<string, string>() : new Dictionary<string, string>(headers);
            fetching = Task.Run(() => Fetch());
        }

        public bool isDone
        {
            get { return done; }
        }

        public override bool keepWaiting
        {
            get
            {
                if (!done)
                {
                    fetching.Wait(16);
                }
                return !done;
            }
        }

        // Null while loading and after a successful load; the reason otherwise.
        public string error
        {
            get { return done ? failure : null; }
        }

        // The downloaded bytes as UTF-8 text ("" while loading).
        public string text
        {
            get
            {
                if (!done || data == null)
                {
                    return "";
                }
                string result = Encoding.UTF8.GetString(data);
                return result.Length > 0 && result[0] == '\uFEFF' ? result.Substring(1) : result;
            }
        }

        // A new texture holding the downloaded image, as Unity makes one at each read.
        public Texture2D texture
        {
            get
            {
                Texture2D result = new Texture2D(2, 2);
                LoadImageIntoTexture(result);
                return result;
            }
        }

        public void LoadImageIntoTexture(Texture2D tex)
        {
            if (done && data != null && data.Length > 0)
            {
                tex.LoadImage(data);
            }
        }

        // Letters, digits and "-_." stay; a space becomes '+'; every other UTF-8 byte becomes %xx.
        public static string EscapeURL(string s)
        {
            if (s == null)
            {
                return null;
            }
            StringBuilder result = new StringBuilder();
            foreach (byte b in Encoding.UTF8.GetBytes(s))
            {
                char c = (char)b;
                if ((c >= 'a' && c <= 'z') || (c >= 'A' && c <= 'Z') || (c >= '0' && c <= '9') || c == '-' || c == '_' || c == '.')
                {
                    result.Append(c);
                }
                else if (c == ' ')
                {
                    result.Append('+');
                }
                else
                {
                    result.Append('%').Append(b.ToString("x2"));
                }
            }
            return result.ToString();
        }

        private async Task Fetch()
        {
            try
            {
                Uri uri = new Uri(address);
                if (uri.IsFile)
                {
                    if (File.Exists(uri.LocalPath))
                    {
                        data = File.ReadAllBytes(uri.LocalPath);
                    }
                    else
                    {
                        failure = "Couldn't open file " + uri.LocalPath;
                    }
                }
                else
                {
                    HttpRequestMessage request = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, uri);
                    if (postData != null)
                    {
                        request.Content = new ByteArrayContent(postData);
                    }
                    foreach (KeyValuePair<string, string> header in requestHeaders)
                    {
                        if (!request.Headers.TryAddWithoutValidation(header.Key, header.Value) && request.Content != null)
                        {
                            request.Content.Headers.Remove(header.Key);
                            request.Content.Headers.TryAddWithoutValidation(header.Key, header.Value);
                        }
                    }
                    using (request)
                    using (HttpResponseMessage response = await client.SendAsync(request))
                    {
                        data = await response.Content.ReadAsByteArrayAsync();
                        if (!response.IsSuccessStatusCode)
                        {
                            failure = (int)response.StatusCode + " " + response.ReasonPhrase;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                failure = e.Message;
            }
            done = true;
        }
    }
}
