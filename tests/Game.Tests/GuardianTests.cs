using Start;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class GuardianTests
    {
        /// <summary>
        /// A talker on the first island, at the player's right hand, as a level holds one: a guardian
        /// among the island's custom objects with a dock beside it, or an NPC under its animated body.
        /// </summary>
        static T PlaceTalker<T>(string _key) where T : IOBasicObject
        {
            Transform player = Singleton.Instance.CharacterController.transform;
            Transform custom = GameObject.Find("island_intro_01").GetComponent<IslandGenerator>().parent_custom_objects.transform;
            T talker = null;
            Host.Build(() =>
            {
                GameObject body = Kit.Go("Talker", custom);
                body.transform.position = player.position + player.right * 0.5f;
                body.AddComponent<Animator>();
                GameObject go = Kit.Go("Talk", body.transform);
                go.transform.localPosition = Vector3.zero;
                BoxCollider box = go.AddComponent<BoxCollider>();
                box.size = new Vector3(0.3f, 0.3f, 0.3f);
                talker = go.AddComponent<T>();
                Kit.Set(talker, "sentence_key", _key);
                if (talker is IOGuardian)
                {
                    ArchipelagoScene.Dock<IODockObject>("GuardianDock", custom, new Vector3(-3f, 18.5f, 3f), new Vector3(-9f, 0f, 3f), 4f);
                }
            });
            return talker;
        }

        internal static string Line()
        {
            return Singleton.Instance.UIConversation.panel_sentences_text.GetComponentInChildren<Text>(true).text;
        }

        // Holding the use key by a guardian starts its talk: the lines show one by one (A, on
        // the keyboard E, advances); at the end the reward goes to the inventory and flies from
        // the guardian to above the player's head, and the boat is moored at the island's dock;
        // the guardian does not talk again.
        // An NPC beside it plays its own lines.
        [Fact]
        public void AGuardianTalksOnceGivesItsRewardAndDocksTheBoat()
        {
            using (GameRun run = InteractionTests.EnterGame())
            {
                IOGuardian guardian = PlaceTalker<IOGuardian>("GUARDIAN_1");
                // The level wires the end of the talk to the hand-over of the reward.
                guardian.reward_asset = Resources.Load<ObjectAsset>("ObjectAssets/Tools/Spyglass");
                guardian.object_to_give = Host.Asset(() => new GameObject("RewardSpyglass"));
                guardian.OnFinishedSentencesEvent = new UnityEvent();
                guardian.OnFinishedSentencesEvent.AddListener(guardian.ShowGivenItem);

                run.Type("wait 0.5", "press E", "wait 1", "release E", "wait 1.5");
                Assert.Equal("Welcome, sailor.", Line());
                run.Type("tap E", "wait 1.5");
                Assert.Equal("Take this for your journey.", Line());
                run.Type("tap E", "wait 1.5", "tap E", "wait 2");
                Assert.Equal("Your boat waits at the dock.", Line());
                Assert.False(Singleton.Instance.UIConversation.panel_conversations.activeSelf);
                Assert.Contains(Singleton.Instance.InventoryManager.ListAllObjects, s => s.name_obj_inside == "Spyglass");
                Assert.Equal(new Vector3(-9f, 0f, 3f), Singleton.Instance.BoatManager.transform.position);
                // The reward flies from the guardian to above the player's head, and is gone after.
                Transform player = Singleton.Instance.CharacterController.transform;
                GameObject reward = GameObject.Find("RewardSpyglass(Clone)");
                Assert.True(Vector3.Distance(reward.transform.position, player.position + Vector3.up * 1.5f) > 0.2f);
                run.Type("wait 7.5");
                Assert.True(Vector3.Distance(reward.transform.position, player.position + Vector3.up * 1.5f) < 0.01f);
                run.Type("wait 2");
                Assert.True(reward == null);

                run.Type("press E", "wait 1", "release E", "wait 1");
                Assert.False(Singleton.Instance.UIConversation.panel_conversations.activeSelf);

                // An NPC beside it plays its own lines and hands control back.
                SIOConversation npc = PlaceTalker<SIOConversation>("NPC_1");
                npc.conversation_type = CONVERSATION_TYPE.GUARDIAN;
                run.Type("wait 0.5", "press E", "wait 1", "release E", "wait 1.5");
                Assert.Equal("Hello there.", Line());
                run.Type("tap E", "wait 1.5");
                Assert.Equal("Safe travels.", Line());
                run.Type("tap E", "wait 1.5");
                Assert.False(Singleton.Instance.UIConversation.panel_conversations.activeSelf);
                Assert.Equal(SCharacterBaseState.CHARACTER_STATE.NORMAL, Singleton.Instance.CharacterManager.ActualState.MyState);
                Assert.Empty(Host.Exceptions);
            }
        }
    }
}
