// The game scene's text import, the makers' editor tool: with the setting GAME_SHEETS naming a
// folder of sheets (<sheet id>.csv; the sheet ids are the makers', which we don't have: each is the
// name of the parser's setter, UIList.csv, ObjectsList.csv...), the spreadsheet parser
// (SSpreadsheetParser) and an "Import texts" button on the island tools' canvas. The button serves
// the folder on 127.0.0.1 (the stand-in GoogleSheets.SheetsServer), points the Google Data client at
// it (GDATA_FEEDS_SERVER) and runs the parser in the order its comments give: CreateXMLTEST, each
// setter from Parse, then IterateThroughWorksheet, which writes Assets/Scripts/Texts/new_file.xml
// under the working directory (the editor's project folder), the XML STextManager reads as Resources
// Text/new_file. A sheet the server does not have throws its error, logged by the click.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Google.GData.Spreadsheets;
using UnityEngine;

namespace Start
{
    public static partial class GameScene
    {
        static void ImportParts(Transform _canvas)
        {
            string folder = Environment.GetEnvironmentVariable("GAME_SHEETS");
            if (string.IsNullOrEmpty(folder)) return;
            SSpreadsheetParser parser = Kit.Add<SSpreadsheetParser>(Kit.Go("SpreadsheetParser"));
            Kit.Button("ImportTexts", _canvas, "Import texts").onClick.AddListener(() =>
            {
                using (GoogleSheets.SheetsServer server = new GoogleSheets.SheetsServer(folder))
                {
                    Environment.SetEnvironmentVariable(GoogleSheets.SheetsServer.SETTING, server.Address);
                    Directory.CreateDirectory("Assets/Scripts/Texts");
                    parser.CreateXMLTEST("new_file");
                    foreach (PropertyInfo list in typeof(SSpreadsheetParser).GetProperties().Where(p => p.PropertyType == typeof(ListFeed)))
                    {
                        list.SetValue(parser, parser.Parse(list.Name));
                    }
                    parser.IterateThroughWorksheet();
                }
            });
        }
    }
}
