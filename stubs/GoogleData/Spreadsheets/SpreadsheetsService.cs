// Stand-in for Google.GData.Spreadsheets.SpreadsheetsService: a small client that reads a
// worksheet's list feed over HTTP (HttpClient GET of the query's address, no sign-in) and parses it
// (format: see ListFeed). The setting GDATA_FEEDS_SERVER (an address such as http://127.0.0.1:port,
// the spreadsheet server's stand-in) takes the place of the query's scheme, host and port. A failed
// request throws HttpRequestException with the status and the server's answer. The application
// name is sent as the User-Agent.
using System;
using System.Net.Http;

namespace Google.GData.Spreadsheets
{
    public class SpreadsheetsService
    {
        private static readonly HttpClient http = new HttpClient();

        private readonly string applicationName;

        public SpreadsheetsService(string applicationName)
        {
            this.applicationName = applicationName;
        }

        public ListFeed Query(ListQuery feedQuery)
        {
            Uri uri = feedQuery.Uri;
            string server = Environment.GetEnvironmentVariable("GDATA_FEEDS_SERVER");
            if (!string.IsNullOrEmpty(server))
            {
                uri = new Uri(new Uri(server), uri.PathAndQuery);
            }
            using (HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Get, uri))
            {
                request.Headers.TryAddWithoutValidation("User-Agent", applicationName);
                using (HttpResponseMessage response = http.Send(request))
                {
                    string text = response.Content.ReadAsStringAsync().GetAwaiter().GetResult();
                    if (!response.IsSuccessStatusCode)
                    {
                        throw new HttpRequestException("Execution of request failed: " + uri + " (" + (int)response.StatusCode + "): " + text, null, response.StatusCode);
                    }
                    return ListFeed.Parse(text);
                }
            }
        }
    }
}
