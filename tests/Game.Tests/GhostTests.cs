using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class GhostTests
    {
        static GameObject Child(string _name, Transform _parent, Vector3 _local)
        {
            GameObject go = new GameObject(_name);
            go.transform.SetParent(_parent, false);
            go.transform.localPosition = _local;
            return go;
        }

        /// <summary>The texts that the pooled bubbles show now (those faded in).</summary>
        static string[] Bubbles()
        {
            return GameObject.Find("SpeechBubbleCanvas").GetComponentsInChildren<SSpeechBubble>()
                .Where(b => b.GetComponent<CanvasGroup>().alpha > 0f)
                .Select(b => b.GetComponentInChildren<Text>().text).ToArray();
        }

        // J28: a partner sequence on the island, as a level holds one: the lover's ghost is made
        // by the chosen gender (male) and appears, walks to its last point, a bubble speaks and
        // an emoji bubble shows; at the end the ghost fades. Then a ghost event speaks the
        // sentence that the story branch (couple) and the answer to totem 1 (the second) choose,
        // once the player walks into its range.
        [Fact]
        public void TheGhostAppearsWalksAndSpeaks()
        {
            using (GameRun run = InteractionTests.EnterGame())
            {
                Transform player = Singleton.Instance.CharacterController.transform;
                IslandGenerator island = Singleton.Instance.IslandsManager.IslandsCreated.First();
                SWifeSequence sequence = null;
                Host.Build(() =>
                {
                    GameObject root = Child("wife_sequence", island.parent_custom_objects.transform, Vector3.zero);
                    root.transform.position = player.position + Vector3.right * 2f;
                    GameObject walk = Child("walk", root.transform, Vector3.zero);
                    walk.AddComponent<SWifeMovementAction>();
                    Child("point0", walk.transform, Vector3.zero).AddComponent<SWifeMovePosition>();
                    Child("point1", walk.transform, new Vector3(0f, 0f, 3f)).AddComponent<SWifeMovePosition>();
                    Start.Kit.Add<SWifeSpeechBubble>(Child("say", root.transform, Vector3.zero), "text_to_show", "Over here!", "delay_end", 1f);
                    SWifeSpeechBubbleEmoji emoji = Start.Kit.Add<SWifeSpeechBubbleEmoji>(Child("emoji", root.transform, Vector3.zero), "is_trailer_mode", true);
                    emoji.enum_emoji = Resources.Load<SEnumEmoji>("Emojis/Happy");
                    sequence = root.AddComponent<SWifeSequence>();
                });
                run.Type("wait 0.1");
                sequence.ForceStart();
                SGhostCharacter ghost = sequence.WifeGhostSequence;
                Assert.Equal("Male", ghost.name);
                run.Type("wait 0.2");
                Assert.True(ghost.GhostAnimator.GetBool("Walking"));
                run.Type("wait 2");
                Assert.True(Vector3.Distance(sequence.transform.position + new Vector3(0f, 0f, 3f), ghost.transform.position) < 0.6f);
                Assert.Contains("Over here!", Bubbles());
                run.Type("wait 1.5");
                Assert.Contains(GameObject.Find("SpeechBubbleCanvas").GetComponentsInChildren<Image>(), i => i.name.StartsWith("Emoji") && i.gameObject.activeInHierarchy);

                Singleton.Instance.QABranchManager.branch_selected = SQABranchManager.BRANCHTYPE.COUPLE;
                Singleton.Instance.QAManager.ReceiveAnswer(1, 2, 0, TYPE_ARCHIPELAGO.CLASSIC);
                SGhostEventSpeechBubble ghost_event = null;
                Host.Build(() =>
                {
                    GameObject root = Child("ghost_event", island.parent_custom_objects.transform, Vector3.zero);
                    root.transform.position = player.position + Vector3.left * 4f;
                    Child("GhostTrans", root.transform, Vector3.zero);
                    Child("CharInitTrans", root.transform, Vector3.zero);
                    GameObject evt = Child("event", root.transform, Vector3.zero);
                    ghost_event = Start.Kit.Add<SGhostEventSpeechBubble>(evt, "totem_id", 1);
                    Child("detection", evt.transform, Vector3.zero).AddComponent<SAIPlayerDetection>();
                });
                run.Type("wait 0.1");
                // The level's islands-loaded and island-change events (fired at load) place and show it.
                ghost_event.CreateGhost();
                Singleton.Instance.CharacterManager.OnCurrentIslandChange.Invoke();
                run.Type("axis KeyboardHorizontalMove -1", "wait 1", "axis KeyboardHorizontalMove 0", "wait 0.5");
                Assert.Contains("I will wait for you here.", Bubbles());
                Assert.Empty(Host.Exceptions);
            }
        }

        // J28, the sky event: by the ghost that sits looking at the sky, the use key walks the
        // player to its place and sits them; the player points at the sky and back; the stick
        // stands the player up and gives control back.
        [Fact]
        public void TheSkyEventSitsThePlayerBesideTheGhost()
        {
            using (GameRun run = InteractionTests.EnterGame())
            {
                Transform player = Singleton.Instance.CharacterController.transform;
                IslandGenerator island = Singleton.Instance.IslandsManager.IslandsCreated.First();
                SSkyEvent sky = null;
                Host.Build(() =>
                {
                    GameObject root = Child("sky_event", island.parent_custom_objects.transform, Vector3.zero);
                    root.transform.position = player.position + player.right * 0.5f;
                    Child("GhostTrans", root.transform, new Vector3(0.5f, 0f, 0f));
                    Child("CharInitTrans", root.transform, new Vector3(0f, 0f, 0.5f));
                    GameObject evt = Child("event", root.transform, Vector3.zero);
                    evt.AddComponent<BoxCollider>().size = new Vector3(0.3f, 0.3f, 0.3f);
                    sky = evt.AddComponent<SSkyEvent>();
                });
                run.Type("wait 0.1");
                // As the islands-loaded and island-change events do for a level's event at load.
                sky.CreateGhost();
                Singleton.Instance.CharacterManager.OnCurrentIslandChange.Invoke();
                SGhostCharacter ghost = sky.transform.parent.GetComponentInChildren<SGhostCharacter>();
                Assert.True(ghost.GhostAnimator.GetBool("Sky"));

                Animator animator = Singleton.Instance.AnimatorManager.GetComponent<Animator>();
                run.Type("tap E", "wait 2.5");
                Assert.True(Vector3.Distance(sky.char_init_trans.position, player.position) < 0.1f);
                Assert.Equal(SCharacterBaseState.CHARACTER_STATE.BLOCKED, Singleton.Instance.CharacterManager.CharacterStateEnum);
                Assert.True(animator.GetBool("Sky"));
                run.Type("wait 2");
                Assert.True(animator.GetBool("SkyPoint"));
                run.Type("axis KeyboardVerticalMove 1", "press W", "wait 0.2", "release W", "axis KeyboardVerticalMove 0", "wait 3");
                Assert.False(animator.GetBool("Sky"));
                Assert.Equal(SCharacterBaseState.CHARACTER_STATE.NORMAL, Singleton.Instance.CharacterManager.CharacterStateEnum);
                Assert.Empty(Host.Exceptions);
            }
        }
    }
}
