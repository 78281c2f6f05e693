// The twitter parts, completing the twitter window that GameScene.Pause opens closed: the
// tweet logic's app keys, hashtag and browser (STweet), the window's widgets (SUITwitterManager:
// the account's name and picture, the photo to tweet, the follow button, the wrong-PIN message),
// the hashtag that fills the tweet's field (SInputFieldHastagController), the pause menu's
// sign-in button (STwitterButtonMenu) and the tweet links of the boat's thoughts and the questions
// (SimpleTweet).
// With the setting TWITTER_SERVER=local the start serves Twitter's API itself (the stand-in
// TwitterServer on 127.0.0.1, for these app keys and the account "player") and points the game's
// client at it (TWITTER_API_URL); its authorization page shows in the browser's output.
using System;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Start
{
    public static partial class GameScene
    {
        // The app's keys are the scene's, which we don't have: plain names of our own.
        const string CONSUMER_KEY = "game-consumer-key";
        const string CONSUMER_SECRET = "game-consumer-secret";

        static TwitterServer.Server twitter_server;

        static partial void TwitterParts()
        {
            if (Environment.GetEnvironmentVariable("TWITTER_SERVER") == "local" && twitter_server == null)
            {
                twitter_server = new TwitterServer.Server(CONSUMER_KEY, CONSUMER_SECRET, "player");
                Environment.SetEnvironmentVariable(TwitterServer.Server.SETTING, twitter_server.Address);
            }

            Kit.Add<SimpleTweet>(Kit.Go("SimpleTweetManager"));

            Transform window = GameObject.Find("UITwitterManager").transform;
            SimpleWebBrowser.WebBrowser2D browser = window.Find("BrowserCanvas").gameObject.AddComponent<SimpleWebBrowser.WebBrowser2D>();
            // The hashtag is the scene's: the name the game gives its photos.
            Kit.Set(Object.FindObjectOfType<STweet>(),
                "CONSUMER_KEY", CONSUMER_KEY,
                "CONSUMER_SECRET", CONSUMER_SECRET,
                "twitter_hashtag", "#Soloroid",
                "my_2d_browser", browser);

            // The window's Start finds the tweet field among the active children, then closes its
            // canvases: the scene holds them open.
            Transform tweet = window.Find("TweetCanvas");
            foreach (Transform canvas in window)
            {
                canvas.gameObject.SetActive(true);
            }
            tweet.Find("TweetField").gameObject.AddComponent<SInputFieldHastagController>();
            Transform pin = window.Find("PINCanvas");
            GameObject incorrect = Kit.Text("PINIncorrect", pin).gameObject;
            Kit.Add<STextListenerLocalizator>(incorrect, "type", "ui", "key", "pin_incorrect");
            Kit.Set(window.GetComponent<SUITwitterManager>(),
                "twitter_name", Kit.Text("TwitterName", tweet),
                "twitter_image", Kit.UI("TwitterPicture", tweet).AddComponent<RawImage>(),
                "polaroid_selected", Kit.Image("PolaroidSelected", tweet),
                "tweet_text", Kit.Text("TweetText", tweet.Find("TweetField")),
                "follow_button", Kit.Button("Follow", tweet, "Follow"),
                "pin_incorrect_text", incorrect);

            // The sign-in button after the pause menu's others.
            Transform pause = Object.FindObjectOfType<SPauseMenuManagerUI>().transform.Find("PauseMenu");
            Kit.Add<STwitterButtonMenu>(Kit.Button("Twitter", pause.Find("PauseMenuCanvas"), "Twitter").gameObject);
        }
    }
}
