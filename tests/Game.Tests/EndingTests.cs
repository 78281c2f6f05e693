using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class EndingTests
    {
        // J30 (the credits): the final decision starts the in-game credits; each category of the
        // "credits" texts fades in with its names, one after the other; then the roll-up fades in,
        // rises to its end and the main menu loads. (The roll takes 250 s in the game; the test
        // shortens it to 4 s.)
        [Fact]
        public void TheCreditsRollAndReturnToTheMainMenu()
        {
            using (GameRun run = InteractionTests.EnterGame())
            {
                Start.Kit.SetField(Singleton.Instance.CreditsManager, "credits_time", 4f);
                Singleton.Instance.CreditsManager.StartInGameCredits(true);
                run.Type("wait 2.5");
                Transform panel = GameObject.Find("InGameCreditsPanel").transform;
                Assert.Equal(new[] { "A game by", "The studio" }, panel.GetComponentsInChildren<Text>().Select(t => t.text));
                Assert.Equal(1f, panel.GetComponent<CanvasGroup>().alpha);
                run.Type("wait 8");
                Assert.Equal(new[] { "Thanks to", "Our families", "You, for playing" }, panel.GetComponentsInChildren<Text>().Select(t => t.text));
                run.Type("wait 8");
                Assert.Equal(1f, GameObject.Find("RollUpCreditsBackground").GetComponent<CanvasGroup>().alpha);
                Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
                run.Type("wait 5");
                Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);
                Assert.Empty(Host.Exceptions);
            }
        }
    }
}
