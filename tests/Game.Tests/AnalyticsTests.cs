// Analytics in the game scene, through the start's scene 1 and typed commands: a camp letter
// taken on an island reaches Analytics.CustomEvent with its archipelago and island fields, and the
// run's log shows it.
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class AnalyticsTests
    {
        [Fact]
        public void ArchipelagoAndIslandEventsCarryTheirFields()
        {
            using (GameRun run = InteractionTests.EnterGame())
            {
                // A letter lying in a camp on the island, taken with the pad's A.
                run.Type("pad Controller (Xbox 360 For Windows)", "wait 0.1", "tap Joystick1Button0", "wait 0.2");
                Transform island = Object.FindObjectOfType<SNameIslandByOrder>().transform;
                Transform player = Singleton.Instance.CharacterController.transform;
                Host.Build(() =>
                {
                    GameObject go = new GameObject("SL01");
                    go.transform.SetParent(island);
                    go.transform.position = player.position + player.right * 0.5f;
                    go.AddComponent<BoxCollider>().size = new Vector3(0.3f, 0.1f, 0.3f);
                    go.AddComponent<SIOCampObject>().document_object = Resources.Load<ObjectAsset>("ObjectAssets/SL01");
                });
                run.Type("wait 0.5", "tap Joystick1Button0", "wait 0.5");
                Assert.Contains("Analytics.CustomEvent CampDocumentReceived {Archipelago: CLASSIC, ArchipelagoNum: 1, IslandIndex: 0}", run.Log);
                Assert.Empty(Host.Exceptions);
            }
        }
    }
}
