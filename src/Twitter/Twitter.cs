using System;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using UnityEngine;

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


	public delegate void RequestTokenCallback(bool _success, RequestTokenResponse _response);

	public delegate void AccessTokenCallback(bool _success, AccessTokenResponse _response);

	public delegate void ProfileImgCallback(string _url);

	public delegate void PostTweetCallback(bool _success);

	public delegate void FollowUserCallback(bool _success);

	/// <summary>
	/// _following is "true" or "false"; "false" when the check failed.
	/// </summary>
	public delegate void CheckFollowUserCallback(bool _success, string _following);


	/// <summary>
	/// Twitter's REST API, each request signed with OAuth 1.0a (HMAC-SHA1, RFC 5849) and sent
	/// through WWW; every call is a coroutine. The addresses are settings read from the environment
	/// at each call: TWITTER_API_URL (default https://api.twitter.com; the authorization page is
	/// under it) and TWITTER_UPLOAD_URL (default TWITTER_API_URL when that is set, else
	/// https://upload.twitter.com). Failures are logged and reported through the callback.
	/// </summary>
	public static class API
	{
		private static string api_url { get { return Setting("TWITTER_API_URL", "https://api.twitter.com"); } }
		private static string upload_url { get { return Setting("TWITTER_UPLOAD_URL", Setting("TWITTER_API_URL", "https://upload.twitter.com")); } }

		private static string Setting(string _name, string _default)
		{
			string value = Environment.GetEnvironmentVariable(_name);
			return string.IsNullOrEmpty(value) ? _default : value.TrimEnd('/');
		}


		#region Calls

		public static IEnumerator GetRequestToken(string _consumer_key, string _consumer_secret, RequestTokenCallback _callback)
		{
			WWW web = Send("POST", api_url + "/oauth/request_token", Params(), _consumer_key, _consumer_secret, null, null,
				Pair("oauth_callback", "oob"));
			yield return web;

			Dictionary<string, string> answer = Succeeded(web, "GetRequestToken") ? ReadForm(web.text) : null;
			if (answer == null || !answer.ContainsKey("oauth_token") || !answer.ContainsKey("oauth_token_secret"))
			{
				_callback(false, null);
				yield break;
			}

			RequestTokenResponse response = new RequestTokenResponse();
			response.Token = answer["oauth_token"];
			response.TokenSecret = answer["oauth_token_secret"];
			_callback(true, response);
		}


		/// <summary>
		/// Sends the browser to the page where the user signs in and is shown the PIN.
		/// </summary>
		public static void OpenAuthorizationPage(string _request_token, SimpleWebBrowser.WebBrowser2D _browser)
		{
			_browser.Navigate(api_url + "/oauth/authorize?oauth_token=" + Encode(_request_token));
		}


		public static IEnumerator GetAccessToken(string _consumer_key, string _consumer_secret, string _request_token, string _pin, AccessTokenCallback _callback)
		{
			WWW web = Send("POST", api_url + "/oauth/access_token", Params(), _consumer_key, _consumer_secret, _request_token, null,
				Pair("oauth_verifier", _pin));
			yield return web;

			Dictionary<string, string> answer = Succeeded(web, "GetAccessToken") ? ReadForm(web.text) : null;
			if (answer == null || !answer.ContainsKey("oauth_token") || !answer.ContainsKey("oauth_token_secret"))
			{
				_callback(false, null);
				yield break;
			}

			AccessTokenResponse response = new AccessTokenResponse();
			response.Token = answer["oauth_token"];
			response.TokenSecret = answer["oauth_token_secret"];
			answer.TryGetValue("user_id", out string user_id);
			answer.TryGetValue("screen_name", out string screen_name);
			response.UserId = user_id;
			response.ScreenName = screen_name;
			_callback(true, response);
		}


		/// <summary>
		/// Hands on the address of the user's profile picture; on failure the callback is not
		/// called.
		/// </summary>
		public static IEnumerator GetUserProfileImg(string _consumer_key, string _consumer_secret, AccessTokenResponse _access, ProfileImgCallback _callback)
		{
			if (!Authorized(_access, "GetUserProfileImg"))
			{
				yield break;
			}
			WWW web = Send("GET", api_url + "/1.1/users/show.json", Params(Pair("screen_name", _access.ScreenName)),
				_consumer_key, _consumer_secret, _access.Token, _access.TokenSecret);
			yield return web;

			string url = Succeeded(web, "GetUserProfileImg") ? ReadJson(web.text, "GetUserProfileImg", "profile_image_url_https") : null;
			if (url != null)
			{
				_callback(url);
			}
		}


		public static IEnumerator PostTweet(string _text, string _consumer_key, string _consumer_secret, AccessTokenResponse _access, PostTweetCallback _callback)
		{
			if (!Authorized(_access, "PostTweet"))
			{
				_callback(false);
				yield break;
			}
			WWW web = Send("POST", api_url + "/1.1/statuses/update.json", Params(Pair("status", _text)),
				_consumer_key, _consumer_secret, _access.Token, _access.TokenSecret);
			yield return web;

			_callback(Succeeded(web, "PostTweet"));
		}


		/// <summary>
		/// Uploads the image, then tweets the text with the media id the upload answered.
		/// </summary>
		public static IEnumerator PostTweetWithIMG(string _text, byte[] _img, string _consumer_key, string _consumer_secret, AccessTokenResponse _access, PostTweetCallback _callback)
		{
			if (!Authorized(_access, "PostTweetWithIMG"))
			{
				_callback(false);
				yield break;
			}
			WWW upload = Send("POST", upload_url + "/1.1/media/upload.json", Params(Pair("media_data", Convert.ToBase64String(_img))),
				_consumer_key, _consumer_secret, _access.Token, _access.TokenSecret);
			yield return upload;

			string media_id = Succeeded(upload, "PostTweetWithIMG upload") ? ReadJson(upload.text, "PostTweetWithIMG upload", "media_id_string") : null;
			if (media_id == null)
			{
				_callback(false);
				yield break;
			}

			WWW web = Send("POST", api_url + "/1.1/statuses/update.json", Params(Pair("status", _text), Pair("media_ids", media_id)),
				_consumer_key, _consumer_secret, _access.Token, _access.TokenSecret);
			yield return web;

			_callback(Succeeded(web, "PostTweetWithIMG"));
		}


		public static IEnumerator FollowUser(string _screen_name, string _consumer_key, string _consumer_secret, AccessTokenResponse _access, FollowUserCallback _callback)
		{
			if (!Authorized(_access, "FollowUser"))
			{
				_callback(false);
				yield break;
			}
			WWW web = Send("POST", api_url + "/1.1/friendships/create.json", Params(Pair("screen_name", _screen_name)),
				_consumer_key, _consumer_secret, _access.Token, _access.TokenSecret);
			yield return web;

			_callback(Succeeded(web, "FollowUser"));
		}


		public static IEnumerator UnfollowUser(string _screen_name, string _consumer_key, string _consumer_secret, AccessTokenResponse _access, FollowUserCallback _callback)
		{
			if (!Authorized(_access, "UnfollowUser"))
			{
				_callback(false);
				yield break;
			}
			WWW web = Send("POST", api_url + "/1.1/friendships/destroy.json", Params(Pair("screen_name", _screen_name)),
				_consumer_key, _consumer_secret, _access.Token, _access.TokenSecret);
			yield return web;

			_callback(Succeeded(web, "UnfollowUser"));
		}


		/// <summary>
		/// Asks whether the signed-in user follows _screen_name.
		/// </summary>
		public static IEnumerator CheckFollowUser(string _screen_name, string _consumer_key, string _consumer_secret, AccessTokenResponse _access, CheckFollowUserCallback _callback)
		{
			if (!Authorized(_access, "CheckFollowUser"))
			{
				_callback(false, "false");
				yield break;
			}
			WWW web = Send("GET", api_url + "/1.1/friendships/show.json",
				Params(Pair("source_screen_name", _access.ScreenName), Pair("target_screen_name", _screen_name)),
				_consumer_key, _consumer_secret, _access.Token, _access.TokenSecret);
			yield return web;

			string following = Succeeded(web, "CheckFollowUser") ? ReadJson(web.text, "CheckFollowUser", "relationship", "source", "following") : null;
			if (following == null)
			{
				_callback(false, "false");
				yield break;
			}
			_callback(true, following);
		}

		#endregion


		#region Requests

		/// <summary>
		/// Starts a signed request: GET puts _params in the query, POST in a form-encoded body.
		/// _oauth_extra are protocol parameters sent and signed with the others (oauth_callback,
		/// oauth_verifier).
		/// </summary>
		private static WWW Send(string _method, string _url, List<KeyValuePair<string, string>> _params, string _consumer_key, string _consumer_secret,
			string _token, string _token_secret, params KeyValuePair<string, string>[] _oauth_extra)
		{
			List<KeyValuePair<string, string>> oauth = Params(
				Pair("oauth_consumer_key", _consumer_key),
				Pair("oauth_nonce", Convert.ToHexString(RandomNumberGenerator.GetBytes(16)).ToLowerInvariant()),
				Pair("oauth_signature_method", "HMAC-SHA1"),
				Pair("oauth_timestamp", DateTimeOffset.UtcNow.ToUnixTimeSeconds().ToString()),
				Pair("oauth_version", "1.0"));
			if (_token != null)
			{
				oauth.Add(Pair("oauth_token", _token));
			}
			oauth.AddRange(_oauth_extra);

			List<KeyValuePair<string, string>> signed = new List<KeyValuePair<string, string>>(oauth);
			signed.AddRange(_params);
			oauth.Add(Pair("oauth_signature", Signature(SignatureBaseString(_method, _url, signed), _consumer_secret, _token_secret)));

			Dictionary<string, string> headers = new Dictionary<string, string>();
			headers["Authorization"] = AuthorizationHeader(oauth);

			string form = FormString(_params);
			if (_method == "GET")
			{
				return new WWW(form.Length == 0 ? _url : _url + "?" + form, null, headers);
			}
			headers["Content-Type"] = "application/x-www-form-urlencoded";
			return new WWW(_url, Encoding.UTF8.GetBytes(form), headers);
		}


		private static bool Authorized(AccessTokenResponse _access, string _what)
		{
			if (_access == null)
			{
				Debug.Log("Twitter " + _what + " failed: not authorized.");
				return false;
			}
			return true;
		}


		private static bool Succeeded(WWW _web, string _what)
		{
			if (!string.IsNullOrEmpty(_web.error))
			{
				Debug.Log("Twitter " + _what + " failed: " + _web.error + " " + _web.text);
				return false;
			}
			return true;
		}


		/// <summary>
		/// Reads a form-encoded answer (name=value&amp;...).
		/// </summary>
		private static Dictionary<string, string> ReadForm(string _text)
		{
			Dictionary<string, string> result = new Dictionary<string, string>();
			foreach (string part in _text.Split('&', StringSplitOptions.RemoveEmptyEntries))
			{
				int equals = part.IndexOf('=');
				string name = equals < 0 ? part : part.Substring(0, equals);
				string value = equals < 0 ? string.Empty : part.Substring(equals + 1);
				result[Uri.UnescapeDataString(name.Replace('+', ' '))] = Uri.UnescapeDataString(value.Replace('+', ' '));
			}
			return result;
		}


		/// <summary>
		/// The string, number or boolean at the path in a JSON answer, as text ("true"/"false" for a
		/// boolean); null, and logged, when the answer has none.
		/// </summary>
		private static string ReadJson(string _text, string _what, params string[] _path)
		{
			try
			{
				using (JsonDocument document = JsonDocument.Parse(_text))
				{
					JsonElement element = document.RootElement;
					foreach (string name in _path)
					{
						element = element.GetProperty(name);
					}
					switch (element.ValueKind)
					{
						case JsonValueKind.String:
							return element.GetString();
						case JsonValueKind.True:
							return "true";
						case JsonValueKind.False:
							return "false";
						case JsonValueKind.Number:
							return element.GetRawText();
					}
				}
			}
			catch (Exception e) when (e is JsonException || e is KeyNotFoundException || e is InvalidOperationException)
			{
			}
			Debug.Log("Twitter " + _what + " failed: no " + string.Join(".", _path) + " in the answer " + _text);
			return null;
		}

		#endregion


		#region Signing

		private static KeyValuePair<string, string> Pair(string _name, string _value)
		{
			return new KeyValuePair<string, string>(_name, _value);
		}


		private static List<KeyValuePair<string, string>> Params(params KeyValuePair<string, string>[] _pairs)
		{
			return new List<KeyValuePair<string, string>>(_pairs);
		}


		/// <summary>
		/// Percent-encoding of RFC 5849 3.6: the UTF-8 bytes, all but ALPHA, DIGIT and "-._~" as %XX.
		/// </summary>
		internal static string Encode(string _value)
		{
			StringBuilder result = new StringBuilder();
			foreach (byte b in Encoding.UTF8.GetBytes(_value ?? string.Empty))
			{
				char c = (char)b;
				if ((c >= 'A' && c <= 'Z') || (c >= 'a' && c <= 'z') || (c >= '0' && c <= '9') || c == '-' || c == '.' || c == '_' || c == '~')
				{
					result.Append(c);
				}
				else
				{
					result.Append('%').Append(b.ToString("X2"));
				}
			}
			return result.ToString();
		}


		private static string FormString(List<KeyValuePair<string, string>> _params)
		{
			List<string> parts = new List<string>();
			foreach (KeyValuePair<string, string> pair in _params)
			{
				parts.Add(Encode(pair.Key) + "=" + Encode(pair.Value));
			}
			return string.Join("&", parts);
		}


		/// <summary>
		/// RFC 5849 3.4.1: the method, the base URI (scheme and host in lower case, the port only
		/// when not the default, the path; no query) and the parameters, encoded, sorted by name
		/// then value and joined, each part encoded again and joined with "&amp;". _params holds
		/// every query, form-body and oauth_ parameter but oauth_signature, decoded.
		/// </summary>
		internal static string SignatureBaseString(string _method, string _url, List<KeyValuePair<string, string>> _params)
		{
			Uri uri = new Uri(_url);
			string base_uri = uri.Scheme.ToLowerInvariant() + "://" + uri.Host.ToLowerInvariant()
				+ (uri.IsDefaultPort ? string.Empty : ":" + uri.Port) + uri.AbsolutePath;

			List<KeyValuePair<string, string>> encoded = new List<KeyValuePair<string, string>>();
			foreach (KeyValuePair<string, string> pair in _params)
			{
				encoded.Add(Pair(Encode(pair.Key), Encode(pair.Value)));
			}
			encoded.Sort(delegate(KeyValuePair<string, string> a, KeyValuePair<string, string> b)
			{
				int by_name = string.CompareOrdinal(a.Key, b.Key);
				return by_name != 0 ? by_name : string.CompareOrdinal(a.Value, b.Value);
			});

			List<string> parts = new List<string>();
			foreach (KeyValuePair<string, string> pair in encoded)
			{
				parts.Add(pair.Key + "=" + pair.Value);
			}
			return _method.ToUpperInvariant() + "&" + Encode(base_uri) + "&" + Encode(string.Join("&", parts));
		}


		/// <summary>
		/// RFC 5849 3.4.2: HMAC-SHA1 of the base string, keyed with the encoded consumer secret and
		/// token secret joined by "&amp;" (the token secret empty before there is one), in Base64.
		/// </summary>
		internal static string Signature(string _base_string, string _consumer_secret, string _token_secret)
		{
			byte[] key = Encoding.ASCII.GetBytes(Encode(_consumer_secret) + "&" + Encode(_token_secret));
			using (HMACSHA1 hmac = new HMACSHA1(key))
			{
				return Convert.ToBase64String(hmac.ComputeHash(Encoding.ASCII.GetBytes(_base_string)));
			}
		}


		private static string AuthorizationHeader(List<KeyValuePair<string, string>> _oauth)
		{
			List<string> parts = new List<string>();
			foreach (KeyValuePair<string, string> pair in _oauth)
			{
				parts.Add(Encode(pair.Key) + "=\"" + Encode(pair.Value) + "\"");
			}
			return "OAuth " + string.Join(", ", parts);
		}

		#endregion
	}
}
