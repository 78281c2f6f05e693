// The game scene's story parts for the guardians and totems: the conversation panel
// (SUIConversation) that shows a guardian's or an NPC's lines one by one, the prompts of the
// "questions" and "talk" objects, the totems' question UI (SQAUIManager) and the love meter
// (SDecisionManager, with its panel SUiLovemeter). The instruction system that turns the player toward whoever talks comes with
// the ghosts' parts (GameScene.Ghost.cs). Guardians, NPCs and totems are level objects (set up on an
// island by a test or a level).
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Start
{
    public static partial class GameScene
    {
        static partial void GuardianParts()
        {
            Prompt(TYPE_UI_INTERACT.QUESTIONS);
            Prompt(TYPE_UI_INTERACT.TALK);
            Conversation();
            QuestionsUI();
            // The love meter (starts at its default 50 and broadcasts once the islands are loaded).
            Kit.Add<SDecisionManager>(Kit.Go("DecisionManager"));
            LoveMeterUI();
        }

        /// <summary>
        /// The love meter's panel (SUiLovemeter): the bar with its mark and value, and its debug
        /// field with the plus and minus buttons that move the meter by the typed amount (the
        /// game's only caller of SDecisionManager.ManageDecision).
        /// </summary>
        static void LoveMeterUI()
        {
            GameObject root = Kit.Go("UILoveMeter");
            Canvas canvas = Kit.Canvas("LoveMeterCanvas", root.transform);
            GameObject bar = Kit.UI("LoveMeterBar", canvas.transform);
            Image mark = Kit.Image("LoveMeterMark", bar.transform);
            Text value = Kit.Text("LoveMeterValue", bar.transform);
            GameObject buttons = Kit.UI("LoveMeterButtons", canvas.transform);
            GameObject field_go = Kit.UI("LoveMeterField", buttons.transform);
            Kit.Text("LoveMeterFieldText", field_go.transform);
            InputField field = Kit.Add<InputField>(field_go, "m_TextComponent", field_go.GetComponentInChildren<Text>());
            Button plus = Kit.Button("LoveMeterPlus", buttons.transform, "+");
            Button minus = Kit.Button("LoveMeterMinus", buttons.transform, "-");
            SUiLovemeter meter = Kit.Add<SUiLovemeter>(root,
                "love_meter_mark", mark,
                "love_meter_mark_text", value,
                "panel_bar", bar,
                "panel_button", buttons);
            // The buttons' persistent calls hand the field to the meter.
            plus.onClick.AddListener(() => meter.DecisionManagerDebugPlus(field));
            minus.onClick.AddListener(() => meter.DecisionManagerDebugMinus(field));
        }

        /// <summary>
        /// The totems' question UI (SQAUIManager): the question bubble that follows the totem and the
        /// answers panel with the three answer bubbles (each with the ring its hold fills) and the
        /// tweet bubble. Both panels start hidden (alpha 0).
        /// </summary>
        static void QuestionsUI()
        {
            GameObject root = Kit.Go("QAUIManager");
            Canvas canvas = Kit.Canvas("QACanvas", root.transform);
            GameObject question = Kit.UI("PanelQuestion", canvas.transform);
            question.AddComponent<CanvasGroup>().alpha = 0f;
            AlphaTweens panel_question = question.AddComponent<AlphaTweens>();
            GameObject question_bubble = Bubble("QuestionBubble", question.transform);
            question_bubble.AddComponent<SUIFollowTarget>();
            GameObject answers = Kit.UI("PanelAnswers", canvas.transform);
            answers.AddComponent<CanvasGroup>().alpha = 0f;
            AlphaTweens panel_answers = answers.AddComponent<AlphaTweens>();
            Kit.Add<SQAUIManager>(root,
                "speechbubbleY", Answer("AnswerY", answers.transform),
                "speechbubbleX", Answer("AnswerX", answers.transform),
                "speechbubbleA", Answer("AnswerA", answers.transform),
                "speechbubbleTwitter", Answer("AnswerTwitter", answers.transform),
                "question_textbox", question_bubble.GetComponentInChildren<Text>(),
                "panel_question", panel_question,
                "panel_answers", panel_answers);
        }

        /// <summary>A speech bubble: background, text and emoji image.</summary>
        static GameObject Bubble(string _name, Transform _parent)
        {
            GameObject bubble = Kit.UI(_name, _parent);
            bubble.AddComponent<Image>();
            Kit.Text(_name + "Text", bubble.transform);
            Kit.UI("ImageEmoji", bubble.transform).AddComponent<Image>().tag = "ImageEmoji";
            bubble.AddComponent<SSpeechBubble>();
            return bubble;
        }

        /// <summary>An answer bubble that fades on its own, with the hold-to-answer button and its ring.</summary>
        static SSpeechBubble Answer(string _name, Transform _parent)
        {
            GameObject bubble = Bubble(_name, _parent);
            bubble.AddComponent<CanvasGroup>();
            bubble.AddComponent<AlphaTweens>();
            bubble.AddComponent<Animator>();
            GameObject button = Kit.UI("Button", bubble.transform);
            Kit.Image("FillRing", button.transform).type = Image.Type.Filled;
            button.AddComponent<SoloFilledButton>();
            return bubble.GetComponent<SSpeechBubble>();
        }

        /// <summary>
        /// The conversation canvas: the outer panel (faded in, then out after the last line) and the
        /// sentence panel that fades each line, with its Text. No speech bubble follows the speaker.
        /// </summary>
        static void Conversation()
        {
            GameObject root = Kit.Go("UIConversation");
            Canvas canvas = Kit.Canvas("ConversationCanvas", root.transform);
            GameObject panel = Kit.UI("PanelConversations", canvas.transform);
            panel.AddComponent<CanvasGroup>();
            panel.AddComponent<AlphaTweens>();
            GameObject sentences = Kit.UI("PanelSentences", panel.transform);
            sentences.AddComponent<CanvasGroup>();
            sentences.AddComponent<AlphaTweens>();
            Kit.Text("ConversationSentence", sentences.transform);
            Kit.Add<SUIConversation>(root,
                "panel_conversations", panel,
                "panel_sentences_text", sentences);
        }
    }
}
