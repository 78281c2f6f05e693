// Stand-in for Google.GData.Spreadsheets.ListQuery: the address of a worksheet's list feed, to be
// read with SpreadsheetsService.Query.
using System;

namespace Google.GData.Spreadsheets
{
    public class ListQuery
    {
        public ListQuery(string baseUri)
        {
            Uri = new Uri(baseUri);
        }

        public Uri Uri { get; private set; }
    }
}
