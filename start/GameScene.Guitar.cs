// The game scene's parts for the guitar: SGuitarManager with its chord clock (SGuitarChordsLogic) and
// the colour grading of songs (SGuitarColorsManager), the chord panel (SGuitarUI with its compass,
// and the row of the chords played, SGuitarSongDisplay),
// the guitar's inventory asset (Resources ObjectAssets/Tools/Guitar) and the guitar in the player's
// hand. The songs are data (Resources Songs); the colour set of a song (SongsColors) holds a song and
// a LUT texture, which JSON cannot point at, so it is registered here.
using UnityEngine;
using UnityEngine.UI;

namespace Start
{
    public static partial class GameScene
    {
        static partial void GuitarParts()
        {
            // Chord names in the selector's sector order: 0 is +X (right), then counter-clockwise
            // (up, left, down), as SGuitarChordsLogic's switch names them. 120 bpm: the code's own
            // example tempo.
            GameObject manager = GameObject.Find("GuitarManager");
            Kit.Add<SGuitarChordsLogic>(manager,
                "bpm", 120f,
                "list_chords_name", new System.Collections.Generic.List<string> { "Right", "Up", "Left", "Down" });
            Kit.Set(manager.GetComponent<SGuitarManager>(),
                "prefab_music_particles", Host.Asset(() =>
                {
                    GameObject go = new GameObject("MusicParticles");
                    go.AddComponent<ParticleSystem>();
                    return go;
                }));
            manager.AddComponent<SGuitarColorsManager>();
            Resources.Register("SongsColors/SunSong", () =>
            {
                SGuitarSongColorsData data = ScriptableObject.CreateInstance<SGuitarSongColorsData>();
                data.name = "SunSongColors";
                data.name_color_preset = "sun";
                data.song = Resources.Load<SSong>("Songs/SunSong");
                data.preset_linked = new Texture2D(1, 1) { name = "preset_sun_song" };
                return data;
            });
            Resources.Register("Emojis/EmojiGuitar", () => Emoji("EmojiGuitar"));

            GuitarUI();

            // The guitar the player holds (art we don't have: an empty object the state shows).
            GameObject body = GameObject.Find("character_base");
            GameObject guitar = Kit.Go("guitar", body.transform, null, false);
            Kit.Set(Object.FindObjectOfType<SCharacterController>(), "guitar", guitar);
            Kit.Set(Object.FindObjectOfType<Inventory.InventoryManager>(),
                "guitar_asset", Resources.Load<ObjectAsset>("ObjectAssets/Tools/Guitar"));
        }

        /// <summary>
        /// The chord panel: a closed canvas with a fading panel that follows the player, the four
        /// chord images (in the selector's order), the selector on its ring and the bar's compass.
        /// </summary>
        static void GuitarUI()
        {
            GameObject root = Kit.Go("GuitarUI");
            Canvas canvas = Kit.Canvas("GuitarCanvas", root.transform);
            GameObject panel = Kit.UI("Panel", canvas.transform);
            panel.AddComponent<CanvasGroup>();
            panel.AddComponent<AlphaTweens>();
            GameObject chords = Kit.UI("Chords", panel.transform);
            foreach (string chord in new[] { "Right", "Up", "Left", "Down" })
            {
                Kit.Image("Chord" + chord, chords.transform);
            }
            GameObject compass = Kit.UI("Compass", panel.transform);
            // The compass line's width is the bar's length on screen (a plain 100).
            GameObject line = Kit.UI("Line", compass.transform);
            ((RectTransform)line.transform).sizeDelta = new Vector2(100f, 4f);
            SGuitarUICompass ui_compass = Kit.Add<SGuitarUICompass>(compass,
                "line_compass", line.transform,
                "guide_compass", Kit.UI("Guide", compass.transform).transform);
            // The selector's ring radius (a plain 50).
            Kit.Add<SGuitarUI>(root,
                "ui_compass", ui_compass,
                "panel_ui", panel,
                "panel_follow_target", panel.AddComponent<SUIFollowTarget>(),
                "parent_chords_ui", chords,
                "chord_selector", Kit.Image("Selector", panel.transform).transform,
                "radius_chord_selector", 50f);
            // The row of the chords played (SGuitarSongDisplay): its arrow, cloned eight times.
            GameObject played = Kit.UI("ChordsPlayed", panel.transform);
            Kit.Add<SGuitarSongDisplay>(played,
                "sprite_chord_arrow", Kit.Image("ChordArrow", played.transform).gameObject,
                "parent_chords", played.transform);
        }
    }
}
