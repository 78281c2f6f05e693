using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using Google.GData.Spreadsheets;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class SpreadsheetTests
    {
        // J43: the spreadsheet server's stand-in serves one sheet per text section (a CSV file per
        // sheet id; the ui sheet and the conversations sheet hold texts, the others only their
        // column names). As the makers' import does, SSpreadsheetParser writes the empty XML
        // (CreateXMLTEST), reads every sheet's list feed (Parse, through SGoogleServiceConnection and
        // the Google Data client, to the server's address from its setting) into its setter, and
        // writes the texts (IterateThroughWorksheet) to Assets/Scripts/Texts/texts.xml, which an
        // STextManager then reads. A sheet id the server does not know reports the server's error.
        [Fact]
        public void TheParserImportsTheSheetsIntoTheTextXml()
        {
            using (GameRun run = new GameRun())
            {
                string sheets = Path.Combine(run.DataPath, "sheets");
                Directory.CreateDirectory(sheets);
                PropertyInfo[] lists = typeof(SSpreadsheetParser).GetProperties().Where(p => p.PropertyType == typeof(ListFeed)).ToArray();
                foreach (PropertyInfo list in lists)
                {
                    File.WriteAllText(Path.Combine(sheets, list.Name + ".csv"), "key,none,english,spanish\n");
                }
                File.WriteAllText(Path.Combine(sheets, "UIList.csv"), "key,none,english,spanish\nyes,,Yes,Sí\nhello,,\"Hello, sailor\",Hola\n");
                File.WriteAllText(Path.Combine(sheets, "ConversationList.csv"), "key,name,english,spanish\nC1,Intro,,\nI1,,Welcome,Bienvenido\n");

                string folder = Directory.GetCurrentDirectory();
                using (GoogleSheets.SheetsServer server = new GoogleSheets.SheetsServer(sheets))
                {
                    Environment.SetEnvironmentVariable(GoogleSheets.SheetsServer.SETTING, server.Address);
                    try
                    {
                        Directory.SetCurrentDirectory(run.DataPath);
                        Directory.CreateDirectory("Assets/Scripts/Texts");
                        SSpreadsheetParser parser = null;
                        Host.Build(() => parser = Start.Kit.Add<SSpreadsheetParser>(new GameObject("SpreadsheetParser")));
                        parser.CreateXMLTEST("texts");
                        foreach (PropertyInfo list in lists)
                        {
                            list.SetValue(parser, parser.Parse(list.Name));
                        }
                        parser.IterateThroughWorksheet();
                        HttpRequestException error = Assert.Throws<HttpRequestException>(() => parser.Parse("no_such_sheet"));
                        Assert.Contains("could not be found", error.Message);
                    }
                    finally
                    {
                        Directory.SetCurrentDirectory(folder);
                        Environment.SetEnvironmentVariable(GoogleSheets.SheetsServer.SETTING, null);
                    }
                }

                string xml = File.ReadAllText(Path.Combine(run.DataPath, "Assets/Scripts/Texts/texts.xml"));
                STextManager texts = null;
                Host.Build(() => texts = Start.Kit.Add<STextManager>(new GameObject("TextManager"), "xml_text_asset", new TextAsset(xml), "language_enum", LANGUAGES.ENGLISH));
                Assert.Equal("Hello, sailor", texts.GetText("ui", "hello"));
                Assert.Equal("Welcome", texts.GetText("conversations", "C1_Intro", "I1"));
                Assert.Empty(Host.Exceptions);
            }
        }
    }
}
