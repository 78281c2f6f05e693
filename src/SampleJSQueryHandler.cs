/*
 * Logs each JavaScript query raised by the assigned browser and answers it with a fixed reply
 * string.
 */
using SimpleWebBrowser;
using UnityEngine;


public class SampleJSQueryHandler : MonoBehaviour
{

    public WebBrowser MainBrowser;

    void Start()
    {
        MainBrowser.OnJSQuery += MainBrowser_OnJSQuery;
    }

    void MainBrowser_OnJSQuery(string query)
    {
        Debug.Log("Javascript query:" + query);
        MainBrowser.RespondToJSQuery("My response: OK");
    }
}
