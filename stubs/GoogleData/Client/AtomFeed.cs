// Stand-in for Google.GData.Client.AtomFeed: a feed read from the server, its entries in order (the
// base of ListFeed).
using System.Collections.Generic;

namespace Google.GData.Client
{
    public class AtomFeed
    {
        private readonly List<AtomEntry> entries = new List<AtomEntry>();

        public List<AtomEntry> Entries
        {
            get { return entries; }
        }
    }
}
