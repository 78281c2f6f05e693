using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
    public class WeatherTests
    {
        // The rain song brings the rain (particles, skybox, colour grading); in the cave the
        // sea, its light, the boat, the fog and the clouds are off, the camera clears to a colour,
        // the weather is the cave's and the cave's sound plays; back outside all returns, with the
        // rain. Every 10 s the wind turns, and the island's vane, the boat's vane and its pennant
        // follow it, and the sail takes it. Through a lighthouse's door the environment is the
        // lighthouse's: as in the cave, without the cave's sound, and with the lighthouse's state.
        [Fact]
        public void TheWeatherTheEnvironmentAndTheWindChange()
        {
            using (GameRun run = new GameRun())
            {
                Singleton.Instance.IsInMainMenu = false;
                SceneManager.LoadScene(1);
                run.Type("wait 3", "tap Return", "wait 9");
                ParticleSystem rain = GameObject.Find("RainParticles").GetComponent<ParticleSystem>();
                Camera cam = Singleton.Instance.CameraManager.GetCameraType(SCameraManager.CAMERATYPE.CHARACTER_CAM);
                GameObject water = GameObject.Find("water_plane");
                Assert.False(rain.isPlaying);
                Assert.Equal("skybox_normal", RenderSettings.skybox.name);

                // The guitar's chords, as SGuitarManager hands them to the songs: the rain song.
                Singleton.Instance.SongsManager.CheckIfSongPlayed(new List<string> { "Down", "Left", "Down", "Left" });
                run.Type("wait 1.5");
                Assert.True(rain.isPlaying);
                Assert.Equal("skybox_rain", RenderSettings.skybox.name);
                Assert.Equal("preset_rain", cam.GetComponent<AmplifyColorEffect>().LutTexture.name);

                // Into the cave and out again.
                run.Type(CavesTests.WALK_TO_CAVE);
                run.Type("press E", "wait 1", "release E", "wait 2");
                Assert.Equal(TYPE_ENVIRO.CAVES, Singleton.Instance.EnviroChanges.ActualEnviro);
                Assert.False(water.activeSelf);
                Assert.False(GameObject.Find("MainLightIslands") != null);
                Assert.False(Singleton.Instance.BoatManager.gameObject.activeSelf);
                Assert.Equal(CameraClearFlags.SolidColor, cam.clearFlags);
                Assert.False(cam.GetComponent<StylizedFog>().enabled);
                Assert.False(cam.GetComponent<RaymarchedClouds>().enabled);
                Assert.False(rain.isPlaying);
                Assert.Contains("PostEvent EEnviroCave", run.Log);

                run.Type("axis KeyboardHorizontalMove -1", "wait 0.7", "axis KeyboardHorizontalMove 0", "wait 1", "press E", "wait 1", "release E", "wait 2");
                Assert.Equal(TYPE_ENVIRO.SURFACE_SEA, Singleton.Instance.EnviroChanges.ActualEnviro);
                Assert.True(water.activeSelf);
                Assert.True(Singleton.Instance.BoatManager.gameObject.activeSelf);
                Assert.Equal(CameraClearFlags.Skybox, cam.clearFlags);
                Assert.True(cam.GetComponent<StylizedFog>().enabled);
                Assert.True(rain.isPlaying);

                // The wind turns (every 10 s); the vanes turn to it (the island's at a radian a
                // second) and the pennant flies with it.
                Transform vane = GameObject.Find("WeatherVane").transform;
                Transform boat_vane = GameObject.Find("BoatVane").transform;
                Vector3 before = Singleton.Instance.WindManager.GetWindDir();
                Vector3 wind = before;
                for (int i = 0; i < 22 && wind == before; i++)
                {
                    run.Type("wait 0.5");
                    wind = Singleton.Instance.WindManager.GetWindDir();
                }
                run.Type("wait 3.5");
                Vector3 flat = new Vector3(wind.x, 0f, wind.z).normalized;
                Assert.True(Vector3.Angle(flat, vane.forward) < 3f, "vane " + vane.forward + " wind " + wind);
                Assert.True(Vector3.Angle(flat, boat_vane.forward) < 3f, "boat vane " + boat_vane.forward + " wind " + wind);
                Assert.Equal(wind * 2f, GameObject.Find("Pennant").GetComponent<Cloth>().externalAcceleration);
                // The moored boat's folded sail holds the new wind.
                Assert.Equal(wind, (Vector3)Start.Kit.GetField(Singleton.Instance.BoatManager.GetComponentInChildren<SSailWindBehaviour>(), "wind_dir"));

                // A lighthouse's door, as a level holds one where the player stands: it takes the
                // player inside (a scene with SCavesLogic, as the lighthouse's inside is; here the
                // one cave scene the start registers) and sets the lighthouse's sound state.
                Host.Build(() =>
                {
                    GameObject door = Start.Kit.Go("LighthouseDoor");
                    door.transform.position = Singleton.Instance.CharacterController.transform.position;
                    door.AddComponent<BoxCollider>().isTrigger = true;
                    STeleportBase lighthouse = Start.Kit.Add<STeleportBase>(door,
                        "type_enviro_to_teleport", TYPE_ENVIRO.LIGHTHOUSE,
                        "scene_field", Start.GameScene.SceneField(Start.CaveScene.NAME),
                        "in_front_position", door.transform);
                    Start.Kit.Add<SCustomSetState>(door, "switch_name", "IN_OUT_LIGHTHOUSE", "switch_value", "IN");
                    Start.Kit.Add<STeleportGroup>(door, "list_teleport", new[] { lighthouse });
                });
                run.Type("wait 0.5", "press E", "wait 1", "release E", "wait 2");
                Assert.Equal(TYPE_ENVIRO.LIGHTHOUSE, Singleton.Instance.EnviroChanges.ActualEnviro);
                Assert.False(water.activeSelf);
                Assert.False(GameObject.Find("MainLightIslands") != null);
                Assert.False(Singleton.Instance.BoatManager.gameObject.activeSelf);
                Assert.Equal(CameraClearFlags.SolidColor, cam.clearFlags);
                Assert.False(cam.GetComponent<StylizedFog>().enabled);
                Assert.False(rain.isPlaying);
                Assert.Contains("SetState IN_OUT_LIGHTHOUSE = IN", run.Log);
                Assert.Single(run.Log.Split('\n'), l => l.Contains("PostEvent EEnviroCave"));
                Assert.Empty(Host.Exceptions);
            }
        }
    }
}
