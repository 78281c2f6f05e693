// Stand-in for the Google spreadsheet server's published list feeds
// (GET /feeds/list/<sheet id>/default/public/values): a small HTTP server on 127.0.0.1 that serves
// each sheet of a folder, one CSV file per sheet id (<sheet id>.csv, first row the column names),
// as the list feed's Atom XML that SpreadsheetsService reads (format: see ListFeed). A sheet id with
// no file answers 400 with the server's message. The client reaches it through the setting
// GDATA_FEEDS_SERVER (Address), which SpreadsheetsService uses in place of the query's own server.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Xml.Linq;

namespace GoogleSheets
{
    public sealed class SheetsServer : IDisposable
    {
        public const string SETTING = "GDATA_FEEDS_SERVER";

        private static readonly XNamespace atom = "http://www.w3.org/2005/Atom";
        private static readonly XNamespace gsx = "http://schemas.google.com/spreadsheets/2006/extended";

        private readonly string folder;
        private readonly LocalServer local;

        /// <summary>Starts serving the sheets of the folder on a free port of 127.0.0.1.</summary>
        public SheetsServer(string _folder)
        {
            folder = _folder;
            local = new LocalServer(Answer);
        }

        /// <summary>The server's address, for the GDATA_FEEDS_SERVER setting.</summary>
        public string Address
        {
            get { return local.Address; }
        }

        public void Dispose()
        {
            local.Dispose();
        }

        private void Answer(HttpListenerContext _context)
        {
            // /feeds/list/<id>/default/public/values
            string[] parts = _context.Request.Url.AbsolutePath.Trim('/').Split('/');
            string body;
            if (parts.Length == 6 && parts[0] == "feeds" && parts[1] == "list" && File.Exists(Path.Combine(folder, parts[2] + ".csv")))
            {
                body = Feed(File.ReadAllText(Path.Combine(folder, parts[2] + ".csv")));
                _context.Response.StatusCode = 200;
                _context.Response.ContentType = "application/atom+xml; charset=UTF-8";
            }
            else
            {
                body = "The spreadsheet at this URL could not be found. Make sure that you have the right URL and that the owner of the spreadsheet hasn't deleted it.";
                _context.Response.StatusCode = 400;
                _context.Response.ContentType = "text/plain; charset=UTF-8";
            }
            byte[] bytes = Encoding.UTF8.GetBytes(body);
            _context.Response.ContentLength64 = bytes.Length;
            _context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            _context.Response.Close();
        }

        // One <entry> per row after the first; each cell a gsx:<column name> (the column's header,
        // lower-cased, without spaces, as the list feed names columns).
        private static string Feed(string _csv)
        {
            List<List<string>> rows = Csv(_csv);
            XElement feed = new XElement(atom + "feed",
                new XAttribute(XNamespace.Xmlns + "gsx", gsx.NamespaceName));
            for (int r = 1; r < rows.Count; r++)
            {
                XElement entry = new XElement(atom + "entry");
                for (int c = 0; c < rows[r].Count && c < rows[0].Count; c++)
                {
                    entry.Add(new XElement(gsx + rows[0][c].ToLowerInvariant().Replace(" ", ""), rows[r][c]));
                }
                feed.Add(entry);
            }
            return new XDocument(feed).ToString();
        }

        // Plain CSV: fields split by commas, rows by line breaks; a field in double quotes may hold
        // commas, line breaks and "" for a quote.
        private static List<List<string>> Csv(string _text)
        {
            List<List<string>> rows = new List<List<string>>();
            List<string> row = new List<string>();
            StringBuilder field = new StringBuilder();
            bool quoted = false;
            for (int i = 0; i < _text.Length; i++)
            {
                char ch = _text[i];
                if (quoted)
                {
                    if (ch == '"' && i + 1 < _text.Length && _text[i + 1] == '"')
                    {
                        field.Append('"');
                        i++;
                    }
                    else if (ch == '"')
                    {
                        quoted = false;
                    }
                    else
                    {
                        field.Append(ch);
                    }
                }
                else if (ch == '"')
                {
                    quoted = true;
                }
                else if (ch == ',')
                {
                    row.Add(field.ToString());
                    field.Clear();
                }
                else if (ch == '\n')
                {
                    row.Add(field.ToString());
                    field.Clear();
                    rows.Add(row);
                    row = new List<string>();
                }
                else if (ch != '\r')
                {
                    field.Append(ch);
                }
            }
            if (field.Length > 0 || row.Count > 0)
            {
                row.Add(field.ToString());
                rows.Add(row);
            }
            return rows;
        }
    }
}
