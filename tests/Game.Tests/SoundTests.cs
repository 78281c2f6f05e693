// The sound engine stand-in hears the game as it plays: the island's music state and layers,
// footsteps with the ground's switch, the pause menu's sounds and state, and the volume options' RTPCs.
using System.Linq;
using Start;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class SoundTests
    {
        [Fact]
        public void MusicStateFootstepsByGroundMenuSoundsAndVolumes()
        {
            using (GameRun run = new GameRun())
            {
                Singleton.Instance.IsInMainMenu = false;
                SceneManager.LoadScene(1);
                run.Type("wait 3", "tap Return", "wait 7");
                // The first island's music state, set when the player lands on it.
                Assert.Equal("MusicIsland_CLASSIC_01", AkSoundEngine.States["ARCH_CLASSIC"]);

                // A wooden and a stone floor ahead on the island, as a level holds them.
                Host.Build(() =>
                {
                    Floor("WoodFloor", 1.5f, SGroundTypeDetector.GROUND_TYPES.WOOD);
                    Floor("StoneFloor", 3f, SGroundTypeDetector.GROUND_TYPES.STONE);
                });
                run.Type("axis KeyboardVerticalMove 1", "wait 0.9", "axis KeyboardVerticalMove 0", "wait 0.5");
                GameObject body = Singleton.Instance.CharacterController.gameObject;
                Assert.Equal("stone", AkSoundEngine.Switches[("SGroundMaterial", body)]);
                string log = run.Log;
                int wood = log.IndexOf("[Wwise] SetSwitch SGroundMaterial = wood on character_base");
                Assert.InRange(wood, 0, log.IndexOf("[Wwise] SetSwitch SGroundMaterial = stone on character_base"));
                Assert.True(AkSoundEngine.PostedEvents.Count(e => e.EventName == "EFootStepNeutral" && e.GameObject == body) >= 2);

                // The pad's start pauses (menu event and state); down to Options, then Sound, Music volume, and the stick lowers it.
                run.Type("pad Controller (Xbox 360 For Windows)", "tap Joystick1Button0", "wait 0.5", "tap Joystick1Button7", "wait 0.5");
                Assert.Equal("Pause", AkSoundEngine.States["Menu"]);
                Assert.Contains("[Wwise] PostEvent EStartMenu on PauseMenuManager", run.Log);
                for (int i = 0; i < 3; i++) run.Type("axis Axis2InvertFalse 1", "axis Axis2InvertFalse 0");
                run.Type("tap Joystick1Button0", "wait 0.5", "axis Axis2InvertFalse 1", "axis Axis2InvertFalse 0", "axis Axis2InvertFalse 1", "axis Axis2InvertFalse 0");
                run.Type("tap Joystick1Button0", "wait 0.5", "axis Axis2InvertFalse 1", "axis Axis2InvertFalse 0");
                Assert.Contains("[Wwise] PostEvent EUIMenuClick on Sound", run.Log);
                run.Type("axis Axis1InvertFalse -1", "wait 0.4", "axis Axis1InvertFalse 0");
                float music = GameObject.Find("MusicVolume").GetComponent<Slider>().value;
                Assert.InRange(music, 40f, 60f);
                Assert.Equal(music, AkSoundEngine.RTPCs["Music_Vol_Slide"]);
                Assert.Equal(100f, AkSoundEngine.RTPCs["Master_Vol_Slide"]);
                Assert.Empty(Host.Exceptions);
            }
        }

        // An island that rises (SPuzzleEmerge, launched by its powered mechanism) and holds its
        // music layer (SIslandPlayMusicLayer) adds that layer: the stick tutorial's is ELayer1, on the
        // audio manager's object.
        [Fact]
        public void ARisingIslandAddsItsMusicLayer()
        {
            using (GameRun run = InteractionTests.EnterGame())
            {
                GameObject islet = null;
                Host.Build(() =>
                {
                    islet = Kit.Go("islet");
                    islet.transform.position = new Vector3(10f, -5f, 10f);
                    Kit.Add<SIslandPlayMusicLayer>(islet, "island_music_layer", SIslandMusicLayers.CURRENT_ISLAND.STICK_TUTORIAL);
                    GameObject launcher = Kit.Go("launcher");
                    Kit.Add<SEnergyReceiverComponent>(launcher, "has_energy", true,
                        "OnEnergyReceivedEvent", new UnityEvent(), "OnEnergyLostEvent", new UnityEvent());
                    Kit.Add<SPuzzleEmerge>(launcher, "object_affected", islet, "pos_to_move", Vector3.zero);
                    Kit.Add<IOBasicMechanicLauncher>(launcher, "launch_automatic", true);
                });
                run.Type("wait 2.5");
                Assert.Equal(new Vector3(10f, 0f, 10f), islet.transform.position);
                Assert.Contains(AkSoundEngine.PostedEvents, e => e.EventName == "ELayer1" && e.GameObject == Singleton.Instance.AudioManager.gameObject);
                Assert.Empty(Host.Exceptions);
            }
        }

        // A level's sound zone (SSoundEventByTrigger on an SBasicTrigger) posts its event, named
        // by SCustomEventName with ARCH read as the archipelago's kind, when the player walks in; its
        // STriggerSetState then sets the archipelago's music state that SCustomSetState names.
        [Fact]
        public void ASoundZonePostsItsEventWhenThePlayerWalksIn()
        {
            using (GameRun run = InteractionTests.EnterGame())
            {
                GameObject zone = null;
                Host.Build(() =>
                {
                    zone = Kit.Go("SoundZone");
                    zone.transform.position = Singleton.Instance.CharacterController.transform.position + Vector3.forward * 3f;
                    zone.AddComponent<BoxCollider>().isTrigger = true;
                    zone.AddComponent<SBasicTrigger>();
                    Kit.Add<SCustomEventName>(zone, "custom_name_event", "EZone_ARCH");
                    zone.AddComponent<SSoundEventByTrigger>();
                    Kit.Add<SCustomSetState>(zone, "is_archipelago_group_state", true, "switch_value", "MusicZone");
                    zone.AddComponent<STriggerSetState>();
                });
                string name = "EZone_" + Singleton.Instance.ActualArchipelago.TypeArchipelago;
                run.Type("wait 0.5");
                Assert.DoesNotContain(AkSoundEngine.PostedEvents, e => e.EventName == name);
                Assert.NotEqual("MusicZone", AkSoundEngine.States["ARCH_CLASSIC"]);
                run.Type("axis KeyboardVerticalMove 1", "wait 1.5", "axis KeyboardVerticalMove 0");
                Assert.Contains(AkSoundEngine.PostedEvents, e => e.EventName == name && e.GameObject == zone);
                Assert.Equal("MusicZone", AkSoundEngine.States["ARCH_CLASSIC"]);
                Assert.Empty(Host.Exceptions);
            }
        }

        // A thin floor across the island's middle, its top just above the ground at 10.
        static void Floor(string _name, float _z, SGroundTypeDetector.GROUND_TYPES _type)
        {
            GameObject floor = new GameObject(_name);
            floor.transform.position = new Vector3(0f, 9.97f, _z);
            floor.AddComponent<BoxCollider>().size = new Vector3(2f, 0.1f, 1f);
            floor.AddComponent<SDetectableGround>().ground_type = _type;
        }
    }
}
