// The polaroid's parts (J34, the shot): its UI (SUIPolaroid: the canvas shown while the camera is
// out, the shutter, the preview with its mission icon, the tweet button) with the camera's
// inventory asset (Resources ObjectAssets/Tools/Polaroid), and on the polaroid camera of
// GameScene.World the screenshot script, under a rig that holds its photo canvas.
using UnityEngine;
using UnityEngine.UI;

namespace Start
{
    public static partial class GameScene
    {
        static partial void PolaroidParts()
        {
            Canvas canvas = Kit.Canvas("PolaroidCanvas");
            GameObject shutter = Kit.UI("Shutter", canvas.transform, false);
            Image preview = Kit.Image("PolaroidPreview", canvas.transform);
            Image icon = Kit.Image("IconPreview", canvas.transform);
            GameObject tweet = Kit.UI("TweetPolaroidButton", canvas.transform);
            tweet.AddComponent<CanvasGroup>();
            tweet.AddComponent<Animator>();
            Kit.Image("ButtonIcon", tweet.transform);
            Kit.Image("FillRing", tweet.transform).type = Image.Type.Filled;
            Kit.Add<SUIPolaroid>(Kit.Go("UIPolaroid"),
                "shutter", shutter,
                "camera_asset", Resources.Load<ObjectAsset>("ObjectAssets/Tools/Polaroid"),
                "canvas", canvas.gameObject,
                "polaroid_preview", preview,
                "icon_preview", icon,
                "tweet_polaroid_button", Kit.Add<SoloFilledButton>(tweet));

            // SScreenshotBehaviour finds its photo canvas on its parent's children. The photo is the
            // whole screen (its serialized sizes default to Screen's).
            GameObject rig = Kit.Go("PolaroidRig");
            Kit.Canvas("PolaroidPhotoCanvas", rig.transform);
            GameObject camera = Object.FindObjectOfType<SCameraManager>().polaroid_cam.gameObject;
            camera.transform.SetParent(rig.transform);
            Kit.Add<SScreenshotBehaviour>(camera);
        }
    }
}
