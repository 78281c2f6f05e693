using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class TutorialTests
    {
        // J38 (in part): an object with a first-time-use banner, used for the first time, shows its
        // caption from the "tutorials" section; the caption waits for the player's press, then fades
        // and the banner is spent, so using the object again shows nothing.
        [Fact]
        public void AFirstTimeBannerShowsOnceAndEndsOnThePlayersPress()
        {
            using (GameRun run = InteractionTests.EnterGame())
            {
                Transform player = Singleton.Instance.CharacterController.transform;
                IOBasicObject bench = null;
                Host.Build(() =>
                {
                    GameObject go = new GameObject("Bench");
                    go.transform.position = player.position + player.right * 0.5f;
                    BoxCollider box = go.AddComponent<BoxCollider>();
                    box.size = new Vector3(0.3f, 0.3f, 0.3f);
                    bench = go.AddComponent<IOBasicObject>();
                    SFirstTimeUseTutorial banner = Start.Kit.Add<SFirstTimeUseTutorial>(go, "subkey", "first_use_bench");
                    banner.type_list.Add(SUITutorialText.BUTTONTYPE.PRESS);
                    banner.input_name_list.Add("OnInputUseDown");
                });
                GameObject canvas = GameObject.Find("UITutorialText").transform.Find("TutorialTextCanvas").gameObject;
                Text text = canvas.transform.Find("TutorialPanel/TutorialText").GetComponent<Text>();
                Assert.False(canvas.activeSelf);

                run.Type("wait 0.5", "press E", "wait 1", "release E", "wait 0.5");
                Assert.True(canvas.activeSelf);
                Assert.Equal("Sit on a bench to rest and think.", text.text);
                Assert.Null(bench.GetComponent<SFirstTimeUseTutorial>());

                run.Type("tap E", "wait 1");
                Assert.False(canvas.activeSelf);
                Assert.False(Singleton.Instance.UITutorialText.ShowingTutorial);
                Assert.Empty(Host.Exceptions);
            }
        }

        // J38: the swim tutorial shows where the game starts it, on falling into the sea, and ends
        // on the player's first swim boost; it never shows again.
        [Fact]
        public void TheSwimTutorialShowsInTheSeaAndEndsOnTheFirstBoost()
        {
            using (GameRun run = InteractionTests.EnterGame())
            {
                CanvasGroup swim = GameObject.Find("SwimTutorial").GetComponent<CanvasGroup>();
                Assert.Equal(0f, swim.alpha);
                // Off the island's front, over the sea: the player drops in and swims.
                Singleton.Instance.CharacterController.transform.position = new Vector3(0f, 1f, 12f);
                run.Type("wait 2");
                Assert.Equal(SCharacterBaseState.CHARACTER_STATE.SWIM, Singleton.Instance.CharacterManager.ActualState.MyState);
                Assert.Equal(1f, swim.alpha);

                run.Type("axis KeyboardVerticalMove 1", "wait 0.5", "tap Space", "wait 0.5");
                Assert.Equal(0f, swim.alpha);
                Assert.True(Singleton.Instance.SwimTutorial.once_tutorial);
                Assert.Empty(Host.Exceptions);
            }
        }
    }
}
