// Stand-in for Twitter's REST API as the game's client (Twitter.API) calls it: a small HTTP server on
// 127.0.0.1 (a free port) for one app (its consumer key and secret) and one signed-in account. It
// checks each request's OAuth 1.0a signature (HMAC-SHA1) and answers as the API does:
//   POST /oauth/request_token            a request token and its PIN
//   GET  /oauth/authorize?oauth_token=   the page that shows the request token's PIN (no sign-in
//                                        service: the account is always signed in and agrees)
//   POST /oauth/access_token             the access token, for the request token and its PIN
//                                        (oauth_verifier); a wrong PIN is refused (401)
//   GET  /1.1/users/show.json            the account, with its profile picture's address
//   GET  /profile_images/<name>.png      the profile picture (48 x 48)
//   POST /1.1/media/upload.json          an image (media_data, Base64): its media id
//   POST /1.1/statuses/update.json       a tweet (status, media_ids), kept in Tweets
//   POST /1.1/friendships/create.json    follows screen_name; destroy.json unfollows (Following)
//   GET  /1.1/friendships/show.json      whether the account follows target_screen_name
// The access-token request is signed by the consumer alone (the client is not handed the request
// token's secret); the PIN vouches for the user. The client reaches the server through the setting
// TWITTER_API_URL (Address). An access token's secret is derived from the token (HMAC-SHA1 with the
// consumer secret), so a server started again for the same app still accepts the tokens it issued,
// as Twitter keeps them across sessions.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using GoogleSheets;
using StbImageWriteSharp;

namespace TwitterServer
{
    public sealed class Server : IDisposable
    {
        public const string SETTING = "TWITTER_API_URL";

        /// <summary>A tweet as posted: its text and the images it carries.</summary>
        public sealed class Tweet
        {
            public string Text;
            public List<byte[]> Media = new List<byte[]>();
        }

        private sealed class RequestToken
        {
            public string Secret;
            public string Pin;
        }

        private readonly string consumer_key;
        private readonly string consumer_secret;
        private readonly string user_id = "1";
        private readonly LocalServer local;
        private readonly object gate = new object();
        private readonly Dictionary<string, RequestToken> request_tokens = new Dictionary<string, RequestToken>();
        private readonly Dictionary<string, byte[]> media = new Dictionary<string, byte[]>();
        private readonly List<Tweet> tweets = new List<Tweet>();
        private readonly List<string> following = new List<string>();
        private readonly byte[] picture;

        /// <summary>Starts serving the app of this consumer key and secret, for the account _screen_name.</summary>
        public Server(string _consumer_key, string _consumer_secret, string _screen_name)
        {
            consumer_key = _consumer_key;
            consumer_secret = _consumer_secret;
            ScreenName = _screen_name;
            picture = Picture(48);
            local = new LocalServer(Serve);
        }

        /// <summary>The server's address, for the TWITTER_API_URL setting.</summary>
        public string Address
        {
            get { return local.Address; }
        }

        /// <summary>The signed-in account's screen name.</summary>
        public string ScreenName { get; private set; }

        /// <summary>The tweets posted, in order.</summary>
        public List<Tweet> Tweets
        {
            get { lock (gate) { return new List<Tweet>(tweets); } }
        }

        /// <summary>The screen names the account follows.</summary>
        public List<string> Following
        {
            get { lock (gate) { return new List<string>(following); } }
        }

        public void Dispose()
        {
            local.Dispose();
        }

        private void Serve(HttpListenerContext _context)
        {
            lock (gate)
            {
                Answer(_context);
            }
        }

        private void Answer(HttpListenerContext _context)
        {
            HttpListenerRequest request = _context.Request;
            string path = request.Url.AbsolutePath;
            Dictionary<string, string> query = Form(request.Url.Query.TrimStart('?'));
            string body;
            using (StreamReader reader = new StreamReader(request.InputStream, Encoding.UTF8))
            {
                body = reader.ReadToEnd();
            }
            Dictionary<string, string> form = (request.ContentType ?? "").StartsWith("application/x-www-form-urlencoded") ? Form(body) : new Dictionary<string, string>();
            Dictionary<string, string> oauth = OAuthHeader(request.Headers["Authorization"]);

            if (request.HttpMethod == "GET" && path.StartsWith("/profile_images/"))
            {
                // Any name under /profile_images/ gets the same 48 x 48 picture, even a name that
                // belongs to no account, unlike Twitter, which serves only images that exist.
                Send(_context, 200, "image/png", picture);
                return;
            }
            if (request.HttpMethod == "GET" && path == "/oauth/authorize")
            {
                string token;
                query.TryGetValue("oauth_token", out token);
                if (token != null && request_tokens.ContainsKey(token))
                {
                    Page(_context, 200, "<p>@" + ScreenName + " authorizes this app.</p><p>Enter this PIN in the app: <code>" + request_tokens[token].Pin + "</code></p>");
                }
                else
                {
                    Page(_context, 400, "<p>This page is no longer valid: the request token is missing or was already used.</p>");
                }
                return;
            }

            // Every call below is signed by the app; the ones past the token steps by the account.
            if (!oauth.ContainsKey("oauth_consumer_key") || oauth["oauth_consumer_key"] != consumer_key)
            {
                Error(_context, 401, 32, "Could not authenticate you.");
                return;
            }
            string oauth_token;
            oauth.TryGetValue("oauth_token", out oauth_token);

            if (request.HttpMethod == "POST" && path == "/oauth/request_token")
            {
                if (!Signed(request, oauth, query, form, ""))
                {
                    Error(_context, 401, 32, "Could not authenticate you.");
                    return;
                }
                RequestToken fresh = new RequestToken();
                fresh.Secret = Hex(20);
                fresh.Pin = RandomNumberGenerator.GetInt32(1000000, 10000000).ToString();
                string token = Hex(20);
                request_tokens[token] = fresh;
                Text(_context, 200, "oauth_token=" + token + "&oauth_token_secret=" + fresh.Secret + "&oauth_callback_confirmed=true");
                return;
            }
            if (request.HttpMethod == "POST" && path == "/oauth/access_token")
            {
                string verifier;
                oauth.TryGetValue("oauth_verifier", out verifier);
                if (oauth_token == null || !request_tokens.ContainsKey(oauth_token) || !Signed(request, oauth, query, form, ""))
                {
                    Text(_context, 401, "Invalid request token.");
                    return;
                }
                if (verifier != request_tokens[oauth_token].Pin)
                {
                    Text(_context, 401, "Error processing your OAuth request: Invalid oauth_verifier parameter");
                    return;
                }
                request_tokens.Remove(oauth_token);
                string token = user_id + "-" + Hex(20);
                Text(_context, 200, "oauth_token=" + token + "&oauth_token_secret=" + Secret(token) + "&user_id=" + user_id + "&screen_name=" + ScreenName);
                return;
            }

            if (oauth_token == null || !oauth_token.StartsWith(user_id + "-"))
            {
                Error(_context, 401, 89, "Invalid or expired token.");
                return;
            }
            // Only the signature is checked here: oauth_timestamp and oauth_nonce are not checked,
            // so an old or repeated request is accepted, unlike Twitter, which refuses a timestamp
            // far from its own clock.
            if (!Signed(request, oauth, query, form, Secret(oauth_token)))
            {
                Error(_context, 401, 32, "Could not authenticate you.");
                return;
            }
            Dictionary<string, string> args = request.HttpMethod == "GET" ? query : form;
            string value;
            if (request.HttpMethod == "GET" && path == "/1.1/users/show.json")
            {
                // Only the signed-in account can be found, and only by screen_name, so any other
                // name gives 404 (code 50). Twitter shows any existing public user and also
                // accepts user_id.
                if (!args.TryGetValue("screen_name", out value) || value != ScreenName)
                {
                    Error(_context, 404, 50, "User not found.");
                    return;
                }
                Json(_context, 200, new Dictionary<string, object>
                {
                    { "id_str", user_id },
                    { "screen_name", ScreenName },
                    { "profile_image_url_https", Address + "/profile_images/" + ScreenName + "_normal.png" }
                });
            }
            else if (request.HttpMethod == "POST" && path == "/1.1/media/upload.json")
            {
                byte[] image;
                try
                {
                    image = args.TryGetValue("media_data", out value) ? Convert.FromBase64String(value) : null;
                }
                catch (FormatException)
                {
                    image = null;
                }
                if (image == null || image.Length == 0)
                {
                    Error(_context, 400, 38, "media parameter is missing.");
                    return;
                }
                // Media ids count up from 1 in upload order, so the first upload is "1" and the
                // second "2". Twitter gives large 64-bit ids instead.
                string id = (media.Count + 1).ToString();
                media[id] = image;
                Json(_context, 200, new Dictionary<string, object> { { "media_id", long.Parse(id) }, { "media_id_string", id }, { "size", image.Length } });
            }
            else if (request.HttpMethod == "POST" && path == "/1.1/statuses/update.json")
            {
                Tweet tweet = new Tweet();
                args.TryGetValue("status", out tweet.Text);
                if (args.TryGetValue("media_ids", out value))
                {
                    foreach (string id in value.Split(','))
                    {
                        if (!media.ContainsKey(id))
                        {
                            Error(_context, 400, 324, "The validation of media ids failed.");
                            return;
                        }
                        tweet.Media.Add(media[id]);
                    }
                }
                // Neither length nor duplicates are checked, so any text is kept. Twitter refuses
                // an over-long status and a repeat of the same status (code 187).
                if (string.IsNullOrEmpty(tweet.Text) && tweet.Media.Count == 0)
                {
                    Error(_context, 403, 170, "Missing required parameter: status.");
                    return;
                }
                tweets.Add(tweet);
                // The tweet id is the tweet's place in the list ("1" for the first), not a
                // Twitter-style 64-bit id.
                Json(_context, 200, new Dictionary<string, object> { { "id_str", tweets.Count.ToString() }, { "text", tweet.Text ?? "" } });
            }
            else if (request.HttpMethod == "POST" && (path == "/1.1/friendships/create.json" || path == "/1.1/friendships/destroy.json"))
            {
                // Any screen_name is accepted, even one of no account. Twitter refuses an unknown
                // user with code 108.
                if (!args.TryGetValue("screen_name", out value))
                {
                    Error(_context, 404, 108, "Cannot find specified user.");
                    return;
                }
                following.Remove(value);
                if (path.EndsWith("create.json"))
                {
                    following.Add(value);
                }
                // The answer holds only screen_name and following, where Twitter answers with the
                // user's full object.
                Json(_context, 200, new Dictionary<string, object> { { "screen_name", value }, { "following", following.Contains(value) } });
            }
            else if (request.HttpMethod == "GET" && path == "/1.1/friendships/show.json")
            {
                string target;
                args.TryGetValue("target_screen_name", out target);
                Json(_context, 200, new Dictionary<string, object>
                {
                    { "relationship", new Dictionary<string, object>
                        {
                            { "source", new Dictionary<string, object> { { "screen_name", ScreenName }, { "following", following.Contains(target) } } },
                            { "target", new Dictionary<string, object> { { "screen_name", target } } }
                        }
                    }
                });
            }
            else
            {
                Error(_context, 404, 34, "Sorry, that page does not exist.");
            }
        }

        // RFC 5849 3.4: the signature of the request, rebuilt from its method, base URI and every
        // oauth_, query and form parameter, keyed with the consumer secret and the token secret.
        private bool Signed(HttpListenerRequest _request, Dictionary<string, string> _oauth, Dictionary<string, string> _query,
            Dictionary<string, string> _form, string _token_secret)
        {
            string signature;
            if (!_oauth.TryGetValue("oauth_signature", out signature))
            {
                return false;
            }
            List<string> pairs = new List<string>();
            foreach (Dictionary<string, string> part in new[] { _oauth, _query, _form })
            {
                foreach (KeyValuePair<string, string> pair in part)
                {
                    if (pair.Key != "oauth_signature" && pair.Key != "realm")
                    {
                        pairs.Add(Encode(pair.Key) + "=" + Encode(pair.Value));
                    }
                }
            }
            pairs.Sort(string.CompareOrdinal);
            Uri url = _request.Url;
            string base_uri = url.Scheme.ToLowerInvariant() + "://" + url.Host.ToLowerInvariant() + (url.IsDefaultPort ? "" : ":" + url.Port) + url.AbsolutePath;
            string text = _request.HttpMethod.ToUpperInvariant() + "&" + Encode(base_uri) + "&" + Encode(string.Join("&", pairs));
            using (HMACSHA1 hmac = new HMACSHA1(Encoding.ASCII.GetBytes(Encode(consumer_secret) + "&" + Encode(_token_secret))))
            {
                return Convert.ToBase64String(hmac.ComputeHash(Encoding.ASCII.GetBytes(text))) == signature;
            }
        }

        // RFC 5849 3.6: all but ALPHA, DIGIT and "-._~" as %XX of the UTF-8 bytes.
        private static string Encode(string _value)
        {
            StringBuilder result = new StringBuilder();
            foreach (byte b in Encoding.UTF8.GetBytes(_value))
            {
                if ((b >= 'A' && b <= 'Z') || (b >= 'a' && b <= 'z') || (b >= '0' && b <= '9') || b == '-' || b == '.' || b == '_' || b == '~')
                {
                    result.Append((char)b);
                }
                else
                {
                    result.Append('%').Append(b.ToString("X2"));
                }
            }
            return result.ToString();
        }

        // name=value&... with percent-encoding ('+' a space).
        private static Dictionary<string, string> Form(string _text)
        {
            Dictionary<string, string> result = new Dictionary<string, string>();
            foreach (string part in _text.Split('&', StringSplitOptions.RemoveEmptyEntries))
            {
                int equals = part.IndexOf('=');
                string name = equals < 0 ? part : part.Substring(0, equals);
                string value = equals < 0 ? "" : part.Substring(equals + 1);
                result[Uri.UnescapeDataString(name.Replace('+', ' '))] = Uri.UnescapeDataString(value.Replace('+', ' '));
            }
            return result;
        }

        // Authorization: OAuth name="value", ...
        private static Dictionary<string, string> OAuthHeader(string _header)
        {
            Dictionary<string, string> result = new Dictionary<string, string>();
            if (_header == null || !_header.StartsWith("OAuth "))
            {
                return result;
            }
            foreach (string part in _header.Substring(6).Split(','))
            {
                int equals = part.IndexOf('=');
                if (equals < 0)
                {
                    continue;
                }
                string name = part.Substring(0, equals).Trim();
                string value = part.Substring(equals + 1).Trim().Trim('"');
                result[Uri.UnescapeDataString(name)] = Uri.UnescapeDataString(value);
            }
            return result;
        }

        // An access token's secret: the token keyed with the consumer secret.
        private string Secret(string _token)
        {
            return Convert.ToHexString(HMACSHA1.HashData(Encoding.UTF8.GetBytes(consumer_secret), Encoding.UTF8.GetBytes(_token))).ToLowerInvariant();
        }

        private static string Hex(int _bytes)
        {
            return Convert.ToHexString(RandomNumberGenerator.GetBytes(_bytes)).ToLowerInvariant();
        }

        // A square of one colour, as PNG.
        private static byte[] Picture(int _size)
        {
            byte[] pixels = new byte[_size * _size * 3];
            for (int i = 0; i < pixels.Length; i += 3)
            {
                pixels[i] = 29;
                pixels[i + 1] = 161;
                pixels[i + 2] = 242;
            }
            using (MemoryStream stream = new MemoryStream())
            {
                new ImageWriter().WritePng(pixels, _size, _size, ColorComponents.RedGreenBlue, stream);
                return stream.ToArray();
            }
        }

        private static void Page(HttpListenerContext _context, int _status, string _body)
        {
            Send(_context, _status, "text/html; charset=utf-8", Encoding.UTF8.GetBytes("<html><body><h1>Authorize app</h1>" + _body + "</body></html>"));
        }

        private static void Text(HttpListenerContext _context, int _status, string _text)
        {
            Send(_context, _status, "text/plain; charset=utf-8", Encoding.UTF8.GetBytes(_text));
        }

        private static void Json(HttpListenerContext _context, int _status, object _value)
        {
            Send(_context, _status, "application/json; charset=utf-8", JsonSerializer.SerializeToUtf8Bytes(_value));
        }

        private static void Error(HttpListenerContext _context, int _status, int _code, string _message)
        {
            Json(_context, _status, new Dictionary<string, object>
            {
                { "errors", new[] { new Dictionary<string, object> { { "code", _code }, { "message", _message } } } }
            });
        }

        private static void Send(HttpListenerContext _context, int _status, string _type, byte[] _bytes)
        {
            _context.Response.StatusCode = _status;
            _context.Response.ContentType = _type;
            _context.Response.ContentLength64 = _bytes.Length;
            _context.Response.OutputStream.Write(_bytes, 0, _bytes.Length);
            _context.Response.Close();
        }
    }
}
