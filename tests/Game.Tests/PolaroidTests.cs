using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
    public class PolaroidTests
    {
        // J34: with the polaroid in the inventory, 1 takes it out (the POLAROID state, its camera on),
        // a click takes the shot: the camera's frame is written as a JPG under dataPath/PolaroidShots,
        // shown as the preview and kept as the photo that the save writes to PolaroidData (SaveTests).
        [Fact]
        public void TheShotIsWrittenAsAJpgShownAndKept()
        {
            using (GameRun run = new GameRun())
            {
                Singleton.Instance.IsInMainMenu = false;
                SceneManager.LoadScene(1);
                run.Type("wait 3", "tap Return", "wait 7");
                Singleton.Instance.InventoryManager.AddObjectToInventory(Singleton.Instance.UIPolaroidManager.CameraAsset.obj);

                run.Type("tap Alpha1", "wait 0.5");
                Assert.Equal(SCharacterBaseState.CHARACTER_STATE.POLAROID, Singleton.Instance.CharacterManager.ActualState.MyState);
                Camera camera = Singleton.Instance.CameraManager.GetCameraType(SCameraManager.CAMERATYPE.POLAROID_CAM);
                Assert.Same(camera, Singleton.Instance.CameraManager.GetCurrentCamera());

                run.Type("tap Mouse0", "wait 0.5");
                string shot = Directory.GetFiles(Path.Combine(Application.dataPath, "PolaroidShots"), "Soloroid_*.jpg").Single();
                Texture2D file = new Texture2D(2, 2);
                Assert.True(file.LoadImage(File.ReadAllBytes(shot)));
                Assert.Equal(Screen.width, file.width);
                Assert.Equal(Screen.width, Singleton.Instance.UIPolaroidManager.PolaroidPreview.sprite.texture.width);
                Assert.True(Singleton.Instance.UIPolaroidManager.PreviewHasPhoto);
                PolaroidData kept = Singleton.Instance.SideMissionPhotoManager.PolaroidDataList.Single();
                Assert.True(new Texture2D(2, 2).LoadImage(kept.img_byte_array));
                Assert.Empty(Host.Exceptions);
            }
        }
    }
}
