// Stand-in for Google.GData.Spreadsheets.ListEntry: one row of a worksheet's list feed. Elements are
// its cells in the feed's order, each with its column name (LocalName) and text (Value).
using System.Collections.Generic;
using Google.GData.Client;

namespace Google.GData.Spreadsheets
{
    public class ListEntry : AtomEntry
    {
        private readonly List<Custom> elements = new List<Custom>();

        public List<Custom> Elements
        {
            get { return elements; }
        }

        public class Custom
        {
            public string LocalName { get; set; }

            public string Value { get; set; }
        }
    }
}
