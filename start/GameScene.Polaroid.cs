// The polaroid's parts: its UI (SUIPolaroid: the canvas shown while the camera is out, the
// shutter, the focus and brightness handles, the preview with its mission icon, the tweet button)
// with the camera's inventory asset (Resources ObjectAssets/Tools/Polaroid); on the polaroid camera
// of GameScene.World the exposure and depth-of-field effects, the camera's control
// (SPolaroidCameraBehaviour) and the screenshot script, under a rig that holds its photo canvas;
// what blocks the view of a photo mission's object; and the album: the photos tab of the inventory
// (SPolaroidScreen, its grid of photo buttons in SPolaroidsContainer) and the full-screen photo
// viewer (UIPolaroids: SUIDocumentsObjects of the type PHOTO).
using System.Collections.Generic;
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
                "dof_handle", Kit.Image("FocusHandle", canvas.transform).gameObject,
                "brightness_handle", Kit.Image("BrightnessHandle", canvas.transform).gameObject,
                "polaroid_preview", preview,
                "icon_preview", icon,
                "tweet_polaroid_button", Kit.Add<SoloFilledButton>(tweet));

            // SScreenshotBehaviour finds its photo canvas on its parent's children. The photo is the
            // whole screen (its serialized sizes default to Screen's). The camera's own serialized
            // values keep the script's defaults.
            GameObject rig = Kit.Go("PolaroidRig");
            Kit.Canvas("PolaroidPhotoCanvas", rig.transform);
            GameObject camera = Object.FindObjectOfType<SCameraManager>().polaroid_cam.gameObject;
            camera.transform.SetParent(rig.transform);
            camera.AddComponent<GammaCorrectionEffect>();
            camera.AddComponent<DepthOfFieldScatter>();
            Kit.Add<SPolaroidCameraBehaviour>(camera);
            Kit.Add<SScreenshotBehaviour>(camera);

            // A photo mission's object counts when nothing stands between it and the camera; the
            // scene's mask is data we don't have: the ground the islands are made of.
            LayerMask ground = LayerMask.GetMask("IslandTerrain", "Walkable", "WalkableCantPlaceObjects");
            Kit.Set(Object.FindObjectOfType<SSideMissionPhotoManager>(), "collision_layer", ground);

            Album();
        }

        /// <summary>The photos tab after the inventory's others, and the full-screen viewer it opens.</summary>
        static void Album()
        {
            Menu.SUIInventoryMenu inventory = Object.FindObjectOfType<Menu.SUIInventoryMenu>();
            Transform menu = inventory.MenuUI.transform;
            Image header = Kit.Image("HeaderPhotos", menu.Find("Headers"));
            Kit.Text("TabPhotos", header.transform, "Photos");

            // The grid (4 a row) inside its mask, with the scrollbar; its first child is the photo
            // button it copies: a button with the photo and the mission icon, which opens the photo.
            GameObject container = Kit.UI("PolaroidsContainer", menu);
            GameObject mask = Kit.UI("PolaroidsMask", container.transform);
            mask.GetComponent<RectTransform>().sizeDelta = new Vector2(945f, 600f);
            GameObject grid = Kit.UI("PolaroidsGrid", mask.transform);
            GridLayoutGroup layout = grid.AddComponent<GridLayoutGroup>();
            layout.constraint = GridLayoutGroup.Constraint.FixedColumnCount;
            layout.constraintCount = 4;
            GameObject screen = Kit.UI("PhotosScreen", menu);
            Button button = Kit.Button("Polaroid", grid.transform);
            SPolaroidButton polaroid = Kit.Add<SPolaroidButton>(button.gameObject,
                "screen_polaroid", screen,
                "img_polaroid", Kit.Image("Photo", button.transform),
                "img_icon_mission", Kit.Image("IconMission", button.transform));
            button.onClick.AddListener(polaroid.Click);
            Kit.Add<SPolaroidsContainer>(container,
                "grid_polaroids", layout,
                "prefab_polaroid_button", button.gameObject,
                "scroll_bar", Kit.UI("PolaroidsScrollbar", container.transform).AddComponent<Scrollbar>());
            container.AddComponent<SPolaroidDisplay>();
            GameObject full_screen = Kit.UI("FullScreenHint", container.transform);
            Kit.Text("Text", full_screen.transform, "Full screen");
            Kit.Add<SPolaroidScreen>(screen, "ScreenTitle", "Photos", "container", container,
                "go_full_screen", full_screen);
            inventory.list_screensGO.Add(screen);

            // The viewer: the photo on a fading canvas, the arrows to the previous and next photo,
            // and the hold-to-tweet button.
            GameObject viewer = Kit.Go("UIPolaroids");
            Canvas canvas = Kit.Canvas("PolaroidsCanvas", viewer.transform);
            canvas.gameObject.AddComponent<AlphaTweens>();
            Image photo = Kit.Image("PhotoViewer", canvas.transform);
            Kit.Add<SDocumentViewer>(photo.gameObject,
                "image_document", photo,
                "text_document", Kit.Text("PhotoText", photo.transform),
                "type_document", TYPE_DOCUMENT.PHOTO);
            GameObject arrows = Kit.UI("Arrows", canvas.transform);
            Kit.Image("ArrowLeft", arrows.transform);
            Kit.Image("ArrowRight", arrows.transform);
            GameObject tweet = Kit.UI("TweetPhotoButton", canvas.transform);
            Kit.Image("FillRing", tweet.transform).type = Image.Type.Filled;
            Kit.Add<SUIDocumentsObjects>(viewer, "type_UI", TYPE_DOCUMENT.PHOTO, "arrows_go", arrows,
                "button_tweet", tweet.AddComponent<SoloFilledButton>());
        }
    }
}
