// The game scene's parts for the mirror stage and the ending: the mirror character prefab that
// SMirrorManager instantiates as the player's mirrored twin, the instruction system that walks the
// twin (SMirrorInstructionSystem), the white flash (SUIFlashManager) that hides the jump to the
// stage's start points, the two final questions (SUIFinalDecision: the final bench's and the
// dock's), and the end of the player's astonished look (the state's SABInquisitionAstonished) that
// gives control back after the flash, and the end of the touch through the mirror (the player's and
// the twin's SABTouchMirror). The stage itself (SMirrorPuzzle with its triggers, the final
// bench, the dock with IODockObjectFinalDecision, the lover's boat) is a level object. The credits
// that the dock's decision starts are in GameScene.Ghost.cs.
using UnityEngine;
using UnityEngine.UI;

namespace Start
{
    public static partial class GameScene
    {
        static partial void EndingParts()
        {
            // The astonished clip is art we don't have: 4 s, so that the player moves again as
            // the white flash of the mirror stage (1 s in, 3 s white, 1 s out) has faded.
            Kit.Add<StateExitClip>(GameObject.Find("character_base"),
                "trigger", "InquisitionAstonished",
                "layer", "InquisitionAstonished",
                "clip_length", 4f,
                "behaviour", ScriptableObject.CreateInstance<SABInquisitionAstonished>());
            // The mirror stage's touch clip (art we don't have: 2 s), the player's and the twin's
            // (MirrorCharacter): its end hands both back (SABTouchMirror).
            TouchClip(GameObject.Find("character_base"), "Touch");
            Kit.Set(GameObject.Find("MirrorManager").GetComponent<SMirrorManager>(),
                "prefab_mirror_character", Host.Asset(() => MirrorCharacter().gameObject));
            Kit.Add<SMirrorInstructionSystem>(Kit.Go("MirrorInstructionSystem"));
            MirrorPrompts();
            Flash();
            FinalDecision("UIFinalDecisionBench", SUIFinalDecision.TYPE_FINAL_DECISION.BENCH, "final_bench_question");
            FinalDecision("UIFinalDecisionBoat", SUIFinalDecision.TYPE_FINAL_DECISION.BOAT, "final_boat_question");
        }

        /// <summary>The touch clip's end on a character's animator, once its bool is set.</summary>
        static void TouchClip(GameObject _body, string _bool)
        {
            Kit.Set(_body.AddComponent<StateExitClip>(), "trigger", _bool, "is_bool", true, "layer", "MirrorInteraction",
                "clip_length", 2f, "behaviour", ScriptableObject.CreateInstance<SABTouchMirror>());
        }

        /// <summary>
        /// The mirror character, as the player's prefab holds a character (PlayerPrefab) but not the
        /// main one: no camera, no managers of the player's own (swim boost, steps, box relocation),
        /// and its own meshes for the lover's gender, which the mirror manager switches.
        /// </summary>
        static SCharacterManager MirrorCharacter()
        {
            // The body's scripts sit on the root, ahead of the manager: the manager's Start puts a
            // character that is not the main one into the NORMAL state at once, which uses what the
            // controller's Start takes (its rigidbody and detectors), so the controller starts first.
            GameObject root = new GameObject("MirrorCharacter");
            root.layer = LayerMask.NameToLayer("Character");
            root.AddComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeRotation;
            root.AddComponent<Animator>().runtimeAnimatorController = PlayerPrefab.AnimatorController();
            root.AddComponent<SAnimatorHashIds>();
            root.AddComponent<SAnimatorManager>();
            root.AddComponent<SPlayerEventManager>();
            // The wall capsule, found by name.
            GameObject walls = Kit.Go("character_base", root.transform);
            walls.layer = root.layer;
            walls.AddComponent<CapsuleCollider>().radius = 0.265f;
            GameObject mesh = Kit.Go("character_01", root.transform);
            mesh.AddComponent<SkinnedMeshRenderer>();
            GameObject male = Kit.Go("male", mesh.transform);
            GameObject female = Kit.Go("female", mesh.transform);
            GameObject nonbinary = Kit.Go("nonbinary", mesh.transform);
            // Each body's mesh, with its material (art we don't have: blank), which the character
            // selection tints and swaps.
            foreach (GameObject gender in new[] { male, female, nonbinary })
            {
                Kit.Go("body", gender.transform).AddComponent<SkinnedMeshRenderer>().sharedMaterial =
                    Resources.Load<Material>("CharacterMaterials/character_" + gender.name + "_variant_01");
            }
            Kit.Go("HandBone", mesh.transform, "HandBone");
            Kit.Go("HandBoneLeft", mesh.transform, "HandBoneLeft");
            Kit.Go("HeavyItem", mesh.transform, "HeavyItem");
            GameObject floor = Kit.Go("FloorCollider", root.transform);
            floor.layer = root.layer;
            SphereCollider floor_sphere = floor.AddComponent<SphereCollider>();
            floor_sphere.radius = 0.25f;
            floor_sphere.center = new Vector3(0f, 0.25f, 0f);
            // Its reach, which the stage's end trigger counts (tag PlayerInteraction), with the
            // world interaction that objects in reach tell of it.
            foreach (string reach in new[] { "RadiusColliderOver", "PlayerInteraction" })
            {
                GameObject go = Kit.Go(reach, root.transform, reach);
                go.layer = LayerMask.NameToLayer("TriggerCollider");
                go.AddComponent<SphereCollider>().isTrigger = true;
            }
            root.transform.Find("PlayerInteraction").gameObject.AddComponent<SWorldInteraction>();
            Kit.Add<SObjectPlacement>(Kit.Go("ObjectPlacement", root.transform));
            Kit.Add<SCharacterSpeedController>(Kit.Go("SpeedController", root.transform));
            Kit.Add<SFastClimbAimPull>(Kit.Go("FastClimbAimPull", root.transform));
            Kit.Add<SLevelDetector>(root);
            Kit.Add<SEquipObjectManager>(root);
            Kit.Add<SCharacterController>(root, "rotation_speed", 9f);
            TouchClip(root, "MirrorTouch");
            return Kit.Add<SCharacterManager>(root,
                "is_main_character", false,
                "player_follow", root.transform,
                "male_go", male,
                "female_go", female,
                "nonbinary_go", nonbinary);
        }

        /// <summary>
        /// The twin's prompts: a second interaction canvas (UIManager, as the mirror's UI), with a
        /// prompt of every kind, which objects in the twin's reach hide (it never shows them).
        /// </summary>
        static void MirrorPrompts()
        {
            Canvas canvas = Kit.Canvas("MirrorUIManager");
            Transform panel = Kit.UI("InteractPanel", canvas.transform).transform;
            foreach (TYPE_UI_INTERACT type in System.Enum.GetValues(typeof(TYPE_UI_INTERACT)))
            {
                GameObject prompt = Kit.UI("Prompt" + type, panel);
                prompt.AddComponent<CanvasGroup>();
                prompt.AddComponent<Animator>();
                Kit.Image("ButtonIcon", prompt.transform);
                Kit.Image("FillRing", prompt.transform).type = Image.Type.Filled;
                Kit.Add<SInteractButton>(prompt, "my_type_interact", type);
                prompt.AddComponent<SoloFilledButton>();
            }
            Kit.Add<UIManager>(canvas.gameObject, "is_mirror_UI", true);
        }

        /// <summary>The white flash: a full-screen panel that fades (its canvas starts hidden).</summary>
        static void Flash()
        {
            GameObject go = Kit.Go("FlashManager");
            Canvas canvas = Kit.Canvas("FlashCanvas", go.transform);
            GameObject panel = Kit.Image("FlashPanel", canvas.transform).gameObject;
            panel.AddComponent<CanvasGroup>();
            panel.AddComponent<AlphaTweens>();
            Kit.Add<SUIFlashManager>(go, "canvas_go", canvas.gameObject);
        }

        /// <summary>
        /// A final question: the panel that fades, the question over the twin and the answers over
        /// the player (the answers fade in after the question), each a hold-to-fill button
        /// (yes: Y or 1, no: X or 2).
        /// </summary>
        static void FinalDecision(string _name, SUIFinalDecision.TYPE_FINAL_DECISION _type, string _question_key)
        {
            GameObject go = Kit.Go(_name);
            Canvas canvas = Kit.Canvas(_name + "Canvas", go.transform);
            GameObject panel = Kit.UI("QuestionPanel", canvas.transform);
            panel.AddComponent<CanvasGroup>();
            panel.AddComponent<AlphaTweens>();
            GameObject question = Kit.UI("Question", panel.transform);
            Kit.Add<STextListenerLocalizator>(Kit.Text("QuestionText", question.transform).gameObject, "type", "ui", "key", _question_key);
            GameObject answers = Kit.UI("Answers", panel.transform);
            answers.AddComponent<CanvasGroup>();
            answers.AddComponent<AlphaTweens>();
            Kit.Add<SUIFinalDecision>(go,
                "my_type", _type,
                "panel_ui", panel,
                "question_ui", question.AddComponent<SUIFollowTarget>(),
                "answer_ui", answers.AddComponent<SUIFollowTarget>(),
                "button_negative", Answer("ButtonNo", "no", answers.transform),
                "button_positive", Answer("ButtonYes", "yes", answers.transform));
        }
    }
}
