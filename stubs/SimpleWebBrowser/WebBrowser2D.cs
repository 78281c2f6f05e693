// Stand-in for SimpleWebBrowser.WebBrowser2D (an embedded browser on a UI panel): Navigate keeps the
// address it is sent to (Url), loads the page over HTTP and shows its text, tags left out (Page),
// as one line on standard output each; no scripts, links or forms.
using System;
using System.Net.Http;
using System.Text.RegularExpressions;
using UnityEngine;

namespace SimpleWebBrowser
{
    public class WebBrowser2D : MonoBehaviour
    {
        private static readonly HttpClient client = new HttpClient();

        public string Url { get; private set; }

        public string Page { get; private set; }

        public void Navigate(string url)
        {
            Url = url;
            Console.WriteLine("[WebBrowser] Navigate " + url);
            try
            {
                HttpResponseMessage response = client.GetAsync(url).GetAwaiter().GetResult();
                string html = response.Content.ReadAsStringAsync().GetAwaiter().GetResult();
                Page = Regex.Replace(Regex.Replace(html, "<[^>]*>", " "), "\\s+", " ").Trim();
            }
            catch (HttpRequestException e)
            {
                Page = e.Message;
            }
            Console.WriteLine("[WebBrowser] " + Page);
        }
    }
}
