/*
 * Adds a speech bubble to the ghost event, shown while the player stays inside a child
 * SAIPlayerDetection range. On each island change it looks for another ghost on the current
 * island. When one is found, that ghost carries the bubble, and this event's own ghost is neither
 * shown nor hidden. The sentence depends on the player's answer to the question numbered totem_id
 * and on the selected story branch. If the linked ghost is later hidden forever, its bubble is
 * removed and no further text is shown.
 */
using System.Collections.Generic;
using UnityEngine;

public class SGhostEventSpeechBubble : SGhostEvent
{
    [SerializeField]
    private string text_subkey_sentence;
    [SerializeField]
    private string parameter_animation_name;
    [SerializeField]
    private int totem_id = 1;

    SAIPlayerDetection player_detection;

    private bool is_inside;

    /// <summary>
    /// Write-only. Chooses both the question whose answer picks the sentence and the "M&lt;id&gt;"
    /// prefix of the text key.
    /// </summary>
    public int TotemID
    {
        set { totem_id = value; }
    }

    SGhostCharacter other_ghost_in_island;

    /// <summary>
    /// Set by GhostLinkedHideForever and never cleared here, so PlayerEnters does nothing once it
    /// is true.
    /// </summary>
    bool ghost_hidden_forever;

    public override void Start()
    {
        base.Start();
        player_detection = GetComponentInChildren<SAIPlayerDetection>();
        if (player_detection != null)
        {
            player_detection.OnPlayerEntersRange.AddListener(PlayerEnters);
            player_detection.OnPlayerExitsRange.AddListener(PlayerExits);
        }
    }

    protected override void OnIslandChange()
    {
        // Must run before base.OnIslandChange, because the Show and Hide overrides it reaches read
        // other_ghost_in_island.
        other_ghost_in_island = GhostInIsland();
        base.OnIslandChange();
    }

    /// <summary>
    /// Overrides the inherited ShowUI with an empty body, so this event shows no UI through it.
    /// </summary>
    public override void ShowUI()
    {
    }

    public override void Show()
    {
        if (other_ghost_in_island == null)
        {
            base.Show();
        }
    }

    public override void Hide()
    {
        // Guards calls made before CreateGhost, since HideTextGhost would otherwise dereference a
        // null ghost.
        if (ghost == null)
            return;

        if (other_ghost_in_island == null)
        {
            base.Hide();
        }
        // The bubble is hidden whichever ghost carries it.
        HideTextGhost();
    }

    public override void CreateGhost()
    {
        base.CreateGhost();

        // Only a non-empty configured parameter replaces ghost_animation_name.
        if (ghost != null && !string.IsNullOrEmpty(parameter_animation_name))
        {
            ghost_animation_name = parameter_animation_name;
        }
    }

    /// <summary>
    /// Returns the first ghost under the current island that is not this event's own. With
    /// _ignore_bench true, the only way it is called here, ghosts flagged
    /// IgnoreGhostInEventSpeechBubble are skipped. Example: an island holding the own ghost, a
    /// flagged ghost and an unflagged ghost returns the unflagged one.
    /// </summary>
    SGhostCharacter GhostInIsland(bool _ignore_bench = true)
    {
        List<SGhostCharacter> ghost_list = new List<SGhostCharacter>();
        ghost_list.AddRange(Singleton.Instance.CharacterManager.CurrentIsland.GetComponentsInChildren<SGhostCharacter>());

        for (int i = 0; i < ghost_list.Count; i++)
        {
            if (ghost_list[i] != ghost)
            {
                if (_ignore_bench) {
                    if (!ghost_list[i].IgnoreGhostInEventSpeechBubble)
                    {
                        return ghost_list[i];
                    }
                }
                else
                {
                    return ghost_list[i];
                }
            }
        }

        return null;
    }

    void PlayerEnters()
    {
        // is_inside keeps repeated enter events from showing the text again until the player has
        // exited.
        if (!is_inside && !ghost_hidden_forever)
        {
            is_inside = true;

            
            // Stays "Error" when no QA data exists for totem_id.
            string text_sentence = "Error";
            
            QAData data_totem_choice = Singleton.Instance.QAManager.GetQADataWithQuestion(totem_id);
            if (data_totem_choice != null)
            {
                // Answers 1 to 3 overwrite the serialized subkey with sentence1 to sentence3. Any
                // other answer keeps whatever subkey the field already holds.
                switch (data_totem_choice.answer)
                {
                    case 1:
                        text_subkey_sentence = "sentence1";
                        break;
                    case 2:
                        text_subkey_sentence = "sentence2";
                        break;
                    case 3:
                        text_subkey_sentence = "sentence3";
                        break;
                }
                
                switch (Singleton.Instance.QABranchManager.branch_selected)
                {
                    case SQABranchManager.BRANCHTYPE.SOLO:
                        // Example: totem_id 1 on the SOLO branch with answer 2 requests table
                        // "ghost_sentences_solo", key "M1_GHOST_EVENTS_SENTENCES", subkey
                        // "sentence2".
                        text_sentence = Singleton.Instance.TextManager.GetText("ghost_sentences_solo", "M" + (totem_id).ToString() + "_GHOST_EVENTS_SENTENCES", text_subkey_sentence);
                        break;
                    case SQABranchManager.BRANCHTYPE.HEARTBROKEN:
                        text_sentence = Singleton.Instance.TextManager.GetText("ghost_sentences_heartbroken", "M" + (totem_id).ToString() + "_GHOST_EVENTS_SENTENCES", text_subkey_sentence);
                        break;
                    case SQABranchManager.BRANCHTYPE.COUPLE:
                        text_sentence = Singleton.Instance.TextManager.GetText("ghost_sentences_couple", "M" + (totem_id).ToString() + "_GHOST_EVENTS_SENTENCES", text_subkey_sentence);
                        break;
                    case SQABranchManager.BRANCHTYPE.NONE:

                        text_sentence = "branch is none.";
                        break;
               }
            }

            if (other_ghost_in_island != null)
            {
                // The bubble is placed at a fixed height of 1.7 above the other ghost.
                Singleton.Instance.SpeechBubbleManager.ShowTextFixedHeight(text_sentence, other_ghost_in_island.gameObject, 1.7f, SSpeechBubble.COLOR_BUBBLE.WHITE, false, false);
                // Ties this event to the speaking ghost, so that ghost's permanent hiding ends
                // this event's text.
                other_ghost_in_island.OnGhostHideForever.AddListener(GhostLinkedHideForever);
            }
            else
            {
				Singleton.Instance.SpeechBubbleManager.ShowTextFixedHeight(text_sentence, ghost.gameObject, 1.7f, SSpeechBubble.COLOR_BUBBLE.WHITE, false, false);
            }
        }
    }

    void PlayerExits()
    {
        // An exit without a matching enter does nothing.
        if (is_inside)
        {
            is_inside = false;

			HideTextGhost();
        }
    }

	void HideTextGhost()
    {
        if (other_ghost_in_island != null)
        {
            Singleton.Instance.SpeechBubbleManager.HideText(other_ghost_in_island.gameObject);
        }
        else
        {
            Singleton.Instance.SpeechBubbleManager.HideText(ghost.gameObject);
        }
    }

    void GhostLinkedHideForever()
    {
        if (other_ghost_in_island != null)
        {
            Singleton.Instance.SpeechBubbleManager.HideText(other_ghost_in_island.gameObject);
        }

        // Blocks every later PlayerEnters call.
        ghost_hidden_forever = true;
    }
}
