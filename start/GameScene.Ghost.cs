// The game scene's parts for the story's ghosts and benches: the instruction system that walks the
// player to a sit point, the lover's ghost generator (its models, each with its close-range trigger,
// and the first totem's birth sphere registered as prefabs under Resources "GhostModels/..."), the
// benches' question panel (SUIBenchQuestion), the emojis (SEmojiManager, with the emoji assets
// registered under Resources "Emojis/...") and what the pooled speech bubbles (GameScene.Pause) need
// to show texts and emojis; the credits (SCreditsManager: the in-game credits built from the
// "credits" texts, then the roll-up that ends in the main menu).
using UnityEngine;
using UnityEngine.UI;

namespace Start
{
    public static partial class GameScene
    {
        static partial void GhostParts()
        {
            Kit.Add<SCharacterInstructionSystem>(Kit.Go("CharacterInstructionSystem"));
            Kit.Add<SGhostGenerator>(Kit.Go("GhostGenerator"));
            // The achievements, which the partner events and the beach bench count into; the manager
            // keeps itself across scenes.
            Kit.Add<SAchievementsManager>(Kit.Go("AchievementsManager"));
            foreach (string model in new[] { "male_prefab", "female_prefab", "nonbinary_prefab" })
            {
                Resources.Register("GhostModels/" + model, () => Host.Asset(() => GhostModel(model)));
            }
            // The sphere the first totem's ghost is born in: its animator and its glowing shell.
            Resources.Register("GhostModels/birth_sphere", () => Host.Asset(() =>
            {
                GameObject sphere = new GameObject("birth_sphere");
                sphere.AddComponent<Animator>();
                Kit.Go("sphere", sphere.transform).AddComponent<MeshRenderer>().sharedMaterial = new Material((Shader)null);
                return sphere;
            }));
            BenchQuestion();
            GameObject emojis = Kit.Go("EmojiManager");
            Kit.Canvas("EmojiCanvas", emojis.transform);
            Kit.Add<SEmojiManager>(emojis);
            // The emojis that the game's code names (the guitar's in GameScene.Guitar; the partner
            // sequences name theirs in the level).
            foreach (string emoji in new[] { "Happy", "Scared", "Flamenco", "House", "Sad", "Love" })
            {
                Resources.Register("Emojis/" + emoji, () => Emoji(emoji));
            }
            foreach (string bubble in new[] { "SpeechBubbleWHITE", "SpeechBubbleBLACK" })
            {
                BubbleParts(GameObject.Find(bubble));
            }
            Credits();
        }

        /// <summary>
        /// The credits: the in-game panel (its lines are the prefabs "Credits/InGame/Category" and
        /// "Name", each a Text), and the roll-up: a background that fades in and a panel that rises
        /// until it reaches the final marker.
        /// </summary>
        static void Credits()
        {
            foreach (string line in new[] { "Category", "Name" })
            {
                Resources.Register("Credits/InGame/" + line, () => Host.Asset(() => Kit.Text(line, null).gameObject));
            }
            GameObject go = Kit.Go("CreditsManager");
            Canvas canvas = Kit.Canvas("CreditsCanvas", go.transform);
            Kit.UI("InGameCreditsPanel", canvas.transform).AddComponent<CanvasGroup>();
            GameObject rollup = Kit.UI("RollUpCredits", canvas.transform, false);
            GameObject background = Kit.UI("RollUpCreditsBackground", rollup.transform);
            background.AddComponent<CanvasGroup>();
            GameObject panel = Kit.UI("RollUpCreditsPanel", background.transform);
            // The roll rises one screen height (1080, the reference height) above its start.
            Kit.UI("FinalTransform", panel.transform).GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, 1080f);
            Kit.Add<SCreditsManager>(go, "credits_font", Resources.Load<Font>("Fonts/credits"));
        }

        /// <summary>An emoji asset (its sprite is missing art: blank).</summary>
        static SEnumEmoji Emoji(string _id)
        {
            SEnumEmoji emoji = ScriptableObject.CreateInstance<SEnumEmoji>();
            emoji.name = _id;
            emoji.ID_NAME = _id;
            return emoji;
        }

        /// <summary>
        /// A pooled bubble's fade, its following of the speaker, its emoji image and the row of
        /// emoji images (one template that the bubble copies).
        /// </summary>
        static void BubbleParts(GameObject _bubble)
        {
            _bubble.AddComponent<AlphaTweens>();
            _bubble.AddComponent<SUIFollowTarget>();
            Kit.UI("ImageEmoji", _bubble.transform).AddComponent<Image>().tag = "ImageEmoji";
            GameObject row = Kit.UI("ListEmojis", _bubble.transform);
            row.AddComponent<HorizontalLayoutGroup>();
            Kit.UI("Emoji", row.transform).AddComponent<Image>();
            Kit.Set(_bubble.GetComponent<SSpeechBubble>(), "parent_list_emojis", row.transform);
        }

        /// <summary>A ghost model: its animator with its animation events' linker, the scale animator that appears and fades it, its aura, level detector and mesh.</summary>
        static GameObject GhostModel(string _name)
        {
            GameObject ghost = new GameObject(_name);
            ghost.AddComponent<Animator>();
            ghost.AddComponent<SAnimationEventLinker>();
            Kit.Go("scale", ghost.transform).AddComponent<Animator>();
            Kit.Go("woman_fade_system", ghost.transform).AddComponent<ParticleSystem>();
            ghost.AddComponent<SLevelDetector>();
            Kit.Go("Character", ghost.transform).AddComponent<SkinnedMeshRenderer>().sharedMaterial =
                Resources.Load<Material>("GhostModels/Materials/character_" + _name.Replace("_prefab", ""));
            // Its close range (1.5 round it): the player coming in and going out tells the ghost, which
            // hands it on to the partner sequence's running action (e.g. one waiting for the player).
            SGhostCharacter character = ghost.AddComponent<SGhostCharacter>();
            GameObject close = Kit.Go("CloseRange", ghost.transform);
            SphereCollider range = close.AddComponent<SphereCollider>();
            range.isTrigger = true;
            range.radius = 1.5f;
            SBasicTrigger trigger = close.AddComponent<SBasicTrigger>();
            trigger.OnTriggerEnterEvent.AddListener(character.PlayerEnterCloseRange);
            trigger.OnTriggerExitEvent.AddListener(character.PlayerExitCloseRange);
            return ghost;
        }

        /// <summary>
        /// The bench question: a panel that fades, the question over the bench and the answers over
        /// the player, each a hold-to-fill button (stay seated: Y or 1, reset: X or 2).
        /// </summary>
        static void BenchQuestion()
        {
            GameObject go = Kit.Go("UIBenchQuestions");
            Canvas canvas = Kit.Canvas("BenchQuestionCanvas", go.transform);
            GameObject panel = Kit.UI("QuestionPanel", canvas.transform);
            panel.AddComponent<CanvasGroup>();
            panel.AddComponent<AlphaTweens>();
            GameObject question = Kit.UI("Question", panel.transform);
            Kit.Add<STextListenerLocalizator>(Kit.Text("QuestionText", question.transform).gameObject, "type", "ui", "key", "bench_question");
            GameObject answers = Kit.UI("Answers", panel.transform);
            Kit.Add<SUIBenchQuestion>(go,
                "panel_ui", panel,
                "question_ui", question.AddComponent<SUIFollowTarget>(),
                "answer_ui", answers.AddComponent<SUIFollowTarget>(),
                "button_negative", Answer("ButtonSit", "bench_sit", answers.transform),
                "button_positive", Answer("ButtonReset", "bench_reset", answers.transform));
        }
    }
}
