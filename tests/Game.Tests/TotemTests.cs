using System.Collections.Generic;
using System.Linq;
using Start;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class TotemTests
    {
        /// <summary>
        /// A powered totem on the first island, at the player's right hand, as a level holds one: the
        /// totem with its mouth and energy receiver beside its spot handler and turning head, and the rudder colliders
        /// among the island's custom objects. _launcher, if given, adds the parts of the mechanism's
        /// launcher (its energy receiver and what it raises) in place of the plain ones.
        /// </summary>
        internal static SIOTotem PlaceTotem(int _id, System.Action<GameObject> _launcher = null)
        {
            Transform player = Singleton.Instance.CharacterController.transform;
            Transform custom = GameObject.Find("island_intro_01").GetComponent<IslandGenerator>().parent_custom_objects.transform;
            SIOTotem totem = null;
            Host.Build(() =>
            {
                GameObject group = Kit.Go("Totem" + _id, custom);
                GameObject rudder = Kit.Go("totem_rudder_colliders", group.transform);
                rudder.AddComponent<BoxCollider>().isTrigger = true;
                rudder.AddComponent<BoxCollider>().isTrigger = true;
                GameObject spot = Kit.Go("TotemSpot", group.transform);
                Kit.Go("QASpotHandler", spot.transform).AddComponent<SQASpotHandler>();
                GameObject go = Kit.Go("Totem", spot.transform);
                go.transform.position = player.position + player.right * 0.5f;
                go.AddComponent<BoxCollider>().size = new Vector3(0.3f, 0.3f, 0.3f);
                GameObject mouth = Kit.Go("Mouth", go.transform);
                mouth.AddComponent<MeshRenderer>().sharedMaterial = new Material((Shader)null);
                SEnergyReceiverComponent energy = Kit.Add<SEnergyReceiverComponent>(Kit.Go("Energy", go.transform),
                    "OnEnergyReceivedEvent", new UnityEvent(),
                    "OnEnergyLostEvent", new UnityEvent());
                totem = Kit.Add<SIOTotem>(go, "id_question", _id, "energy_component", energy, "totem_mouth", mouth);
                Kit.Go("Head", spot.transform).AddComponent<STotemLook>().transform.position = go.transform.position;
                // The island's mechanism in front of the player: the rudder that turns, the launcher
                // with the places the player and the ghost take on either side of it.
                GameObject handler = Kit.Go("islandmech_emerge_handler", group.transform);
                handler.transform.position = player.position + player.forward * 3f;
                handler.AddComponent<Animator>();
                handler.AddComponent<STotemAnimationManager>();
                Kit.Go("rudder", handler.transform).AddComponent<SRotateAroundAxis>();
                GameObject left = Kit.Go("CharLeft", handler.transform);
                left.transform.localPosition = new Vector3(1.5f, 0f, 0f);
                GameObject right = Kit.Go("CharRight", handler.transform);
                right.transform.localPosition = new Vector3(-1.5f, 0f, 0f);
                GameObject launcher = Kit.Go("launcher", handler.transform);
                launcher.transform.localPosition = Vector3.zero;
                launcher.AddComponent<BoxCollider>().size = new Vector3(0.3f, 0.3f, 0.3f);
                if (_launcher != null)
                {
                    _launcher(launcher);
                }
                else
                {
                    Kit.Add<SEnergyReceiverComponent>(launcher, "OnEnergyReceivedEvent", new UnityEvent(), "OnEnergyLostEvent", new UnityEvent());
                    Kit.Add<SPuzzleEmerge>(launcher, "object_affected", group);
                }
                IOEmergeMechanicLauncher emerge = Kit.Add<IOEmergeMechanicLauncher>(launcher,
                    "character_transform_left", left.transform, "character_transform_right", right.transform);
                // The level shows the lover's ghost by the rudder as the totem starts talking.
                totem.OnStartConversation.AddListener(emerge.CreateGhost);
            });
            // The island's energy network powers the totem.
            Host.Frame();
            totem.GetComponentInChildren<SEnergyReceiverComponent>().ModifyEnergy(true);
            return totem;
        }

        /// <summary>
        /// The first totem, powered, 4 m ahead of the player as the first island holds it: the totem
        /// (its trigger reaching 1.5 m round it, its mouth, eye and energy receiver) beside its spot
        /// handler, the place 2.5 m ahead where its cinematic starts, the rudder's particles, and the
        /// island's mechanism 3 m ahead (the rudder and the launcher with the player's and the ghost's
        /// places).
        /// </summary>
        static void PlaceFirstTotem()
        {
            Transform player = Singleton.Instance.CharacterController.transform;
            Transform custom = GameObject.Find("island_intro_01").GetComponent<IslandGenerator>().parent_custom_objects.transform;
            Host.Build(() =>
            {
                GameObject group = Kit.Go("TotemBranch", custom);
                GameObject spot = Kit.Go("TotemSpot", group.transform);
                Kit.Go("QASpotHandler", spot.transform).AddComponent<SQASpotHandler>();
                GameObject go = Kit.Go("Totem", spot.transform);
                go.transform.position = player.position + player.forward * 4f;
                BoxCollider reach = go.AddComponent<BoxCollider>();
                reach.size = new Vector3(3f, 3f, 3f);
                reach.isTrigger = true;
                GameObject mouth = Kit.Go("Mouth", go.transform);
                mouth.AddComponent<MeshRenderer>().sharedMaterial = new Material((Shader)null);
                GameObject eye = Kit.Go("Eye", go.transform);
                eye.AddComponent<MeshRenderer>().sharedMaterial = new Material((Shader)null);
                eye.AddComponent<Animator>();
                SEnergyReceiverComponent energy = Kit.Add<SEnergyReceiverComponent>(Kit.Go("Energy", go.transform),
                    "OnEnergyReceivedEvent", new UnityEvent(), "OnEnergyLostEvent", new UnityEvent());
                GameObject start = Kit.Go("CinematicStart", group.transform);
                start.transform.position = player.position + player.forward * 2.5f;
                GameObject rudder_left = Kit.Go("RudderLeft", group.transform);
                rudder_left.AddComponent<ParticleSystem>();
                GameObject rudder_right = Kit.Go("RudderRight", group.transform);
                rudder_right.AddComponent<ParticleSystem>();
                Kit.Add<SIOTotemBranch>(go, "energy_component", energy, "totem_mouth", mouth,
                    "particles_rudder_left", rudder_left.AddComponent<SObjectParticleSingle>(),
                    "particles_rudder_right", rudder_right.AddComponent<SObjectParticleSingle>(),
                    "list_eyes", new System.Collections.Generic.List<GameObject> { eye },
                    "initial_player_pos", start.transform, "dist_limit_to_optimal_pos", 0.5f);
                GameObject handler = Kit.Go("islandmech_emerge_handler", group.transform);
                handler.transform.position = player.position + player.forward * 3f;
                handler.AddComponent<Animator>();
                handler.AddComponent<STotemAnimationManager>();
                Kit.Go("rudder", handler.transform).AddComponent<SRotateAroundAxis>();
                GameObject left = Kit.Go("CharLeft", handler.transform);
                left.transform.localPosition = new Vector3(1.5f, 0f, 0f);
                GameObject right = Kit.Go("CharRight", handler.transform);
                right.transform.localPosition = new Vector3(-1.5f, 0f, 0f);
                GameObject launcher = Kit.Go("launcher", handler.transform);
                launcher.AddComponent<BoxCollider>().size = new Vector3(0.3f, 0.3f, 0.3f);
                Kit.Add<SEnergyReceiverComponent>(launcher, "OnEnergyReceivedEvent", new UnityEvent(), "OnEnergyLostEvent", new UnityEvent());
                Kit.Add<SPuzzleEmerge>(launcher, "object_affected", group);
                Kit.Add<IOEmergeMechanicLauncher>(launcher, "character_transform_left", left.transform, "character_transform_right", right.transform);
            });
            Host.Frame();
            Object.FindObjectOfType<SIOTotemBranch>().GetComponentInChildren<SEnergyReceiverComponent>().ModifyEnergy(true);
        }

        /// <summary>
        /// The inquisition's totem beside the player, as the inquisition archipelago holds one (its
        /// tale told from the answers given in the first, CLASSIC, archipelago), and the manager of
        /// the inquisition's sinking modules.
        /// </summary>
        static void PlaceInquisition()
        {
            Transform player = Singleton.Instance.CharacterController.transform;
            Transform custom = GameObject.Find("island_intro_01").GetComponent<IslandGenerator>().parent_custom_objects.transform;
            Host.Build(() =>
            {
                Kit.Add<SInquisitionManager>(Kit.Go("InquisitionManager"));
                GameObject spot = Kit.Go("InquisitionSpot", Kit.Go("Inquisition", custom).transform);
                Kit.Go("QASpotHandler", spot.transform).AddComponent<SQASpotHandler>();
                GameObject go = Kit.Go("TotemInquisition", spot.transform);
                go.transform.position = player.position + player.right * 0.5f;
                go.AddComponent<BoxCollider>().size = new Vector3(0.3f, 0.3f, 0.3f);
                GameObject mouth = Kit.Go("Mouth", go.transform);
                mouth.AddComponent<MeshRenderer>().sharedMaterial = new Material((Shader)null);
                Kit.Add<SIOTotemInquisition>(go, "id_question", 1, "totem_mouth", mouth, "my_archipelago", TYPE_ARCHIPELAGO.CLASSIC);
            });
        }

        /// <summary>
        /// A reflection spot on the first island at the player's right hand, as a level holds one:
        /// the spot with its handler, the seat the player walks to and the reflexion itself.
        /// </summary>
        internal static void PlaceReflexion()
        {
            Transform player = Singleton.Instance.CharacterController.transform;
            Transform custom = GameObject.Find("island_intro_01").GetComponent<IslandGenerator>().parent_custom_objects.transform;
            Host.Build(() =>
            {
                GameObject spot = Kit.Go("ReflexionSpot", custom);
                Kit.Go("QASpotHandler", spot.transform).AddComponent<SQASpotHandler>();
                GameObject sit = Kit.Go("AnimInitTrans", spot.transform);
                sit.transform.position = player.position + player.right * 0.5f + player.forward * 0.5f;
                GameObject go = Kit.Go("Reflexion", spot.transform);
                go.transform.position = player.position + player.right * 0.5f;
                go.AddComponent<BoxCollider>().size = new Vector3(0.3f, 0.3f, 0.3f);
                Kit.Add<SIOReflexion>(go, "init_anim_position", sit.transform);
            });
        }

        static string Line()
        {
            return Singleton.Instance.UIConversation.panel_sentences_text.GetComponentInChildren<Text>(true).text;
        }

        static string Text(string _name)
        {
            return GameObject.Find(_name + "Text").GetComponent<Text>().text;
        }

        // Talking to a powered totem shows its question, then its three answers, and the
        // lover's ghost appears by the island's rudder; holding an answer's key fills its ring and
        // answers. The first answer picks the story branch (the second, "For the one I love.", the
        // couple). 2 s later the totem's after-talk walks the player to the rudder's other side,
        // where player and ghost turn it together; then the camera comes back, control returns
        // and the ghost waves and fades.
        [Fact]
        public void ATotemsQuestionIsAnsweredByHoldingAndTheFirstAnswerPicksTheBranch()
        {
            using (GameRun run = InteractionTests.EnterGame())
            {
                PlaceTotem(1);
                run.Type("wait 0.5", "press E", "wait 1", "release E", "wait 1.5");
                Assert.Equal("Who do you sail for?", Text("QuestionBubble"));
                Assert.Equal(1f, GameObject.Find("PanelQuestion").GetComponent<CanvasGroup>().alpha);
                run.Type("wait 2");
                Assert.Equal(1f, GameObject.Find("PanelAnswers").GetComponent<CanvasGroup>().alpha);
                Assert.Equal(new[] { "For someone I lost.", "For the one I love.", "For myself." },
                    new[] { Text("AnswerY"), Text("AnswerX"), Text("AnswerA") });

                run.Type("press Alpha2", "wait 0.3");
                Image ring = GameObject.Find("AnswerX").GetComponentsInChildren<Image>().First(i => i.type == Image.Type.Filled);
                Assert.InRange(ring.fillAmount, 0.1f, 0.9f);
                Assert.Equal(SQABranchManager.BRANCHTYPE.NONE, Singleton.Instance.QABranchManager.branch_selected);
                run.Type("wait 1", "release Alpha2", "wait 0.5");
                Assert.Equal(SQABranchManager.BRANCHTYPE.COUPLE, Singleton.Instance.QABranchManager.branch_selected);

                IOEmergeMechanicLauncher emerge = Object.FindObjectOfType<IOEmergeMechanicLauncher>();
                SGhostCharacter ghost = emerge.GetComponentInChildren<SGhostCharacter>();
                Assert.Equal("Male", ghost.name);
                run.Type("wait 4");
                // The answers' zero-length fades have snapped: the panel hidden, each answer shown for next time.
                Assert.Equal(0f, GameObject.Find("PanelAnswers").GetComponent<CanvasGroup>().alpha);
                Assert.Equal(1f, GameObject.Find("AnswerX").GetComponent<CanvasGroup>().alpha);
                Transform player = Singleton.Instance.CharacterController.transform;
                Assert.True(Vector3.Distance(emerge.TransformForChar.position, player.position) < 0.3f);
                Assert.Equal(SCharacterBaseState.CHARACTER_STATE.EMERGE, Singleton.Instance.CharacterManager.CharacterStateEnum);
                Assert.True(ghost.GhostAnimator.GetBool("RotateRudder"));
                Assert.True(emerge.transform.parent.GetComponentInChildren<SRotateAroundAxis>().Rotate);
                run.Type("wait 6");
                Assert.Equal(SCharacterBaseState.CHARACTER_STATE.NORMAL, Singleton.Instance.CharacterManager.CharacterStateEnum);
                Assert.False(ghost.GhostAnimator.GetBool("RotateRudder"));
                Assert.False(emerge.transform.parent.GetComponentInChildren<SRotateAroundAxis>().Rotate);
                Assert.False(ghost.GetComponentInChildren<ParticleSystem>().isPlaying);
                Assert.Empty(Host.Exceptions);
            }
        }

        // A totem's answer is kept in the narrative save (the reward it hands over
        // autosaves) and Continue reads it back with the branch; in the continued game the
        // inquisition's totem tells its tale from that answer, line by line (E advances), then
        // asks its two-answer question; the answer moves the inquisition on.
        [Fact]
        public void AnAnswerIsSavedAndTheInquisitionTellsItsTaleFromIt()
        {
            using (GameRun run = InteractionTests.EnterGame())
            {
                // The first totem chose the couple's branch.
                Singleton.Instance.QABranchManager.SelectBranch(SQABranchManager.BRANCHTYPE.COUPLE);
                SIOTotem totem = PlaceTotem(2);
                Kit.Set(totem, "object_to_give", Host.Asset(() => new GameObject("RewardShell")),
                    "reward_asset", Resources.Load<ObjectAsset>("ObjectAssets/Shell"));
                totem.OnQAAnswered.AddListener(totem.ShowGivenItem);
                run.Type("wait 0.5", "press E", "wait 1", "release E", "wait 3.5");
                Assert.Equal("What do you carry for them?", Text("QuestionBubble"));
                Assert.Equal("A promise.", Text("AnswerX"));
                run.Type("press Alpha2", "wait 1.2", "release Alpha2", "wait 3");
                Assert.Contains("[AutosaveCanvas]", run.Screen());

                using (GameRun next = new GameRun(_dataPath: run.DataPath))
                {
                    next.Type("wait 3.2", "tap Return", "wait 2", "click Continue", "wait 5", "tap Return", "wait 1");
                    Assert.Equal(SQABranchManager.BRANCHTYPE.COUPLE, Singleton.Instance.QABranchManager.branch_selected);
                    QAData answer = Singleton.Instance.QAManager.AnswerDataList.Single();
                    Assert.Equal(new[] { 2, 2 }, new[] { answer.question, answer.answer });

                    PlaceInquisition();
                    next.Type("wait 0.5", "press E", "wait 1", "release E", "wait 1.5");
                    Assert.Equal("I know your journey, sailor.", Line());
                    next.Type("tap E", "wait 1.5");
                    Assert.Equal("You carried a promise for them.", Line());
                    next.Type("tap E", "wait 3.5");
                    Assert.Equal("Was it enough?", Text("QuestionBubble"));
                    Assert.Equal(new[] { "Yes.", "No." }, new[] { Text("AnswerY"), Text("AnswerX") });
                    next.Type("wait 2", "press Alpha2", "wait 1.2", "release Alpha2", "wait 3");
                    Assert.Equal(1, ((SInquisitionManagerData)Singleton.Instance.InquisitionManager.DataToSave).counter);
                    Assert.Equal(SCharacterBaseState.CHARACTER_STATE.NORMAL, Singleton.Instance.CharacterManager.CharacterStateEnum);
                    Assert.Empty(Host.Exceptions);
                }
            }
        }

        // The love meter: its panel shows the start value (50); an amount typed in its field
        // and the minus button move it down, the mark slides along the bar, and what the level
        // lets follow the meter changes (flowers shown above 33 go at 20).
        [Fact]
        public void TheLoveMeterMovesAndWhatFollowsItChanges()
        {
            using (GameRun run = InteractionTests.EnterGame())
            {
                Transform custom = GameObject.Find("island_intro_01").GetComponent<IslandGenerator>().parent_custom_objects.transform;
                GameObject flowers = null;
                Host.Build(() =>
                {
                    flowers = Kit.Go("flowers", custom);
                    SAffectGameObjectsLoveMeter follower = Kit.Go("flowers_love", custom).AddComponent<SAffectGameObjectsLoveMeter>();
                    follower.gameobject_list.Add(flowers);
                });
                Assert.Contains("LoveMeterValue: 50", run.Screen());
                run.Type("click LoveMeterField", "type 30", "click LoveMeterMinus", "wait 1.5");
                Assert.Contains("LoveMeterValue: 20", run.Screen());
                Assert.Equal(25.6f, GameObject.Find("LoveMeterMark").GetComponent<RectTransform>().anchoredPosition.x, 3);
                Assert.False(flowers.activeSelf);
                Assert.Equal(SDecisionManager.LOVESTATE.GUILTY, Singleton.Instance.DecisionManager.current_love_state);
                Assert.Empty(Host.Exceptions);
            }
        }

        // What else follows the love meter: at 20 the petals (playing above 33) stop, and the
        // windmill's speed (a member named in the level) and the rock's glow blend to the mood's
        // value over their half second (they jumped to it halfway, the blend's end being checked
        // in seconds against its fraction); at 90 the petals play and the windmill turns.
        [Fact]
        public void WhatFollowsTheLoveMeterBlendsOverItsTime()
        {
            using (GameRun run = InteractionTests.EnterGame())
            {
                Transform custom = GameObject.Find("island_intro_01").GetComponent<IslandGenerator>().parent_custom_objects.transform;
                ParticleSystem petals = null;
                SRotateAroundAxis mill = null;
                MeshRenderer rock = null;
                Host.Build(() =>
                {
                    petals = Kit.Go("petals", custom).AddComponent<ParticleSystem>();
                    Kit.Go("petals_love", custom).AddComponent<SAffectParticlesLoveMeter>().particle_list.Add(petals);
                    mill = Kit.Go("windmill", custom).AddComponent<SRotateAroundAxis>();
                    Kit.Add<SAffectVariableLoveMeter>(Kit.Go("windmill_love", custom), "DECIDED_value", 10f, "lerp_time", 0.5f,
                        "Comoponent_list", new List<Component> { mill, mill }, "Property_name", new List<string> { "Speed", "Rotate" });
                    Material moss = new Material((Shader)null) { name = "moss" };
                    moss.SetFloat("_Glow", 0f);
                    rock = Kit.Go("rock", custom).AddComponent<MeshRenderer>();
                    rock.sharedMaterial = moss;
                    Kit.Add<SAffectShaderPropertyLoveMeter>(rock.gameObject, "mat_to_affect", new List<Material> { moss },
                        "property_name", "_Glow", "DECIDED_value", 10f, "lerp_time", 0.5f);
                });
                run.Type("click LoveMeterField", "type 30", "click LoveMeterMinus", "wait 0.3");
                Assert.False(petals.isPlaying);
                Assert.InRange(mill.Speed, 1.2f, 1.9f);
                Assert.InRange(rock.material.GetFloat("_Glow"), 0.5f, 1.9f);
                run.Type("wait 0.5");
                Assert.Equal(new[] { 2f, 2f }, new[] { mill.Speed, rock.material.GetFloat("_Glow") });
                Assert.False(mill.Rotate);
                run.Type("click LoveMeterField", "type 70", "click LoveMeterPlus", "wait 1");
                Assert.True(petals.isPlaying);
                Assert.True(mill.Rotate);
                Assert.Equal(new[] { 9f, 9f }, new[] { mill.Speed, rock.material.GetFloat("_Glow") });
                Assert.Empty(Host.Exceptions);
            }
        }

        // A test totem (SIOQATest): before the branch is chosen it asks the branch question,
        // whose answer picks the branch; 2 s later it waits again, and asked again it asks that
        // branch's question of its id; the answer is not kept (only story totems keep theirs) and
        // control comes back.
        [Fact]
        public void ATestTotemAsksAgainWithTheBranchsQuestion()
        {
            using (GameRun run = InteractionTests.EnterGame())
            {
                Transform player = Singleton.Instance.CharacterController.transform;
                Transform custom = GameObject.Find("island_intro_01").GetComponent<IslandGenerator>().parent_custom_objects.transform;
                Host.Build(() =>
                {
                    GameObject spot = Kit.Go("TotemSpot", Kit.Go("TotemTest", custom).transform);
                    Kit.Go("QASpotHandler", spot.transform).AddComponent<SQASpotHandler>();
                    GameObject go = Kit.Go("Totem", spot.transform);
                    go.transform.position = player.position + player.right * 0.5f;
                    go.AddComponent<BoxCollider>().size = new Vector3(0.3f, 0.3f, 0.3f);
                    Kit.Add<SIOQATest>(go, "id_question", 2);
                });
                run.Type("wait 0.5", "press E", "wait 1", "release E", "wait 3.5");
                Assert.Equal("Who do you sail for?", Text("QuestionBubble"));
                run.Type("press Alpha2", "wait 1.2", "release Alpha2", "wait 3");
                Assert.Equal(SQABranchManager.BRANCHTYPE.COUPLE, Singleton.Instance.QABranchManager.branch_selected);
                run.Type("wait 0.5", "press E", "wait 1", "release E", "wait 3.5");
                Assert.Equal("What do you carry for them?", Text("QuestionBubble"));
                run.Type("press Alpha2", "wait 1.2", "release Alpha2", "wait 3");
                Assert.Empty(Singleton.Instance.QAManager.AnswerDataList);
                Assert.Equal(SCharacterBaseState.CHARACTER_STATE.NORMAL, Singleton.Instance.CharacterManager.CharacterStateEnum);
                Assert.Empty(Host.Exceptions);
            }
        }

        // An object with an answer list (SIOObjectAnswers and its SPrototypeAnswersManager):
        // holding E fades the list in, the first answer marked, and holds the player; S marks the
        // next one; the pad's A (its first press switches the input to the pad) picks it, the list
        // fades out and the player and the object are free again.
        [Fact]
        public void AnAnswerListIsOpenedByAnObjectAndAnsweredWithThePad()
        {
            using (GameRun run = InteractionTests.EnterGame())
            {
                Transform player = Singleton.Instance.CharacterController.transform;
                Transform custom = GameObject.Find("island_intro_01").GetComponent<IslandGenerator>().parent_custom_objects.transform;
                SIOObjectAnswers asker = null;
                Image[] arrows = new Image[3];
                Host.Build(() =>
                {
                    GameObject root = Kit.Go("AnswersManager", custom);
                    Canvas canvas = Kit.Canvas("AnswersCanvas", root.transform);
                    canvas.gameObject.AddComponent<AlphaTweens>();
                    List<SAnswerLogic> answers = new List<SAnswerLogic>();
                    for (int i = 0; i < 3; i++)
                    {
                        GameObject answer = Kit.UI("Answer" + i, canvas.transform);
                        answer.AddComponent<Animator>();
                        arrows[i] = Kit.Image("Arrow", answer.transform);
                        answers.Add(Kit.Add<SAnswerLogic>(answer, "arrow_img", arrows[i]));
                    }
                    GameObject go = Kit.Go("AnswersObject", custom);
                    go.transform.position = player.position + player.right * 0.5f;
                    go.AddComponent<BoxCollider>().size = new Vector3(0.3f, 0.3f, 0.3f);
                    asker = Kit.Add<SIOObjectAnswers>(go, "answer_manager", Kit.Add<SPrototypeAnswersManager>(root, "list_answers", answers));
                });
                run.Type("wait 0.5", "press E", "wait 1", "release E", "wait 1.5");
                Assert.Contains("[AnswersCanvas]", run.Screen());
                Assert.True(Singleton.Instance.CharacterManager.IsMovementBlocked);
                run.Type("tap S", "wait 0.2");
                Assert.Equal(new[] { false, true, false }, arrows.Select(a => a.enabled));
                run.Type("pad Controller (Xbox 360 For Windows)", "wait 0.1", "tap Joystick1Button0", "wait 0.2", "tap Joystick1Button0", "wait 1.5");
                Assert.Contains("Answer is 1", run.Log);
                Assert.DoesNotContain("[AnswersCanvas]", run.Screen());
                Assert.False(Singleton.Instance.CharacterManager.IsMovementBlocked);
                Assert.True(asker.CanInteract);
                Assert.Empty(Host.Exceptions);
            }
        }

        // A reflection spot: the player sits down by the lover's ghost and a random inside
        // question is asked, drawn from the inside questions that the texts count (the pool of
        // ids was never filled, so the draw indexed an empty list). Once the branch is chosen an
        // answer there (no totem behind it) hides the ghost and gives control back (it read a
        // totem id from a test spot's component that a reflection spot lacks).
        [Fact]
        public void AReflectionSpotAsksARandomInsideQuestion()
        {
            using (GameRun run = InteractionTests.EnterGame())
            {
                Singleton.Instance.QABranchManager.SelectBranch(SQABranchManager.BRANCHTYPE.COUPLE);
                PlaceReflexion();
                run.Type("wait 0.5", "press E", "wait 1", "release E", "wait 3.5");
                Assert.Equal("What do you hear in the quiet?", Text("QuestionBubble"));
                Assert.Equal(new[] { "The sea.", "My heart.", "Nothing." }, new[] { Text("AnswerY"), Text("AnswerX"), Text("AnswerA") });
                Assert.Equal(SCharacterBaseState.CHARACTER_STATE.BLOCKED, Singleton.Instance.CharacterManager.CharacterStateEnum);
                run.Type("press Alpha2", "wait 1.2", "release Alpha2", "wait 3");
                Assert.False(Object.FindObjectOfType<SGhostCharacter>().GetComponentInChildren<ParticleSystem>().isPlaying);
                Assert.Equal(SCharacterBaseState.CHARACTER_STATE.NORMAL, Singleton.Instance.CharacterManager.CharacterStateEnum);
                Vector3 seat = Singleton.Instance.CharacterController.transform.position;
                run.Type("axis KeyboardVerticalMove 1", "wait 0.5", "axis KeyboardVerticalMove 0");
                Assert.True(Vector3.Distance(seat, Singleton.Instance.CharacterController.transform.position) > 0.5f);
                Assert.Empty(Host.Exceptions);
            }
        }

        // The first totem: walking up to it slows the player to the place where its cinematic
        // starts; the totem wakes and tells its intro (E advances), asks the branch question, and
        // the answer picks the branch; after its outro the lover's ghost is born in a sphere that
        // fades, walks to the rudder, the player takes the other side, both turn it, and the game
        // autosaves. (The intro and outro texts were missing, and the birth sphere had no animator.)
        [Fact]
        public void TheFirstTotemsCinematicPicksTheBranchAndBringsTheGhostToTheRudder()
        {
            using (GameRun run = InteractionTests.EnterGame())
            {
                PlaceFirstTotem();
                run.Type("axis KeyboardVerticalMove 1", "wait 2", "axis KeyboardVerticalMove 0");
                Assert.True(Vector3.Distance(GameObject.Find("CinematicStart").transform.position, Singleton.Instance.CharacterController.transform.position) < 0.6f);
                run.Type("wait 12");
                Assert.Equal("You came at last, sailor.", Line());
                run.Type("tap E", "wait 1.5");
                Assert.Equal("Tell me why you sail.", Line());
                run.Type("tap E", "wait 3.5");
                Assert.Equal("Who do you sail for?", Text("QuestionBubble"));
                run.Type("wait 2", "press Alpha3", "wait 1.2", "release Alpha3", "wait 3");
                Assert.Equal(SQABranchManager.BRANCHTYPE.SOLO, Singleton.Instance.QABranchManager.branch_selected);
                Assert.Equal("Then you will not sail alone.", Line());

                run.Type("wait 2", "tap E", "wait 20");
                Assert.NotNull(GameObject.Find("birth_sphere(Clone)"));
                run.Type("wait 18");
                Assert.Null(GameObject.Find("birth_sphere(Clone)"));
                run.Type("wait 2");
                IOEmergeMechanicLauncher emerge = Object.FindObjectOfType<IOEmergeMechanicLauncher>();
                Assert.True(Vector3.Distance(emerge.CharacterTransformRight.position, Object.FindObjectOfType<SGhostCharacter>().transform.position) < 0.1f);
                Assert.Equal(SCharacterBaseState.CHARACTER_STATE.EMERGE, Singleton.Instance.CharacterManager.CharacterStateEnum);
                Assert.True(emerge.transform.parent.GetComponentInChildren<SRotateAroundAxis>().Rotate);
                run.Type("wait 4");
                Assert.Contains("[AutosaveCanvas]", run.Screen());
                Assert.Equal(SCharacterBaseState.CHARACTER_STATE.NORMAL, Singleton.Instance.CharacterManager.CharacterStateEnum);
                Assert.Empty(Host.Exceptions);
            }
        }

        // The totem's look: while the player is in a powered totem's long-distance area (the
        // level's trigger, wired to LongDistanceEnters/Exits) its head turns toward the player with
        // its stone sound; once the player has walked out of it, the head turns back to its rest.
        [Fact]
        public void ATotemsHeadTurnsToThePlayerInItsAreaAndBackOnceLeft()
        {
            using (GameRun run = InteractionTests.EnterGame())
            {
                SIOTotem totem = PlaceTotem(1);
                Transform head = totem.transform.parent.Find("Head");
                Host.Build(() =>
                {
                    GameObject area = Kit.Go("LongDistance", totem.transform.parent);
                    area.transform.position = totem.transform.position;
                    SphereCollider reach = area.AddComponent<SphereCollider>();
                    reach.radius = 3f;
                    reach.isTrigger = true;
                    SBasicTrigger trigger = area.AddComponent<SBasicTrigger>();
                    trigger.OnTriggerEnterEvent.AddListener(totem.LongDistanceEnters);
                    trigger.OnTriggerExitEvent.AddListener(totem.LongDistanceExits);
                });
                run.Type("wait 3");
                Transform player = Singleton.Instance.CharacterController.transform;
                Vector3 to_player = player.position - head.position;
                to_player.y = 0f;
                Assert.True(Vector3.Angle(to_player, head.forward) < 2f, "head faces " + head.forward + ", player at " + to_player);
                Assert.Contains(AkSoundEngine.PostedEvents, e => e.EventName == "ETotemLook");
                run.Type("axis KeyboardVerticalMove -1", "wait 3", "axis KeyboardVerticalMove 0", "wait 3");
                Assert.True(Vector3.Angle(Vector3.forward, head.forward) < 2f, "head faces " + head.forward);
                Assert.Empty(Host.Exceptions);
            }
        }
    }
}
