// Stand-in for Google.GData.Spreadsheets.SpreadsheetsService: a small client that reads a
// worksheet's list feed over HTTP (HttpClient GET of the query's address, no sign-in) and parses it
// (format: see ListFeed). A failed request throws HttpRequestException. The application name is
// sent as the User-Agent.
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
            using (HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Get, feedQuery.Uri))
            {
                request.Headers.TryAddWithoutValidation("User-Agent", applicationName);
                using (HttpResponseMessage response = http.Send(request))
                {
                    response.EnsureSuccessStatusCode();
                    string xml = response.Content.ReadAsStringAsync().GetAwaiter().GetResult();
                    return ListFeed.Parse(xml);
                }
            }
        }
    }
}
