// Stand-in for SimpleWebBrowser.WebBrowser (an embedded browser drawn in the scene): shows no page,
// so no JavaScript query ever comes (OnJSQuery is never raised). RespondToJSQuery logs its answer
// as one line on standard output.
using System;
using UnityEngine;

namespace SimpleWebBrowser
{
    public class WebBrowser : MonoBehaviour
    {
        public event Action<string> OnJSQuery;

        public void RespondToJSQuery(string response)
        {
            Console.WriteLine("[WebBrowser] RespondToJSQuery " + response);
        }
    }
}
