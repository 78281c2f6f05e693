using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class TwitterTests
    {
        /// <summary>The stand-in of Twitter's API for the scene's app keys, where the game's client reaches it.</summary>
        static TwitterServer.Server Serve()
        {
            STweet tweet = Singleton.Instance.TweetManager;
            TwitterServer.Server server = new TwitterServer.Server(tweet.CONSUMER_KEY, tweet.CONSUMER_SECRET, "player");
            Environment.SetEnvironmentVariable(TwitterServer.Server.SETTING, server.Address);
            return server;
        }

        /// <summary>The PIN that the authorization page in the twitter window's browser shows.</summary>
        static string Pin()
        {
            return Regex.Match(UnityEngine.Object.FindObjectOfType<SimpleWebBrowser.WebBrowser2D>().Page, "PIN in the app: (\\d+)").Groups[1].Value;
        }

        // From the polaroid, holding T tweets the shot: not yet signed in, the window asks for
        // the PIN and its browser opens the authorization page, which shows it; typed in and
        // accepted, the access token comes, the window shows the account's name and picture and the
        // follow button (the studio followed, then unfollowed); the tweet button posts the photo
        // with the hashtag the field starts with; a question's tweet link opens in the browser
        // (Application.OpenURL). The tokens are kept in tinfor.solo and tinfoa.solo and read back at
        // the next start, whose server is a new one: the pause menu's twitter button names the
        // account and the tweet window shows its picture.
        [Fact]
        public void ThePhotoIsTweetedAfterThePinSignInAndTheAccountIsKeptForTheNextStart()
        {
            using (GameRun run = InteractionTests.EnterGame())
            using (TwitterServer.Server server = Serve())
            {
                Singleton.Instance.InventoryManager.AddObjectToInventory(Singleton.Instance.UIPolaroidManager.CameraAsset.obj);
                run.Type("tap Alpha1", "wait 0.5", "tap Mouse0", "wait 0.5", "press T", "wait 1", "release T", "wait 1");
                Assert.Contains("[PINCanvas]", run.Screen());
                Assert.Matches("^[0-9]{7}$", Pin());

                run.Type("click PINField", "type " + Pin(), "click AcceptPIN", "wait 1");
                string screen = run.Screen();
                Assert.Contains("[TweetCanvas]", screen);
                Assert.Contains("text TwitterName: @player", screen);
                Assert.Contains("button Follow", screen);
                Assert.Equal(48, GameObject.Find("TwitterPicture").GetComponent<RawImage>().texture.width);
                string persistent = Application.persistentDataPath;
                Assert.True(File.Exists(Path.Combine(persistent, "tinfor.solo")) && File.Exists(Path.Combine(persistent, "tinfoa.solo")));

                run.Type("click Follow", "wait 1");
                Assert.Equal(new[] { "ExampleStudio_" }, server.Following);
                Assert.Contains("button Follow (off)", run.Screen());
                Assert.Contains("text Text: Following", run.Screen());
                Singleton.Instance.TweetManager.UnFollowStudio();
                run.Type("wait 1");
                Assert.Empty(server.Following);

                run.Type("click TweetField", "click Tweet", "wait 1");
                TwitterServer.Server.Tweet posted = server.Tweets.Single();
                Assert.Equal("#Soloroid", posted.Text);
                Texture2D photo = new Texture2D(2, 2);
                Assert.True(photo.LoadImage(posted.Media.Single()));
                Assert.Equal(Screen.width, photo.width);
                Assert.DoesNotContain("[TweetCanvas]", run.Screen());

                // A question's tweet link: Q leaves the polaroid; at a reflection spot the question
                // shows, and holding the pad's Select (the input its handler takes; the pad's first
                // press only switches the input to the pad) fills its tweet bubble.
                TotemTests.PlaceReflexion();
                run.Type("tap Q", "wait 0.5", "press E", "wait 1", "release E", "wait 3.5", "pad Controller (Xbox 360 For Windows)",
                    "wait 0.1", "tap Joystick1Button6", "wait 0.2", "press Joystick1Button6", "wait 1", "release Joystick1Button6", "pad none");
                Assert.Equal("https://twitter.com/intent/tweet?text=What do you hear in the quiet?", Application.OpenedURLs.Single());

                SceneManager.LoadScene(1);
                server.Dispose();
                using TwitterServer.Server restarted = Serve();
                run.Type("wait 3", "tap Return", "wait 7", "tap Escape", "wait 0.5");
                Assert.Contains("@player", run.Screen());
                // The tweet window shows the signed-in account's picture, downloaded frames after it opens.
                Singleton.Instance.InventoryManager.AddObjectToInventory(Singleton.Instance.UIPolaroidManager.CameraAsset.obj);
                run.Type("tap Escape", "wait 0.5", "tap Alpha1", "wait 0.5", "tap Mouse0", "wait 0.5", "press T", "wait 1", "release T", "wait 1");
                Assert.Contains("[TweetCanvas]", run.Screen());
                Assert.Contains("image TwitterPicture: 48 x 48", run.Screen());
                Assert.Empty(Host.Exceptions);
            }
        }

        // Once the boat has sailed its distance its thought shows; the pad's Select (the button
        // the thought's prompt shows) and the keyboard's tweet input (T), whose button events the
        // scene wires to the thought's tweet, fill the thought's tweet button and open its tweet link
        // in the browser (Application.OpenURL).
        [Fact]
        public void TheTweetInputOpensABoatThoughtsTweetLink()
        {
            using (GameRun run = InteractionTests.EnterGame())
            {
                Singleton.Instance.BoatThoughtsManager.ShowThought();
                Singleton.Instance.BoatManager.transform.position += Vector3.forward * 21f;
                run.Type("pad Controller (Xbox 360 For Windows)", "wait 0.5", "press Joystick1Button6", "wait 0.3", "release Joystick1Button6", "wait 1");
                Assert.Equal("https://twitter.com/intent/tweet?text=The sea is wide, and I am small.", Application.OpenedURLs.Single());
                run.Type("pad none", "wait 0.5", "press T", "wait 0.2", "release T", "wait 1");
                Assert.Equal(2, Application.OpenedURLs.Count(u => u == "https://twitter.com/intent/tweet?text=The sea is wide, and I am small."));
                Assert.Empty(Host.Exceptions);
            }
        }

        // A wrong PIN (here from the pause menu's sign-in) is refused and the window says so; the
        // page's PIN is then accepted and closes the window.
        [Fact]
        public void AWrongPinIsRefusedAndSaidSo()
        {
            using (GameRun run = InteractionTests.EnterGame())
            using (TwitterServer.Server server = Serve())
            {
                run.Type("tap Escape", "wait 0.5", "click Twitter", "wait 1");
                string wrong = Pin() == "1234567" ? "7654321" : "1234567";
                run.Type("click PINField", "type " + wrong, "click AcceptPIN", "wait 1");
                Assert.Contains("text PINIncorrect: Wrong PIN. Try again.", run.Screen());
                Assert.False(File.Exists(Path.Combine(Application.persistentDataPath, "tinfoa.solo")));

                run.Type("click PINField", "type " + Pin(), "click AcceptPIN", "wait 1");
                Assert.DoesNotContain("[PINCanvas]", run.Screen());
                Assert.True(Singleton.Instance.TweetManager.CheckAuthorizationStatus());
                Assert.Empty(Host.Exceptions);
            }
        }
    }
}
