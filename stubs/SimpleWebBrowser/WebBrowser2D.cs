// Stand-in for SimpleWebBrowser.WebBrowser2D (an embedded browser on a UI panel): shows no page.
// Navigate keeps the address it is sent to (Url) and logs it as one line on standard output.
using System;
using UnityEngine;

namespace SimpleWebBrowser
{
    public class WebBrowser2D : MonoBehaviour
    {
        public string Url { get; private set; }

        public void Navigate(string url)
        {
            Url = url;
            Console.WriteLine("[WebBrowser] Navigate " + url);
        }
    }
}
