using System.IO;
using System.Linq;
using Start;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class PolaroidTests
    {
        // With the polaroid in the inventory, 1 takes it out (the POLAROID state, its camera on);
        // the right stick aims, R turns to a selfie whose vertical stick zooms out along the arm, the
        // left stick changes exposure and focus. A photo mission (accepted, as its NPC does) wants a
        // photo of the statue: with the statue in view, a click takes the shot: the camera's frame is
        // written as a JPG under dataPath/PolaroidShots, shown as the preview with the mission icon,
        // and kept with the statue's part (not the rock's, behind the camera), which completes the
        // mission at its next check. The album (the inventory's photos tab) lists the photo and opens
        // it full screen; the save writes it to PolaroidData and the game loads it back.
        [Fact]
        public void ThePolaroidAimsTakesAMissionPhotoShownInTheAlbumAndSavedWithTheGame()
        {
            using (GameRun run = InteractionTests.EnterGame())
            {
                Singleton.Instance.InventoryManager.AddObjectToInventory(Singleton.Instance.UIPolaroidManager.CameraAsset.obj);
                run.Type("tap Alpha1", "wait 0.5");
                Assert.Equal(SCharacterBaseState.CHARACTER_STATE.POLAROID, Singleton.Instance.CharacterManager.ActualState.MyState);
                Camera camera = Singleton.Instance.CameraManager.GetCameraType(SCameraManager.CAMERATYPE.POLAROID_CAM);
                Assert.Same(camera, Singleton.Instance.CameraManager.GetCurrentCamera());
                Assert.Contains("[PolaroidCanvas]", run.Screen());

                Vector3 facing = camera.transform.forward;
                run.Type("axis KeyboardHorizontalRotate 1", "wait 0.5", "axis KeyboardHorizontalRotate 0");
                Assert.True(Vector3.Angle(facing, camera.transform.forward) > 10f);
                Transform player = Singleton.Instance.CharacterController.transform;
                run.Type("tap R", "wait 0.1");
                float near = Vector3.Distance(camera.transform.position, player.position);
                run.Type("axis KeyboardVerticalRotate 1", "wait 0.5", "axis KeyboardVerticalRotate 0");
                Assert.True(Vector3.Distance(camera.transform.position, player.position) > near + 0.3f);
                run.Type("tap R", "wait 0.1");
                run.Type("axis KeyboardVerticalMove 1", "wait 0.5", "axis KeyboardVerticalMove 0");
                Assert.True(camera.GetComponent<GammaCorrectionEffect>().gamma > 1f);
                run.Type("axis KeyboardHorizontalMove 1", "wait 0.5", "axis KeyboardHorizontalMove 0");
                Assert.True(camera.GetComponent<DepthOfFieldScatter>().focalLength > 2.5f);

                // The mission and its statue where the camera now looks; a rock of the same mission
                // behind the camera.
                SSideMissionPhoto mission = null;
                Host.Build(() =>
                {
                    SPolaroidScriptableObject wanted = ScriptableObject.CreateInstance<SPolaroidScriptableObject>();
                    wanted.polaroid_content = new System.Collections.Generic.List<string> { "statue" };
                    mission = Kit.Add<SSideMissionPhoto>(Kit.Go("photo_mission"), "polaroids_needed", new[] { wanted },
                        "my_mission_type", MISSION_TYPES.PHOTO_OBJECT, "completes_island", false);
                    Kit.Add<SSideMissionPhotoObject>(Kit.Go("statue"), "photographable_object_name", "statue")
                        .transform.position = camera.transform.position + camera.transform.forward * 6f;
                    Kit.Add<SSideMissionPhotoObject>(Kit.Go("rock"), "photographable_object_name", "rock")
                        .transform.position = camera.transform.position - camera.transform.forward * 6f;
                });
                run.Type("wait 0.1");
                mission.ChangeMissionState(SSideMissionBase.MISSIONSTATE.STARTED);
                mission.DoMissionLogic();

                run.Type("tap Mouse0", "wait 0.5");
                string shot = Directory.GetFiles(Path.Combine(Application.dataPath, "PolaroidShots"), "Soloroid_*.jpg").Single();
                Texture2D file = new Texture2D(2, 2);
                Assert.True(file.LoadImage(File.ReadAllBytes(shot)));
                Assert.Equal(Screen.width, file.width);
                Assert.Equal(Screen.width, Singleton.Instance.UIPolaroidManager.PolaroidPreview.sprite.texture.width);
                Assert.True(Singleton.Instance.UIPolaroidManager.IconPreview.gameObject.activeSelf);
                PolaroidData kept = Singleton.Instance.SideMissionPhotoManager.PolaroidDataList.Single();
                Assert.Equal(new[] { "statue" }, kept.polaroid_mission_container.mission_parts.Select(p => p.mission_part_name));
                mission.DoMissionLogic();
                Assert.Equal(SSideMissionBase.MISSIONSTATE.COMPLETE, mission.CurrentMissionState);

                // The album: the inventory's tab left of the first.
                run.Type("tap Alpha1", "wait 0.5", "tap I", "wait 0.5", "tap Q", "wait 0.5");
                Assert.Contains("text TabPhotos: Photos", run.Screen());
                Assert.Equal(Color.white, GameObject.Find("HeaderPhotos").GetComponent<Image>().color);
                SPolaroidButton photo = Object.FindObjectsOfType<SPolaroidButton>().Single(b => b.gameObject.activeInHierarchy);
                Assert.Equal(Screen.width, photo.SpritePolaroid.texture.width);
                run.Type("tap F", "wait 0.5");
                Assert.Contains("[PolaroidsCanvas]", run.Screen());
                Assert.Same(photo.SpritePolaroid, GameObject.Find("PhotoViewer").GetComponent<Image>().sprite);

                Singleton.Instance.SaveManager.SaveGame();
                Singleton.Instance.HasToLoad = true;
                SceneManager.LoadScene(1);
                run.Type("wait 3");
                kept = Singleton.Instance.SideMissionPhotoManager.PolaroidDataList.Single();
                Assert.True(file.LoadImage(kept.img_byte_array));
                Assert.Equal(Screen.width, file.width);
                Assert.Equal("statue", kept.polaroid_mission_container.mission_parts.Single().mission_part_name);
                Assert.Empty(Host.Exceptions);
            }
        }

        // A photo mission's object counts only with nothing between it and the camera: behind a
        // wall of island ground it is left out of the photo.
        [Fact]
        public void AnObjectBehindTheGroundIsLeftOutOfThePhoto()
        {
            using (GameRun run = InteractionTests.EnterGame())
            {
                Singleton.Instance.InventoryManager.AddObjectToInventory(Singleton.Instance.UIPolaroidManager.CameraAsset.obj);
                run.Type("tap Alpha1", "wait 0.5");
                Transform camera = Singleton.Instance.CameraManager.GetCameraType(SCameraManager.CAMERATYPE.POLAROID_CAM).transform;
                Host.Build(() =>
                {
                    Kit.Add<SSideMissionPhotoObject>(Kit.Go("statue"), "photographable_object_name", "statue")
                        .transform.position = camera.position + camera.forward * 6f;
                    GameObject wall = Kit.Go("rock_wall");
                    wall.layer = LayerMask.NameToLayer("IslandTerrain");
                    wall.AddComponent<BoxCollider>().size = new Vector3(4f, 4f, 0.5f);
                    wall.transform.position = camera.position + camera.forward * 3f;
                    wall.transform.rotation = Quaternion.LookRotation(camera.forward);
                });
                run.Type("wait 0.1", "tap Mouse0", "wait 0.5");
                Assert.Empty(Singleton.Instance.SideMissionPhotoManager.PolaroidDataList.Single().polaroid_mission_container.mission_parts);
                Assert.Empty(Host.Exceptions);
            }
        }
    }
}
