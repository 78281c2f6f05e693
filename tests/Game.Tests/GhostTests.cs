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

        // A partner sequence on the island, as a level holds one: the lover's ghost is made
        // by the chosen gender (male) and appears, walks to its last point, a bubble speaks and
        // an emoji bubble shows; at the end the ghost fades. Then a ghost event speaks the
        // sentence that the story branch (couple) and the answer to totem 1 (the second) choose,
        // once the player walks into its range.
        // SIOFont: a level's fountain on the island shows the partner's ghost once the islands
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
                        root.transform.position = new Vector3(1.5f, 10f, 0f);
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
                Assert.True(Vector3.Distance(new Vector3(0.9f, 10f, 0f), Singleton.Instance.CharacterController.transform.position) < 0.1f, "at " + Singleton.Instance.CharacterController.transform.position);
                Assert.False(aura.isPlaying);
                Assert.Equal(met + 1, SAchievementsManager.GhostPartnersInteracted);
                run.Type("wait 4");
                Assert.Equal(SCharacterBaseState.CHARACTER_STATE.NORMAL, Singleton.Instance.CharacterManager.ActualState.MyState);
                Assert.Empty(Host.Exceptions);
            }
        }

        // SJumpEvent: a level's dive event, its spot at the island's edge; its ghost (with its
        // animation event linker) appears and dives after 2 s. E walks the player to the spot, a
        // ghost met, and the player dives off the edge into the sea, where control comes back,
        // swimming.
        [Fact]
        public void TheJumpEventsGhostDivesAndThePlayerDivesAfterIt()
        {
            using (GameRun run = InteractionTests.EnterGame())
            {
                SJumpEvent jump = PlaceGhostEvent<SJumpEvent>(run, "JumpEvent");
                jump.char_init_trans.position = new Vector3(0.5f, 10f, 13.5f);   // the island's edge (the sea from z 13.75)
                SGhostCharacter ghost = jump.GetComponentInParent<IslandGenerator>().GetComponentInChildren<SGhostCharacter>();
                run.Type("wait 2.5");
                Assert.True(ghost.GhostAnimator.GetBool("JumpWater"));
                int met = SAchievementsManager.GhostPartnersInteracted;
                // The walk to the spot (13.5 m at 2 m/s), then the dive.
                run.Type("tap E", "wait 7.5");
                Assert.Equal(met + 1, SAchievementsManager.GhostPartnersInteracted);
                Assert.Equal(SCharacterBaseState.CHARACTER_STATE.BLOCKED, Singleton.Instance.CharacterManager.ActualState.MyState);
                run.Type("wait 3");
                Assert.Equal(SCharacterBaseState.CHARACTER_STATE.SWIM, Singleton.Instance.CharacterManager.ActualState.MyState);
                Assert.True(Singleton.Instance.CharacterController.transform.position.z > 14.5f, "at " + Singleton.Instance.CharacterController.transform.position);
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
                    // Its walk on the island's top, short of the step down to the ledge at 9.5 (from x 1.75).
                    root.transform.position = player.position + Vector3.right * 1f;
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

        // A partner sequence started by walking into it: the ghost turns to the step's facing,
        // plays the step's clip for its length, waves for its seconds, then waits until the player
        // walks into the step's trigger before it speaks.
        [Fact]
        public void ASequenceTurnsAnimatesWavesAndWaitsForThePlayer()
        {
            using (GameRun run = InteractionTests.EnterGame())
            {
                Transform player = Singleton.Instance.CharacterController.transform;
                SWifeSequence sequence = null;
                Host.Build(() =>
                {
                    GameObject root = Child("wife_sequence", Singleton.Instance.IslandsManager.IslandsCreated.First().parent_custom_objects.transform, Vector3.zero);
                    root.transform.position = player.position + Vector3.left;
                    root.AddComponent<BoxCollider>().isTrigger = true;
                    GameObject look = Child("look", root.transform, Vector3.zero);
                    look.transform.rotation = Quaternion.LookRotation(Vector3.right);
                    look.AddComponent<SWifeLookToPos>();
                    SWifeAnimSO anim = ScriptableObject.CreateInstance<SWifeAnimSO>();
                    anim.anim_clip = RuntimeAnimatorController.Create("ghost", new[] { "Base Layer" }, null, new[] { new System.Collections.Generic.KeyValuePair<string, float>("SPoint", 1f) }).animationClips[0];
                    Start.Kit.Add<SWifeAnimAction>(Child("anim", root.transform, Vector3.zero), "wife_anim", anim);
                    Start.Kit.Add<SWifeWaitSecondsAction>(Child("wait", root.transform, Vector3.zero), "seconds_to_wait", 1f);
                    GameObject trigger = Child("trigger", root.transform, Vector3.left * 3f);
                    trigger.AddComponent<BoxCollider>().isTrigger = true;
                    trigger.AddComponent<SWifeTriggerAction>();
                    Start.Kit.Add<SWifeSpeechBubble>(Child("say", root.transform, Vector3.zero), "text_to_show", "You came!");
                    sequence = root.AddComponent<SWifeSequence>();
                });
                run.Type("axis KeyboardHorizontalMove -1", "wait 0.3", "axis KeyboardHorizontalMove 0", "wait 0.6");
                SGhostCharacter ghost = sequence.WifeGhostSequence;
                Assert.NotNull(ghost);
                run.Type("wait 0.6");
                Assert.True(Vector3.Angle(Vector3.right, ghost.transform.forward) < 1f, "facing " + ghost.transform.forward);
                Assert.True(ghost.GhostAnimator.GetBool("SPoint"));
                run.Type("wait 1");
                Assert.False(ghost.GhostAnimator.GetBool("SPoint"));
                Assert.True(ghost.GhostAnimator.GetBool("SWaving"));
                run.Type("wait 1");
                Assert.False(ghost.GhostAnimator.GetBool("SWaving"));
                run.Type("wait 2");
                // No bubble yet: the speech bubbles' canvas is still off.
                Assert.Null(GameObject.Find("SpeechBubbleCanvas"));
                run.Type("axis KeyboardHorizontalMove -1", "wait 1", "axis KeyboardHorizontalMove 0", "wait 0.5");
                Assert.Contains("You came!", Bubbles());
                Assert.Empty(Host.Exceptions);
            }
        }

        // A partner sequence that waits for the player (SWaitPlayerAction, ENTER): the ghost
        // waves, turned toward the player, until the player comes close to it, then goes on to speak.
        [Fact]
        public void ASequenceWavesUntilThePlayerComesClose()
        {
            using (GameRun run = InteractionTests.EnterGame())
            {
                Transform player = Singleton.Instance.CharacterController.transform;
                SWifeSequence sequence = null;
                Host.Build(() =>
                {
                    GameObject root = Child("wife_sequence", Singleton.Instance.IslandsManager.IslandsCreated.First().parent_custom_objects.transform, Vector3.zero);
                    root.transform.position = player.position + Vector3.left * 4f;
                    root.AddComponent<BoxCollider>().isTrigger = true;
                    root.GetComponent<BoxCollider>().size = new Vector3(6f, 4f, 6f);
                    Start.Kit.Add<SWaitPlayerAction>(Child("wait_player", root.transform, Vector3.zero), "has_to_look_player", true);
                    Start.Kit.Add<SWifeSpeechBubble>(Child("say", root.transform, Vector3.zero), "text_to_show", "You came!");
                    sequence = root.AddComponent<SWifeSequence>();
                });
                run.Type("axis KeyboardHorizontalMove -1", "wait 0.6", "axis KeyboardHorizontalMove 0", "wait 2");
                SGhostCharacter ghost = sequence.WifeGhostSequence;
                Assert.True(ghost.GhostAnimator.GetBool("SWaving"));
                Assert.True(Vector3.Angle(Vector3.right, ghost.transform.forward) < 5f, "facing " + ghost.transform.forward);
                Assert.Null(GameObject.Find("SpeechBubbleCanvas"));
                run.Type("axis KeyboardHorizontalMove -1", "wait 0.6", "axis KeyboardHorizontalMove 0", "wait 0.5");
                Assert.True(Vector3.Distance(player.position, ghost.transform.position) < 1.5f, player.position + " ghost " + ghost.transform.position);
                Assert.False(ghost.GhostAnimator.GetBool("SWaving"));
                Assert.Contains("You came!", Bubbles());
                Assert.Empty(Host.Exceptions);
            }
        }

        // A partner in place: walking into its trigger shows the ghost turned to the player
        // with its clip's bool on, and after the delay the player answers with an emoji and a
        // text (once); walking out hides the ghost.
        [Fact]
        public void APartnerInPlaceShowsWhileThePlayerIsInside()
        {
            using (GameRun run = InteractionTests.EnterGame())
            {
                Transform player = Singleton.Instance.CharacterController.transform;
                SWifeEventInPlace evt = null;
                Host.Build(() =>
                {
                    GameObject go = Child("wife_in_place", Singleton.Instance.IslandsManager.IslandsCreated.First().parent_custom_objects.transform, Vector3.zero);
                    go.transform.position = player.position + Vector3.left * 1.5f;
                    go.AddComponent<BoxCollider>().isTrigger = true;
                    SWifeAnimSO anim = ScriptableObject.CreateInstance<SWifeAnimSO>();
                    anim.anim_clip = RuntimeAnimatorController.Create("ghost", new[] { "Base Layer" }, null, new[] { new System.Collections.Generic.KeyValuePair<string, float>("SSit", 1f) }).animationClips[0];
                    evt = Start.Kit.Add<SWifeEventInPlace>(go, "emoji_to_show", Resources.Load<SEnumEmoji>("Emojis/Love"), "text_to_speechbubble", "There you are.",
                        "wife_anim", anim, "has_to_look_player", true, "delay_response", 0.5f);
                });
                run.Type("axis KeyboardHorizontalMove -1", "wait 0.5", "axis KeyboardHorizontalMove 0", "wait 0.2");
                SGhostCharacter ghost = (SGhostCharacter)Start.Kit.GetField(evt, "wife_ghost");
                Assert.True(((ParticleSystem)Start.Kit.GetField(ghost, "aura")).isPlaying);
                Assert.True(ghost.GhostAnimator.GetBool("SSit"));
                Vector3 to_player = player.position - ghost.transform.position;
                to_player.y = 0f;
                Assert.True(Vector3.Angle(to_player, ghost.transform.forward) < 5f, "facing " + ghost.transform.forward);
                run.Type("wait 1");
                Assert.Contains("There you are.", Bubbles());
                Assert.Contains(GameObject.Find("SpeechBubbleCanvas").GetComponentsInChildren<Image>(), i => i.name.StartsWith("Emoji") && i.gameObject.activeInHierarchy);
                run.Type("axis KeyboardHorizontalMove 1", "wait 1.5", "axis KeyboardHorizontalMove 0", "wait 0.5");
                Assert.False(((ParticleSystem)Start.Kit.GetField(ghost, "aura")).isPlaying);
                Assert.Empty(Host.Exceptions);
            }
        }

        // The tree fruit: the partner shows on the event's island; with the fruit it asks for
        // in hand, the use key walks the player up to the ghost, the ghost goes (met for the
        // achievement, the event done) and the fruit leaves the hand and falls free.
        [Fact]
        public void GivingTheAskedFruitToThePartnerDropsIt()
        {
            using (GameRun run = InteractionTests.EnterGame())
            {
                Transform player = Singleton.Instance.CharacterController.transform;
                ObjectAsset fruit = ScriptableObject.CreateInstance<ObjectAsset>();
                fruit.obj = new Inventory.ObjectInventory();
                fruit.obj.linked_obj = Host.Asset(() =>
                {
                    GameObject go = new GameObject("Fruit");
                    // Its collider is a trigger while held (the drop makes it solid).
                    SphereCollider collider = go.AddComponent<SphereCollider>();
                    collider.radius = 0.1f;
                    collider.isTrigger = true;
                    go.AddComponent<BEFruit>();
                    return go;
                });
                Singleton.Instance.CharacterManager.EquipManager.EquipObject(fruit);
                SIWifeEventTreeFruit tree = null;
                Host.Build(() =>
                {
                    GameObject go = Child("tree_fruit", Singleton.Instance.IslandsManager.IslandsCreated.First().parent_custom_objects.transform, Vector3.zero);
                    go.transform.position = player.position + player.right * 0.5f;
                    go.AddComponent<BoxCollider>().size = new Vector3(0.3f, 0.3f, 0.3f);
                    tree = Start.Kit.Add<SIWifeEventTreeFruit>(go, "root_transform", go.transform, "event_asset_needed", fruit);
                });
                run.Type("wait 0.1");
                Singleton.Instance.CharacterManager.OnCurrentIslandChange.Invoke();
                SGhostCharacter ghost = (SGhostCharacter)Start.Kit.GetField(tree, "wife_ghost");
                ParticleSystem aura = (ParticleSystem)Start.Kit.GetField(ghost, "aura");
                Assert.True(aura.isPlaying);
                int met = SAchievementsManager.GhostPartnersInteracted;

                run.Type("wait 0.5", "tap E", "wait 2.5");
                Assert.True(Mathf.Abs(Vector3.Distance(ghost.transform.position, player.position) - 0.75f) < 0.1f, "at " + player.position);
                Assert.False(aura.isPlaying);
                Assert.Equal(met + 1, SAchievementsManager.GhostPartnersInteracted);
                run.Type("wait 2.5");
                GameObject dropped = GameObject.Find("Fruit(Clone)");
                Assert.NotNull(dropped.GetComponent<Rigidbody>());
                Assert.Null(Singleton.Instance.CharacterManager.EquipManager.AssetEquipped);
                Assert.Equal(SCharacterBaseState.CHARACTER_STATE.NORMAL, Singleton.Instance.CharacterManager.CharacterStateEnum);
                Assert.Empty(Host.Exceptions);
            }
        }

        // The sky event: by the ghost that sits looking at the sky, the use key walks the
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

        // The meditation and the bell: by the meditating ghost, the use key walks the player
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
                // length reads 0, so the bell's fixed 3.5 s, the longer, hands control back).
                Assert.Equal(1f, animator.GetLayerWeight(Singleton.Instance.AnimatorManager.AnimatorHashId.dic_animator_layers["Bell"]));
                Assert.False(bell_animator.GetBool("GhostPulling"));
                Assert.False(ghost.GetComponentInChildren<ParticleSystem>().isPlaying);
                run.Type("wait 3.5");
                Assert.False(bell_animator.GetBool("CharPulling"));
                Assert.False(animator.GetBool("RingBell"));
                Assert.Equal(SCharacterBaseState.CHARACTER_STATE.NORMAL, Singleton.Instance.CharacterManager.CharacterStateEnum);
                Assert.Equal(1, rings);
                Assert.Empty(Host.Exceptions);
            }
        }

        // The stick placement's cinematic (the shrine's, as a level holds it): the player
        // walks into its beam and stops; the shrine's stick is placed while the player is blocked,
        // the flash brings the lover's ghost (male, the default) sat at its place; at the end
        // (30.3 s) the player is free, the portal, the end plaza and the mirror's start trigger
        // (raised to the portal's height) appear, the door opens and the shrine is saved as done.
        // Loaded from that save, a shrine is rebuilt done at once: its ghost, stick, door and portal.
        [Fact]
        public void StoppingAtTheShrinesBeamPlacesTheStickAndBringsTheGhost()
        {
            using (GameRun run = InteractionTests.EnterGame())
            {
                Transform player = Singleton.Instance.CharacterController.transform;
                IslandGenerator island = Singleton.Instance.IslandsManager.IslandsCreated.Single();
                Vector3 at = player.position + player.forward * 4f, beam_at = player.position + player.forward * 1.5f;
                System.Func<GameObject> shrine = () =>
                {
                    GameObject root = null;
                    Host.Build(() =>
                    {
                        root = Start.Kit.Go("StickPlacement", island.parent_custom_objects.transform);
                        root.transform.position = at;
                        Start.Kit.Add<SGUID>(root, "UniqueId", "island_intro_01_stick_placement");
                        GameObject beam = Start.Kit.Go("Beam", root.transform);
                        beam.transform.position = beam_at;
                        GameObject trigger = Start.Kit.Go("trigger", beam.transform);
                        trigger.AddComponent<BoxCollider>().isTrigger = true;
                        trigger.GetComponent<BoxCollider>().size = new Vector3(2f, 2f, 2f);
                        trigger.AddComponent<SBasicTrigger>();
                        Start.Kit.Add<SCinematicBeam>(beam,
                            "beam", Start.Kit.Go("beam", beam.transform).AddComponent<ParticleSystem>(),
                            "burst_beam", Start.Kit.Go("burst", beam.transform).AddComponent<ParticleSystem>(),
                            "burst_end", Start.Kit.Go("end", beam.transform).AddComponent<ParticleSystem>());
                        GameObject stick = Start.Kit.Go("energystick", root.transform);
                        Start.Kit.Go("stick_model", stick.transform).AddComponent<Animator>();
                        GameObject smoke = Start.Kit.Go("smoke", root.transform);
                        smoke.AddComponent<ParticleSystem>();
                        GameObject star = Start.Kit.Go("star", root.transform);
                        star.AddComponent<ParticleSystem>();
                        GameObject portal = Start.Kit.Go("portal", root.transform);
                        portal.transform.position = at + Vector3.up * 2f;
                        GameObject door = Start.Kit.Go("door", root.transform);
                        door.AddComponent<Animator>().enabled = false;
                        Start.Kit.Add<SCinematicStickPlacementLogic>(root,
                            "stick_asset", Resources.Load<ObjectAsset>("ObjectAssets/EnergyStick"),
                            "door", door, "portal", portal, "end_plaza", Start.Kit.Go("end_plaza", root.transform),
                            "start_mirror_trigger", Start.Kit.Go("start_mirror_trigger", root.transform),
                            "energystick_to_place", stick,
                            "smoke_particle", smoke.AddComponent<SObjectParticleSingle>(),
                            "star_explosion_particle", star.AddComponent<SObjectParticleSingle>(),
                            "trail_particle_go", Start.Kit.Go("trail", root.transform, null, false),
                            "ghost_character_transform", Start.Kit.Go("ghost_place", root.transform).transform);
                    });
                    return root;
                };
                GameObject first = shrine();
                GameObject placed = first.transform.Find("energystick").gameObject, gate = first.transform.Find("portal").gameObject;
                run.Type("wait 0.5");
                Assert.False(placed.activeSelf);
                Assert.False(gate.activeSelf);
                run.Type("axis KeyboardVerticalMove 1", "wait 2", "axis KeyboardVerticalMove 0", "wait 1");
                Assert.Equal(SCharacterBaseState.CHARACTER_STATE.BLOCKED, Singleton.Instance.CharacterManager.CharacterStateEnum);
                Assert.True(placed.GetComponentInChildren<Animator>().GetBool("place_energystick"));
                Assert.Contains(AkSoundEngine.PostedEvents, e => e.EventName == "EGiveStickCinematicStart");
                run.Type("wait 27");
                SGhostCharacter ghost = first.GetComponentInChildren<SGhostCharacter>();
                Assert.Equal("Male", ghost.name);
                Assert.True(ghost.GhostAnimator.GetBool("GhostShrineSit"));
                Assert.Equal(SCharacterBaseState.CHARACTER_STATE.BLOCKED, Singleton.Instance.CharacterManager.CharacterStateEnum);
                run.Type("wait 3");
                Assert.Equal(SCharacterBaseState.CHARACTER_STATE.NORMAL, Singleton.Instance.CharacterManager.CharacterStateEnum);
                Transform mirror = first.transform.Find("start_mirror_trigger");
                Assert.True(gate.activeSelf && first.transform.Find("end_plaza").gameObject.activeSelf && mirror.gameObject.activeSelf);
                Assert.Equal(gate.transform.position.y, mirror.position.y);
                Assert.True(first.transform.Find("door").GetComponent<Animator>().enabled);
                Assert.True(((SCinematicStickPlacementData)first.GetComponent<SCinematicStickPlacementLogic>().DataToSave).is_completed);

                Object.Destroy(first);
                GameObject second = shrine();
                // A beam the save holds nothing for keeps its own data, and the next save is written.
                Start.Kit.Add<SGUID>(second.transform.Find("Beam").gameObject, "UniqueId", "island_intro_01_stick_beam");
                run.Type("wait 0.5");
                Singleton.Instance.ActualArchipelago.LoadElement();
                run.Type("wait 0.5");
                Singleton.Instance.ActualArchipelago.SaveElement();
                Assert.True(second.GetComponentInChildren<SGhostCharacter>().GhostAnimator.GetBool("GhostShrineSit"));
                Assert.True(second.transform.Find("energystick").GetComponentInChildren<Animator>().GetBool("place_energystick"));
                Assert.True(second.transform.Find("portal").gameObject.activeSelf);
                Assert.True(second.transform.Find("door").GetComponent<Animator>().enabled);
                Assert.False(second.transform.Find("Beam").gameObject.activeSelf);
                Assert.Empty(Host.Exceptions);
            }
        }
    }
}
