using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class GhostTests
    {
        /// <summary>
        /// A level's ghost event beside the player: its root with the ghost's and the character's
        /// places, the event's small trigger, its ghost created and the island entered, as the
        /// islands-loaded and island-change events do for a level's event at load.
        /// </summary>
        static T PlaceGhostEvent<T>(GameRun _run, string _name) where T : SGhostEvent
        {
            Transform player = Singleton.Instance.CharacterController.transform;
            IslandGenerator island = Singleton.Instance.IslandsManager.IslandsCreated.First();
            T evt_script = null;
            Host.Build(() =>
            {
                GameObject root = Child(_name, island.parent_custom_objects.transform, Vector3.zero);
                root.transform.position = player.position + player.right * 0.5f;
                Child("GhostTrans", root.transform, new Vector3(0.5f, 0f, 0f));
                Child("CharInitTrans", root.transform, new Vector3(0f, 0f, 0.5f));
                GameObject evt = Child("event", root.transform, Vector3.zero);
                evt.AddComponent<BoxCollider>().size = new Vector3(0.3f, 0.3f, 0.3f);
                evt_script = evt.AddComponent<T>();
            });
            _run.Type("wait 0.1");
            evt_script.CreateGhost();
            Singleton.Instance.CharacterManager.OnCurrentIslandChange.Invoke();
            return evt_script;
        }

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
        // J28 (SIOFont): a level's fountain on the island shows the partner's ghost once the islands
        // have loaded; E at the fountain walks the player to its spot and drinks (EFontDrink, a ghost
        // met for the achievement), the ghost goes, and the player has control back after the drink.
        [Fact]
        public void DrinkingAtTheFountainHidesItsGhost()
        {
            using (GameRun run = new GameRun())
            {
                SIOFont font = null;
                UnityEngine.Events.UnityAction<UnityEngine.SceneManagement.Scene, UnityEngine.SceneManagement.LoadSceneMode> level = (_scene, _mode) =>
                {
                    if (_scene.name != "archipelago_intro") return;
                    Host.Build(() =>
                    {
                        IslandGenerator island = GameObject.Find("island_intro_01").GetComponent<IslandGenerator>();
                        GameObject root = Child("Font", island.parent_custom_objects.transform, Vector3.zero);
                        root.transform.position = new Vector3(1.5f, 20f, 0f);
                        Child("init_position", root.transform, new Vector3(-0.6f, 0f, 0f));
                        Child("ghost_position", root.transform, new Vector3(0.6f, 0f, 0f));
                        SphereCollider reach = Child("collider", root.transform, Vector3.zero).AddComponent<SphereCollider>();
                        reach.isTrigger = true;
                        reach.radius = 1.5f;
                        root.AddComponent<Rigidbody>().isKinematic = true;
                        font = root.AddComponent<SIOFont>();
                    });
                };
                UnityEngine.SceneManagement.SceneManager.sceneLoaded += level;
                PlayerTests.EnterGame(run);
                UnityEngine.SceneManagement.SceneManager.sceneLoaded -= level;
                SGhostCharacter ghost = font.GetComponentInChildren<SGhostCharacter>();
                ParticleSystem aura = (ParticleSystem)Start.Kit.GetField(ghost, "aura");
                Assert.True(aura.isPlaying);
                int met = SAchievementsManager.GhostPartnersInteracted;

                run.Type("tap E", "wait 3");
                Assert.Contains(AkSoundEngine.PostedEvents, e => e.EventName == "EFontDrink");
                Assert.True(Vector3.Distance(new Vector3(0.9f, 20f, 0f), Singleton.Instance.CharacterController.transform.position) < 0.1f, "at " + Singleton.Instance.CharacterController.transform.position);
                Assert.False(aura.isPlaying);
                Assert.Equal(met + 1, SAchievementsManager.GhostPartnersInteracted);
                run.Type("wait 4");
                Assert.Equal(SCharacterBaseState.CHARACTER_STATE.NORMAL, Singleton.Instance.CharacterManager.ActualState.MyState);
                Assert.Empty(Host.Exceptions);
            }
        }

        // J28 (SJumpEvent): a level's dive event, its spot at the island's edge; its ghost (with its
        // animation event linker) appears and dives after 2 s. E walks the player to the spot, a
        // ghost met, and the player dives off the edge into the sea, where control comes back,
        // swimming.
        [Fact]
        public void TheJumpEventsGhostDivesAndThePlayerDivesAfterIt()
        {
            using (GameRun run = InteractionTests.EnterGame())
            {
                SJumpEvent jump = PlaceGhostEvent<SJumpEvent>(run, "JumpEvent");
                jump.char_init_trans.position = new Vector3(0.5f, 20f, 4.5f);   // the island's edge
                SGhostCharacter ghost = jump.GetComponentInParent<IslandGenerator>().GetComponentInChildren<SGhostCharacter>();
                run.Type("wait 2.5");
                Assert.True(ghost.GhostAnimator.GetBool("JumpWater"));
                int met = SAchievementsManager.GhostPartnersInteracted;
                run.Type("tap E", "wait 3.5");
                Assert.Equal(met + 1, SAchievementsManager.GhostPartnersInteracted);
                Assert.Equal(SCharacterBaseState.CHARACTER_STATE.BLOCKED, Singleton.Instance.CharacterManager.ActualState.MyState);
                run.Type("wait 3");
                Assert.Equal(SCharacterBaseState.CHARACTER_STATE.SWIM, Singleton.Instance.CharacterManager.ActualState.MyState);
                Assert.True(Singleton.Instance.CharacterController.transform.position.z > 6f, "at " + Singleton.Instance.CharacterController.transform.position);
                Assert.True(Singleton.Instance.CharacterController.MyRigibody.useGravity);
                Assert.Empty(Host.Exceptions);
            }
        }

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
                SSkyEvent sky = PlaceGhostEvent<SSkyEvent>(run, "sky_event");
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

        // J28, the meditation and the bell: by the meditating ghost, the use key walks the player
        // to its place and sits them meditating until the stick stands them up. On the bell's
        // island the ghost pulls the bell; the use key walks the player to the rope, the player
        // rings it, the ghost fades for good, and control comes back once the ring is over.
        [Fact]
        public void TheMeditationAndTheBellEventsRunTheirSequences()
        {
            using (GameRun run = InteractionTests.EnterGame())
            {
                Transform player = Singleton.Instance.CharacterController.transform;
                SMeditationEvent meditation = PlaceGhostEvent<SMeditationEvent>(run, "meditation_event");
                Assert.True(meditation.transform.parent.GetComponentInChildren<SGhostCharacter>().GhostAnimator.GetBool("Meditation"));
                Animator animator = Singleton.Instance.AnimatorManager.GetComponent<Animator>();
                run.Type("tap E", "wait 2.5");
                Assert.True(Vector3.Distance(meditation.char_init_trans.position, player.position) < 0.1f);
                Assert.True(animator.GetBool("Meditation"));
                Assert.Equal(SCharacterBaseState.CHARACTER_STATE.BLOCKED, Singleton.Instance.CharacterManager.CharacterStateEnum);
                run.Type("axis KeyboardVerticalMove 1", "press W", "wait 0.2", "release W", "axis KeyboardVerticalMove 0", "wait 3");
                Assert.False(animator.GetBool("Meditation"));
                Assert.Equal(SCharacterBaseState.CHARACTER_STATE.NORMAL, Singleton.Instance.CharacterManager.CharacterStateEnum);

                SIOBell bell = null;
                Host.Build(() =>
                {
                    GameObject go = Child("bell", Singleton.Instance.IslandsManager.IslandsCreated.First().parent_custom_objects.transform, Vector3.zero);
                    go.transform.position = player.position + player.right * 0.5f;
                    go.AddComponent<BoxCollider>().size = new Vector3(0.3f, 0.3f, 0.3f);
                    // The bell's animator: its base layer and the layer of the ghost's pull.
                    go.AddComponent<Animator>().runtimeAnimatorController = RuntimeAnimatorController.Create("bell", new[] { "Base Layer", "GhostPull" }, null, null);
                    Child("init_position", go.transform, new Vector3(0f, 0f, -0.6f));
                    bell = go.AddComponent<SIOBell>();
                });
                int rings = 0;
                bell.OnBellPlayed.AddListener(() => rings++);
                run.Type("wait 0.1");
                // As the islands-loaded and island-change events do for a level's bell at load.
                typeof(SIOBell).GetMethod("CreateGhost", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(bell, null);
                Singleton.Instance.CharacterManager.OnCurrentIslandChange.Invoke();
                run.Type("wait 1.5");
                SGhostCharacter ghost = bell.GetComponentInChildren<SGhostCharacter>();
                Animator bell_animator = bell.GetComponent<Animator>();
                Assert.True(ghost.GhostAnimator.GetBool("Bell"));
                Assert.True(bell_animator.GetBool("GhostPulling"));
                Assert.Equal(1f, bell_animator.GetLayerWeight(1));

                run.Type("tap E", "wait 2");
                Transform rope = bell.transform.Find("init_position");
                Assert.True(Vector3.Distance(rope.position, player.position) < 0.1f);
                // The player rings in the bell layer (the ring's own clip is art we don't have: its
                // length reads 0, so only the bell's fixed 3.5 s hands control back for good).
                Assert.Equal(1f, animator.GetLayerWeight(Singleton.Instance.AnimatorManager.AnimatorHashId.dic_animator_layers["Bell"]));
                Assert.False(bell_animator.GetBool("GhostPulling"));
                Assert.False(ghost.GetComponentInChildren<ParticleSystem>().isPlaying);
                run.Type("wait 3.5");
                Assert.False(bell_animator.GetBool("CharPulling"));
                Assert.False(animator.GetBool("RingBell"));
                Assert.Equal(SCharacterBaseState.CHARACTER_STATE.NORMAL, Singleton.Instance.CharacterManager.CharacterStateEnum);
                Assert.Equal(2, rings);
                Assert.Empty(Host.Exceptions);
            }
        }
    }
}
