using Google.GData.Client;
using Google.GData.Spreadsheets;

using System.Net.Security;
using System.Security.Cryptography.X509Certificates;

public class SGoogleServiceConnection {
	public SGoogleServiceConnection ()
	{
	}

	/// <summary>
	/// Reads the public list feed of the spreadsheet's default worksheet, so the sheet must be
	/// published to the web.
	/// </summary>
	public static ListFeed GetSpreadsheet(string spreadsheetID)
	{
		// The validation callback is installed before the request so it applies to this HTTPS
		// connection.
		InsecureSecurityCertificatePolicy.Instate();
		      // Create a spreadsheets service object for communication with Google Docs API.
		      SpreadsheetsService service = new SpreadsheetsService("tg-solo");

		      // Instantiate a ListQuery object to retrieve list feeds.
		      ListQuery query = new ListQuery("https://spreadsheets.google.com/feeds/list/" + spreadsheetID + "/default/public/values");
		      // Make a request to the API and get all lists in the spreadsheet.
		      ListFeed feed = service.Query(query);

		return feed;
	}
}
