using System;
using System.Security.Cryptography;

namespace Twitter
{
	/// <summary>
	/// Token pairs from the PIN sign-in flow; the access response adds the account id and screen
	/// name.
	/// </summary>
	[Serializable]
	public class RequestTokenResponse
	{
		public string Token{ get; set; }
		public string TokenSecret{ get; set; }
	}

	[Serializable]
	public class AccessTokenResponse
	{
		public string Token{ get; set; }

		public string TokenSecret{ get; set; }

		public string UserId{ get; set; }

		public string ScreenName{ get; set; }
	}


}
