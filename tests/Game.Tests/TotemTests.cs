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
        /// totem with its mouth and energy receiver beside its spot handler, and the rudder colliders
        /// among the island's custom objects.
        /// </summary>
        static SIOTotem PlaceTotem(int _id)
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
            });
            // The island's energy network powers the totem.
            Host.Frame();
            totem.GetComponentInChildren<SEnergyReceiverComponent>().ModifyEnergy(true);
            return totem;
        }

        static string Text(string _name)
        {
            return GameObject.Find(_name + "Text").GetComponent<Text>().text;
        }

        // J27: talking to a powered totem shows its question, then its three answers; holding an
        // answer's key fills its ring and answers. The first answer picks the story branch (the
        // second, "For the one I love.", the couple). (The totem's after-talk, 2 s later, hands on
        // to the island's emerge mechanism, which this level does not hold.)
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
                Assert.Empty(Host.Exceptions);
            }
        }
    }
}
