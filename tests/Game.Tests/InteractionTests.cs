using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class InteractionTests
    {
        /// <summary>The game scene, past the loading screen and the intro, with the player on the first island.</summary>
        internal static GameRun EnterGame()
        {
            GameRun run = new GameRun();
            Singleton.Instance.IsInMainMenu = false;
            SceneManager.LoadScene(1);
            run.Type("wait 3", "tap Return", "wait 7");
            Assert.Equal(GAME_STATE.NORMAL, Singleton.Instance.StateMachine.actual_state);
            return run;
        }

        /// <summary>A resource on the ground at the player's right hand (in reach), as an island holds one.</summary>
        internal static IOResourceObject PlaceResource(string _asset)
        {
            Transform player = Singleton.Instance.CharacterController.transform;
            IOResourceObject resource = null;
            Host.Build(() =>
            {
                GameObject go = new GameObject(_asset);
                go.transform.position = player.position + player.right * 0.5f;
                go.AddComponent<MeshFilter>();
                go.AddComponent<MeshRenderer>();
                BoxCollider box = go.AddComponent<BoxCollider>();
                box.size = new Vector3(0.3f, 0.3f, 0.3f);
                box.center = new Vector3(0f, 0.15f, 0f);
                resource = go.AddComponent<IOResourceObject>();
                resource.resource_object = Resources.Load<ObjectAsset>("ObjectAssets/" + _asset);
            });
            return resource;
        }

        // A resource in reach shows the pick prompt and walking away (to the left, away from
        // the docks) hides it; by another one, holding the use key fills the prompt's ring and the
        // pick goes through: the resource goes to the inventory and can no longer be picked, and
        // the prompt fades.
        [Fact]
        public void APromptShowsInReachAndAHeldButtonConfirmsThePick()
        {
            using (GameRun run = EnterGame())
            {
                CanvasGroup prompt = GameObject.Find("PromptPICK").GetComponent<CanvasGroup>();
                Assert.Equal(0f, prompt.alpha);
                PlaceResource("Shell");
                run.Type("wait 0.5");
                Assert.Equal(0.8f, prompt.alpha);
                run.Type("axis KeyboardHorizontalMove -1", "wait 1", "axis KeyboardHorizontalMove 0", "wait 0.5");
                Assert.Equal(0f, prompt.alpha);

                IOResourceObject shell = PlaceResource("Shell");
                run.Type("wait 0.5", "press E", "wait 0.3");
                Assert.Equal(0.8f, prompt.alpha);
                Image ring = prompt.transform.Find("FillRing").GetComponent<Image>();
                Assert.InRange(ring.fillAmount, 0.2f, 0.9f);
                run.Type("wait 0.5", "release E", "wait 0.5");
                Assert.True(shell.IsPicked());
                Assert.Equal(1, Singleton.Instance.InventoryManager.ListAllObjects.Single(s => s.name_obj_inside == "Shell").StackOccupied);
                Assert.Equal(0f, prompt.alpha);
                Assert.Empty(Host.Exceptions);
            }
        }

        // Letting go before the ring is full cancels the pick: nothing goes to the inventory, the
        // ring empties and the prompt stays for another try.
        [Fact]
        public void ReleasingBeforeTheRingIsFullPicksNothing()
        {
            using (GameRun run = EnterGame())
            {
                IOResourceObject shell = PlaceResource("Shell");
                run.Type("wait 0.5", "press E", "wait 0.2", "release E", "wait 0.5");
                Assert.False(shell.IsPicked());
                Assert.Empty(Singleton.Instance.InventoryManager.ListAllObjects);
                CanvasGroup prompt = GameObject.Find("PromptPICK").GetComponent<CanvasGroup>();
                Assert.Equal(0.8f, prompt.alpha);
                Assert.Equal(0f, prompt.transform.Find("FillRing").GetComponent<Image>().fillAmount);
                Assert.Empty(Host.Exceptions);
            }
        }
    }
}
