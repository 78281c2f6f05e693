// The game scene's interaction prompts: UIManager (GameScene.HUD) finds its prompts through the
// SInteractButton children of its canvas, one per TYPE_UI_INTERACT, each a SoloFilledButton with its
// canvas group, animator ("Blob", "Complete"), the button's icon (by the input type) and the filled
// ring that a hold fills. Here the pick prompt (resources and documents) and the plain one (e.g. a
// broken object's part); other areas add the prompts of their own objects with Prompt().
using UnityEngine;
using UnityEngine.UI;

namespace Start
{
    public static partial class GameScene
    {
        static partial void InteractionParts()
        {
            Prompt(TYPE_UI_INTERACT.PICK);
            Prompt(TYPE_UI_INTERACT.NORMAL);
            // The sprite that empty inventory and quick-equip slots show.
            GameObject.Find("UIManager").GetComponent<UIManager>().empty =
                Sprite.Create(new Texture2D(2, 2), new Rect(0, 0, 2, 2), new Vector2(0.5f, 0.5f));
        }

        /// <summary>A prompt of the given kind on the interaction canvas (before the scene wakes).</summary>
        public static SoloFilledButton Prompt(TYPE_UI_INTERACT _type)
        {
            Transform panel = GameObject.Find("UIManager").transform.GetChild(0);
            GameObject prompt = Kit.UI("Prompt" + _type, panel);
            prompt.AddComponent<CanvasGroup>();
            prompt.AddComponent<Animator>();
            // The button to hold: the mouse's click, or the pad's A (UIManager starts the hold on
            // either, by the input type); blank sprites named after them.
            Kit.Add<SUIChangeImageSpriteByInput>(Kit.Image("ButtonIcon", prompt.transform).gameObject,
                "sprite_keyboard", new Sprite { name = "button_click" },
                "sprite_gamepad", new Sprite { name = "button_a" });
            Image ring = Kit.Image("FillRing", prompt.transform);
            ring.type = Image.Type.Filled;
            Kit.Add<SInteractButton>(prompt, "my_type_interact", _type);
            return Kit.Add<SoloFilledButton>(prompt);
        }
    }
}
