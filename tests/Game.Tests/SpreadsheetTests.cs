using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Xml.Linq;
using Google.GData.Spreadsheets;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
    public class SpreadsheetTests
    {
        // The spreadsheet server's stand-in serves one sheet per text section (a CSV file per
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

        // The text import from the start: in the development scene (GAME_DEVELOPMENT=1) with GAME_SHEETS naming a
        // folder of sheets (one per parser setter), "Import texts" on the tools canvas writes
        // Assets/Scripts/Texts/new_file.xml under the working folder, an empty cell and a second
        // language kept; with a sheet missing, the click logs the server's error.
        [Fact]
        public void ImportTextsFromTheDevelopmentSceneWritesTheXml()
        {
            using (GameRun run = new GameRun())
            {
                string sheets = Path.Combine(run.DataPath, "sheets");
                Directory.CreateDirectory(sheets);
                foreach (PropertyInfo list in typeof(SSpreadsheetParser).GetProperties().Where(p => p.PropertyType == typeof(ListFeed)))
                {
                    File.WriteAllText(Path.Combine(sheets, list.Name + ".csv"), "key,none,english,spanish\n");
                }
                File.WriteAllText(Path.Combine(sheets, "UIList.csv"), "key,none,english,spanish\nhello,,\"Hello, sailor\",Hola\n");
                string folder = Directory.GetCurrentDirectory();
                Environment.SetEnvironmentVariable("GAME_DEVELOPMENT", "1");
                Environment.SetEnvironmentVariable("GAME_SHEETS", sheets);
                try
                {
                    Directory.SetCurrentDirectory(run.DataPath);
                    Singleton.Instance.IsInMainMenu = false;
                    SceneManager.LoadScene(1);
                    run.Type("wait 3", "click ImportTexts");
                    XElement hello = XDocument.Load("Assets/Scripts/Texts/new_file.xml").Root.Element("ui").Element("hello");
                    Assert.Equal(new[] { "", "Hello, sailor", "Hola" }, hello.Elements().Select(e => e.Value));
                    Assert.Empty(Host.Exceptions);

                    File.Delete(Path.Combine(sheets, "Credits.csv"));
                    run.Type("click ImportTexts");
                    Assert.Contains("/feeds/list/Credits/default/public/values (400): The spreadsheet at this URL could not be found", run.Log);
                }
                finally
                {
                    Directory.SetCurrentDirectory(folder);
                    Environment.SetEnvironmentVariable("GAME_DEVELOPMENT", null);
                    Environment.SetEnvironmentVariable("GAME_SHEETS", null);
                    Environment.SetEnvironmentVariable(GoogleSheets.SheetsServer.SETTING, null);
                }
            }
        }
    }
}
