// Stand-in for Google.GData.Spreadsheets.ListFeed: a worksheet's rows, read from the list feed's
// Atom XML. The format read (the server answers it):
//   <feed xmlns="http://www.w3.org/2005/Atom"
//         xmlns:gsx="http://schemas.google.com/spreadsheets/2006/extended">
//     <entry>
//       <gsx:key>yes</gsx:key><gsx:english>Yes</gsx:english><gsx:spanish>Si</gsx:spanish>
//     </entry>
//   </feed>
// Each <entry> (Atom namespace) under <feed> is one row (a ListEntry, in order); its gsx: children
// are the row's cells in order (LocalName = column name, Value = text, "" for an empty element).
// Other elements (id, title, content, link...) are ignored.
using System.Xml.Linq;
using Google.GData.Client;

namespace Google.GData.Spreadsheets
{
    public class ListFeed : AtomFeed
    {
        private static readonly XNamespace atom = "http://www.w3.org/2005/Atom";
        private static readonly XNamespace gsx = "http://schemas.google.com/spreadsheets/2006/extended";

        internal static ListFeed Parse(string xml)
        {
            XDocument document = XDocument.Parse(xml);
            ListFeed feed = new ListFeed();
            foreach (XElement entryElement in document.Root.Elements(atom + "entry"))
            {
                ListEntry entry = new ListEntry();
                foreach (XElement cell in entryElement.Elements())
                {
                    if (cell.Name.Namespace == gsx)
                    {
                        ListEntry.Custom custom = new ListEntry.Custom();
                        custom.LocalName = cell.Name.LocalName;
                        custom.Value = cell.Value;
                        entry.Elements.Add(custom);
                    }
                }
                feed.Entries.Add(entry);
            }
            return feed;
        }
    }
}
