/*
 * Routes show and hide requests for a target object to two pools of ten bubbles each, one white
 * and one black. The pools are cloned in Start from template bubbles found under this object in
 * Awake. Each show call reuses the bubble already linked to the target in the requested colour,
 * force-hiding it first, or takes one from that colour's pool. It then starts the bubble and adds
 * it to active_speechbubbles. Bubbles leave that list through RemoveSpeechFromActiveList when they
 * finish or are force-hidden, and the hide methods also remove them directly. Awake registers this
 * manager on Singleton so bubbles can call back, and Start must run before any show call.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;


public class SSpeechBubbleManager : SUIBaseScreen {

	private PoolManager<SSpeechBubble> pool_speech_bubbles_white = new PoolManager<SSpeechBubble>();
	private PoolManager<SSpeechBubble> pool_speech_bubbles_black = new PoolManager<SSpeechBubble>();

	/// <summary>
	/// Bubbles currently shown. The _hide_all_except_this option deactivates them, and
	/// ShowAllHiddenSpeechBubbles reactivates them.
	/// </summary>
	private List<SSpeechBubble> active_speechbubbles = new List<SSpeechBubble>();

	private SSpeechBubble speech_bubble_white;
	private SSpeechBubble speech_bubble_black;

	private string text_showed;

	[SerializeField]
	private GameObject go_show_UI;
	private List<string> list_string;

	/// <summary>
	/// The manager is registered first so that bubbles waking afterwards can reach it. If several
	/// child bubbles share a colour, the last one found becomes that colour's template.
	/// </summary>
	void Awake() {
		Singleton.Instance.SpeechBubbleManager = this;

		Initialize();

		ActivateAndDeactivateCanvas();

		SSpeechBubble[] l_speech_bubbles = GetComponentsInChildren<SSpeechBubble>(true);

		for (int i = 0; i < l_speech_bubbles.Length; i++) {
			if (l_speech_bubbles[i].ColorBubble == SSpeechBubble.COLOR_BUBBLE.BLACK) {
				speech_bubble_black = l_speech_bubbles[i];
			} else if (l_speech_bubbles[i].ColorBubble == SSpeechBubble.COLOR_BUBBLE.WHITE) {
				speech_bubble_white = l_speech_bubbles[i];
			}
		}
	}

	void Start() {
		InitializePoolSpeechBubbles();
	}

	/// <summary>
	/// Each clone is left active with alpha 0, so it is present but invisible until shown. The
	/// template is then destroyed so it never enters a pool.
	/// </summary>
	private void InitializePoolSpeechBubbles() {
		pool_speech_bubbles_white.ClearAll();

		for (int i = 0; i < 10; i++) {
			GameObject l_go = GameObject.Instantiate(speech_bubble_white.gameObject);
			l_go.transform.SetParent(speech_bubble_white.transform.parent);
			pool_speech_bubbles_white.Add(l_go.GetComponent<SSpeechBubble>());
			l_go.GetComponent<SSpeechBubble>().GetComponent<CanvasGroup>().alpha = 0.0f;
			// The scale is reset because SetParent keeps world scale by default.
			l_go.GetComponent<RectTransform>().localScale = Vector3.one;
			l_go.SetActive(true);
		}

		Destroy(speech_bubble_white.gameObject);

		pool_speech_bubbles_black.ClearAll();

		for (int i = 0; i < 10; i++) {
			GameObject l_go = GameObject.Instantiate(speech_bubble_black.gameObject);
			l_go.transform.SetParent(speech_bubble_black.transform.parent);
			pool_speech_bubbles_black.Add(l_go.GetComponent<SSpeechBubble>());
			l_go.GetComponent<SSpeechBubble>().GetComponent<CanvasGroup>().alpha = 0.0f;
			l_go.GetComponent<RectTransform>().localScale = Vector3.one;
			l_go.SetActive(true);
		}

		Destroy(speech_bubble_black.gameObject);
	}

	void Update () {
		if (Singleton.Instance.GodModeManager.IsGodMode) {
		}
	}

	/// <summary>
	/// With _hide_all_except_this, the GameObjects of all listed bubbles are deactivated but stay
	/// in the list, and canvas_script is enabled so the new bubble is drawn.
	/// </summary>
	public void ShowText(string _text, GameObject _go_target, SSpeechBubble.COLOR_BUBBLE _color = SSpeechBubble.COLOR_BUBBLE.WHITE, bool _hide_after_show = true, bool _hide_all_except_this = false) {
		canvas_go.SetActive(true);

		if (_hide_all_except_this) {
			for (int i = 0; i < active_speechbubbles.Count; i++) {
				active_speechbubbles[i].gameObject.SetActive(false);
			}

			canvas_script.enabled = true;
		}

		if (_color == SSpeechBubble.COLOR_BUBBLE.WHITE) {
			SSpeechBubble l_sb = GetBubbleUsedByGameobject(_go_target, SSpeechBubble.COLOR_BUBBLE.WHITE);
			if (l_sb != null) {
				// ForceHide already calls RemoveSpeechFromActiveList. The Remove and Add calls
				// then keep a single entry for this bubble at the end of the list.
				l_sb.ForceHide();
				active_speechbubbles.Remove(l_sb);

				l_sb.StartLogicShowText(_text, _go_target, _hide_after_show);
				active_speechbubbles.Add(l_sb);
			} else {
				SSpeechBubble l_new_one = pool_speech_bubbles_white.InstantiateObject(Vector3.zero, Quaternion.identity);
				l_new_one.StartLogicShowText(_text, _go_target, _hide_after_show);
				active_speechbubbles.Add(l_new_one);
			}
		} else {
			SSpeechBubble l_sb = GetBubbleUsedByGameobject(_go_target, SSpeechBubble.COLOR_BUBBLE.BLACK);
			if (l_sb != null) {
				l_sb.ForceHide();
				l_sb.StartLogicShowText(_text, _go_target, true);
				active_speechbubbles.Add(l_sb);
			} else {
				SSpeechBubble l_new_one = pool_speech_bubbles_black.InstantiateObject(Vector3.zero, Quaternion.identity);
				l_new_one.StartLogicShowText(_text, _go_target, true);
				active_speechbubbles.Add(l_new_one);
			}
		}
	}

	public void ShowTextFixedHeight(string _text, GameObject _go_target, float _height_offset, SSpeechBubble.COLOR_BUBBLE _color = SSpeechBubble.COLOR_BUBBLE.WHITE, bool _hide_after_show = true, bool _hide_all_except_this = false) {
		canvas_go.SetActive(true);

		if (_hide_all_except_this) {
			for (int i = 0; i < active_speechbubbles.Count; i++) {
				active_speechbubbles[i].gameObject.SetActive(false);
			}

			canvas_script.enabled = true;
		}

		if (_color == SSpeechBubble.COLOR_BUBBLE.WHITE) {
			SSpeechBubble l_sb = GetBubbleUsedByGameobject(_go_target, SSpeechBubble.COLOR_BUBBLE.WHITE);
			if (l_sb != null) {
				l_sb.ForceHide();
				l_sb.StartLogicShowTextFixedHieghtOffset(_text, _go_target, _height_offset, _hide_after_show);
				active_speechbubbles.Add(l_sb);
			} else {
				SSpeechBubble l_new_one = pool_speech_bubbles_white.InstantiateObject(Vector3.zero, Quaternion.identity);
				l_new_one.StartLogicShowTextFixedHieghtOffset(_text, _go_target, _height_offset, _hide_after_show);
				active_speechbubbles.Add(l_new_one);
			}
		} else {
			SSpeechBubble l_sb = GetBubbleUsedByGameobject(_go_target, SSpeechBubble.COLOR_BUBBLE.BLACK);
			if (l_sb != null) {
				l_sb.ForceHide();
				l_sb.StartLogicShowTextFixedHieghtOffset(_text, _go_target, _height_offset, _hide_after_show);
				active_speechbubbles.Add(l_sb);
			} else {
				SSpeechBubble l_new_one = pool_speech_bubbles_black.InstantiateObject(Vector3.zero, Quaternion.identity);
				// This branch uses the fixed height placement with the height offset and honours
				// _hide_after_show.
				l_new_one.StartLogicShowTextFixedHieghtOffset(_text, _go_target, _height_offset, _hide_after_show);
				active_speechbubbles.Add(l_new_one);
			}
		}
	}

	/// <summary>
	/// Wraps a single emoji name in a list. _hide_all_except_this keeps its default of false.
	/// </summary>
	public void ShowEmoji(string _type_emoji, GameObject _go_target, SSpeechBubble.COLOR_BUBBLE _color = SSpeechBubble.COLOR_BUBBLE.WHITE, bool _is_static = false) {
		List<string> l_list = new List<string>();
		l_list.Add(_type_emoji);

		ShowListEmoji(l_list, _go_target, _color, _is_static);
	}

	public void ShowEmojiSentence(SEmojiSentence _sentence, GameObject _go_target, SSpeechBubble.COLOR_BUBBLE _color = SSpeechBubble.COLOR_BUBBLE.WHITE, bool _is_static = false) {
		ShowListEmoji(_sentence.ListStringSentence, _go_target, _color, _is_static);
	}

	/// <summary>
	/// Unlike the text methods, this also force-hides the target's bubble of the other colour, so a
	/// target never shows a white and a black emoji bubble together.
	/// </summary>
	public void ShowListEmoji(List<string> _list_emojis_type, GameObject _go_target, SSpeechBubble.COLOR_BUBBLE _color = SSpeechBubble.COLOR_BUBBLE.WHITE, bool _is_static = false, bool _hide_all_except_this = false) {
		canvas_go.SetActive(true);

		if (_hide_all_except_this) {
			for (int i = 0; i < active_speechbubbles.Count; i++) {
				active_speechbubbles[i].gameObject.SetActive(false);
			}

			canvas_script.enabled = true;
		}

		if (_color == SSpeechBubble.COLOR_BUBBLE.WHITE) {
			SSpeechBubble l_sb = GetBubbleUsedByGameobject(_go_target, SSpeechBubble.COLOR_BUBBLE.WHITE);
			SSpeechBubble l_sb_other_color = GetBubbleUsedByGameobject(_go_target, SSpeechBubble.COLOR_BUBBLE.BLACK);

			if (l_sb_other_color != null) {
				l_sb_other_color.ForceHide();
			}

			if (l_sb != null) {
				l_sb.ForceHide();
				l_sb.StartLogicShowEmoji(_list_emojis_type, _go_target, _is_static);
				active_speechbubbles.Add(l_sb);
			} else {
				SSpeechBubble l_new_one = pool_speech_bubbles_white.InstantiateObject(Vector3.zero, Quaternion.identity);
				l_new_one.StartLogicShowEmoji(_list_emojis_type, _go_target, _is_static);
				active_speechbubbles.Add(l_new_one);
			}
		} else {
			SSpeechBubble l_sb = GetBubbleUsedByGameobject(_go_target, SSpeechBubble.COLOR_BUBBLE.BLACK);
			SSpeechBubble l_sb_other_color = GetBubbleUsedByGameobject(_go_target, SSpeechBubble.COLOR_BUBBLE.WHITE);

			if (l_sb_other_color != null) {
				l_sb_other_color.ForceHide();
			}

			if (l_sb != null) {
				l_sb.ForceHide();
				l_sb.StartLogicShowEmoji(_list_emojis_type, _go_target, _is_static);
				active_speechbubbles.Add(l_sb);
			} else {
				SSpeechBubble l_new_one = pool_speech_bubbles_black.InstantiateObject(Vector3.zero, Quaternion.identity);
				l_new_one.StartLogicShowEmoji(_list_emojis_type, _go_target, _is_static);
				active_speechbubbles.Add(l_new_one);
			}
		}
	}

	/// <summary>
	/// Starts the fade-out on the target's bubbles of both colours and removes them from the active
	/// list at once. FadeOutEnded frees and unlinks them later, or at once if they are inactive.
	/// </summary>
	public void HideEmoji(GameObject _go_target) {
		SSpeechBubble l_speech_white = GetBubbleUsedByGameobject(_go_target, SSpeechBubble.COLOR_BUBBLE.WHITE);
		SSpeechBubble l_speech_black = GetBubbleUsedByGameobject(_go_target, SSpeechBubble.COLOR_BUBBLE.BLACK);

		if (l_speech_black != null) {
			l_speech_black.HideEmojiInGameobjetc();
			active_speechbubbles.Remove(l_speech_black);
		}

		if (l_speech_white != null) {
			l_speech_white.HideEmojiInGameobjetc();
			active_speechbubbles.Remove(l_speech_white);
		}
	}

	/// <summary>
	/// Has the same body as HideEmoji and works on text and emoji bubbles alike.
	/// </summary>
	public void HideText(GameObject _go_target) {
		SSpeechBubble l_speech_white = GetBubbleUsedByGameobject(_go_target, SSpeechBubble.COLOR_BUBBLE.WHITE);
		SSpeechBubble l_speech_black = GetBubbleUsedByGameobject(_go_target, SSpeechBubble.COLOR_BUBBLE.BLACK);

		if (l_speech_black != null) {
			l_speech_black.HideEmojiInGameobjetc();
			active_speechbubbles.Remove(l_speech_black);
		}

		if (l_speech_white != null) {
			l_speech_white.HideEmojiInGameobjetc();
			active_speechbubbles.Remove(l_speech_white);
		}
	}

	/// <summary>
	/// Scans the pool of the requested colour and returns the first bubble whose GOLinked equals
	/// the target, or null if none does. A null target matches the first unlinked bubble.
	/// </summary>
	private SSpeechBubble GetBubbleUsedByGameobject(GameObject _gameobject, SSpeechBubble.COLOR_BUBBLE _color) {
		if (_color == SSpeechBubble.COLOR_BUBBLE.BLACK) {
			for (int i = 0; i < pool_speech_bubbles_black.Count; i++) {
				if (pool_speech_bubbles_black.GetItem(i).GOLinked == _gameobject) {
					return pool_speech_bubbles_black.GetItem(i);
				}
			}
		} else {
			for (int i = 0; i < pool_speech_bubbles_white.Count; i++) {
				if (pool_speech_bubbles_white.GetItem(i).GOLinked == _gameobject) {
					return pool_speech_bubbles_white.GetItem(i);
				}
			}
		}

		return null;
	}

	/// <summary>
	/// Toggles only the inherited canvas_script. Bubble state and the active list are left
	/// unchanged.
	/// </summary>
	public void ShowAllSpeechBubbles() {
		canvas_script.enabled = true;
	}

	public void HideAllSpeechBubbles() {
		canvas_script.enabled = false;
	}

	/// <summary>
	/// Reactivates bubbles deactivated by _hide_all_except_this. The null check skips destroyed
	/// entries.
	/// </summary>
	public void ShowAllHiddenSpeechBubbles() {
		for (int i = 0; i < active_speechbubbles.Count; i++) {
			if (active_speechbubbles[i] != null) {
				active_speechbubbles[i].gameObject.SetActive(true);
			}
		}
	}

	public void RemoveSpeechFromActiveList(SSpeechBubble _sb) {
		active_speechbubbles.Remove(_sb);
	}
}
