/*
 * Shows a pooled UI bubble above a target object, holding either a line of text sized from its
 * character count or a row of up to five emoji images. The StartLogic methods mark the bubble busy
 * and store the target in go_linked. They then lay out the content, start following the target
 * through SUIFollowTarget, and fade in through AlphaTweens. When the fade chain ends, or ForceHide
 * runs, the bubble marks itself free, clears the link and asks the Singleton's SpeechBubbleManager
 * to drop it from the active list. Awake must run before any show call because it locates the
 * child images and builds the emoji images.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;


public class SSpeechBubble : MonoBehaviour, IPooleableObject {

	[SerializeField]
	private COLOR_BUBBLE color_bubble;
	public COLOR_BUBBLE ColorBubble { get { return color_bubble; } }

	/// <summary>
	/// Background image that FitAsText and ShowListEmojis resize through its sizeDelta.
	/// GetComponentInChildren checks this object before its children and skips inactive ones.
	/// </summary>
	private Image image_bubble;
	private Image image_next_sentence;
	private Image image_emoji;
	private Text text_bubble;

	[SerializeField]
	private string debug_test;
	[SerializeField]
	private float max_char_per_row = 40.0f;
	[SerializeField]
	private float height_row = 50.0f;
	[SerializeField]
	private float initial_height = 30.0f;
	[SerializeField]
	private float min_width = 60.0f;
	[SerializeField]
	private float max_width = 300.0f;
	[SerializeField]
	private float char_width = 5.0f;

	[SerializeField]
	private Transform parent_list_emojis;
	[SerializeField]
	private bool is_fixed_height;
	[SerializeField]
	private float fixed_height;

	/// <summary>
	/// Filled by CreateImagesEmoji with five clones of the emoji template. It stays empty when
	/// parent_list_emojis is not set.
	/// </summary>
	private List<Image> list_emojis_images = new List<Image>();
	private HorizontalLayoutGroup layout_parents;


	[SerializeField]
	private TYPE_EMOJI debug_emoji;

	private bool is_free;
	public bool IsFree { get { return is_free; } set { is_free = value; } }

	/// <summary>
	/// Target this bubble currently follows, or null while free. The manager matches on it to find
	/// a target's bubble.
	/// </summary>
	private GameObject go_linked;
	public GameObject GOLinked { get { return go_linked; } }

	private Animator animator_linked;

	void Awake() {
		image_bubble = GetComponentInChildren<Image>();
		text_bubble = GetComponentInChildren<Text>();

		// Passing true includes inactive images, so the tagged images are found even when hidden.
		// If several images share a tag, the last one found is kept.
		Image[] l_images = GetComponentsInChildren<Image>(true);
		for (int i = 0; i < l_images.Length; i++) {
			if (l_images[i].transform.CompareTag("NextSentence")) {
				image_next_sentence = l_images[i];
			}

			if (l_images[i].transform.CompareTag("ImageEmoji")) {
				image_emoji = l_images[i];
			}
		}

		CreateImagesEmoji();

		ShowImageNextSentence(false);

		animator_linked = GetComponent<Animator>();
	}

	/// <summary>
	/// Clones the first child of parent_list_emojis five times under the same parent and keeps each
	/// clone's Image, then destroys the template. The container therefore needs at least one child.
	/// </summary>
	private void CreateImagesEmoji() {
		if (parent_list_emojis != null) {
			layout_parents = parent_list_emojis.GetComponent<HorizontalLayoutGroup>();

			GameObject go_emoji_to_copy = parent_list_emojis.GetChild(0).gameObject;

			for (int i = 0; i < 5; i++) {

				GameObject go_emoji = Instantiate(go_emoji_to_copy);
				go_emoji.transform.SetParent(go_emoji_to_copy.transform.parent);
				// The scale is reset because SetParent keeps world scale by default, which can
				// change the clone's local scale.
				go_emoji.transform.localScale = Vector3.one;

				list_emojis_images.Add(go_emoji.GetComponent<Image>());
			}

			// Destroy takes effect at the end of the frame, and the template was never added to
			// list_emojis_images.
			Destroy(go_emoji_to_copy.gameObject);
		}
	}

	void Start() {
        if (!string.IsNullOrEmpty(debug_test)) {
            FitAsText(debug_test);
		}
	}

    /// <summary>
    /// Re-fits whatever the first Text found in this object or its children currently holds.
    /// </summary>
    public void RecalculateText() {
        FitAsText(this.GetComponentInChildren<Text>().text);
    }

	public void DebugShowEmoji() {
	}

	/// <summary>
	/// Sizes the bubble for plain text and hides every emoji image. For example, 85 characters with
	/// max 40 give 85/40 = 2.125, which rounds up to 3 rows, so the height is 30 + 2*50 = 130. The
	/// width is 40*5 = 200, clamped to the 60..300 range. A 10-character text gives 50, which is
	/// raised to 60.
	/// </summary>
	public void FitAsText(string _text) {
		image_emoji.gameObject.SetActive(false);
		HideAllEmojis();

		// Dividing an int by a float gives float division, so a partial row still counts as a full
		// row.
		int l_rows = Mathf.CeilToInt(_text.Length / max_char_per_row);

		Vector2 new_size = image_bubble.rectTransform.sizeDelta;

		if (is_fixed_height) {
			new_size.y = fixed_height;
		} else {
			new_size.y = initial_height + (l_rows - 1) * height_row;
		}

		if (_text.Length <= max_char_per_row) {
			new_size.x = _text.Length * char_width;
		} else {
			new_size.x = max_char_per_row * char_width;
		}

		new_size.x = Mathf.Clamp(new_size.x, min_width, max_width);

		image_bubble.rectTransform.sizeDelta = new_size;

		Vector2 text_new_size = new_size;
		// The text area is 30 units narrower than the bubble and has the same height.
		text_new_size.x -= 30;

		text_bubble.rectTransform.sizeDelta = text_new_size;

		text_bubble.fontSize = 22;
		text_bubble.text = _text;
	}

	public void ShowEmoji(SEnumEmoji _enum_to_show) {
		List<SEnumEmoji> l_enum_emojis = new List<SEnumEmoji>(1);
		l_enum_emojis.Add(_enum_to_show);

		ShowListEmojis(l_enum_emojis);
	}

	public void ShowEmojiSentence(SEmojiSentence _sentence) {
		ShowListEmojis(_sentence.ListEmojiSentence);
	}

	/// <summary>
	/// Lays the given emojis side by side in the pooled images and clears any text. For example,
	/// two emojis of 40x40 and 60x30 give a bubble of 100x40 (summed widths, tallest height). The
	/// emoji container then becomes 95x40 and is shifted 2.5 to the right.
	/// </summary>
	public void ShowListEmojis(List<SEnumEmoji> _list_emojis) {
		float width = 0;
		float height = 0;

		for (int i = 0; i < list_emojis_images.Count; i++) {
			list_emojis_images[i].gameObject.SetActive(false);
		}

		// One pooled image is used per requested emoji, and only five images are created in Awake.
		// Emojis beyond the size of list_emojis_images are not shown.
		for (int i = 0; i < _list_emojis.Count && i < list_emojis_images.Count; i++) {
			list_emojis_images[i].gameObject.SetActive(true);

			list_emojis_images[i].sprite = _list_emojis[i].sprite_emoji;
			list_emojis_images[i].color = _list_emojis[i].color_emoji;
			list_emojis_images[i].rectTransform.sizeDelta = _list_emojis[i].size_emoji;

			width += _list_emojis[i].size_emoji.x;

			if (_list_emojis[i].size_emoji.y > height) {
				height = _list_emojis[i].size_emoji.y;
			}
		}

		Vector2 new_size = new Vector2(width, height);

		if (image_emoji != null) {
			image_emoji.gameObject.SetActive(false);
		}

		text_bubble.text = string.Empty;
		ShowImageNextSentence(false);

		image_bubble.rectTransform.sizeDelta = new_size;

		Vector2 text_new_size = image_bubble.rectTransform.sizeDelta;
		text_new_size.x -= 5;

		parent_list_emojis.GetComponent<RectTransform>().sizeDelta = text_new_size;
		// The position is reset to zero before the offset is added, so repeated calls do not
		// accumulate the shift.
		parent_list_emojis.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
		parent_list_emojis.GetComponent<RectTransform>().anchoredPosition += new Vector2(1, 0) * 2.5f;
	}

	public void HideAllEmojis() {
		for (int i = 0; i < list_emojis_images.Count; i++) {
			list_emojis_images[i].gameObject.SetActive(false);	
		}
	}

	public void ShowImageNextSentence(bool _value) {
		if (image_next_sentence != null) {
			image_next_sentence.gameObject.SetActive(_value);
		}
	}

	/// <summary>
	/// The alpha is set to 0 first so the tween starts from invisible. With _hide_after_show,
	/// FadeInEnded chains a fade-out that returns the bubble to the pool. Without it, the bubble
	/// stays visible until the manager hides it.
	/// </summary>
	public void StartLogicShowText(string _text, GameObject _go_target, bool _hide_after_show = true) {
		IsFree = false;
		go_linked = _go_target;

		FitAsText(_text);
		GetComponent<SUIFollowTarget>().StartFollowing(_go_target, true);

		GetComponent<CanvasGroup>().alpha = 0.0f;

		if (_hide_after_show) {
			GetComponent<AlphaTweens>().AlphaToTarget(1.0f, 1.0f, 0.0f, new UnityAction(FadeInEnded));
		} else {
			GetComponent<AlphaTweens>().AlphaToTarget(1.0f, 1.0f, 0.0f, null);
		}
	}

	/// <summary>
	/// Same as StartLogicShowText, except that the follow call receives _offset instead of true.
	/// </summary>
	public void StartLogicShowTextFixedHieghtOffset(string _text, GameObject _go_target, float _offset, bool _hide_after_show = true) {
		IsFree = false;
		go_linked = _go_target;

		FitAsText(_text);
		GetComponent<SUIFollowTarget>().StartFollowing(_go_target, _offset);

		GetComponent<CanvasGroup>().alpha = 0.0f;

		if (_hide_after_show) {
			GetComponent<AlphaTweens>().AlphaToTarget(1.0f, 1.0f, 0.0f, new UnityAction(FadeInEnded));
		} else {
			GetComponent<AlphaTweens>().AlphaToTarget(1.0f, 1.0f, 0.0f, null);
		}
	}

	/// <summary>
	/// Looks up the emoji by name. On a null lookup nothing is shown, animated or followed,
	/// although IsFree and go_linked have already been set. A non-static emoji fades out afterwards
	/// through FadeInEmojiFinished.
	/// </summary>
	public void StartLogicShowEmoji(string _type_emoji, GameObject _go_target, bool _is_static = false) {
		IsFree = false;
		go_linked = _go_target;

		SEnumEmoji l_emoji = Singleton.Instance.EmojiManager.GetEmoji(_type_emoji);

		if (l_emoji != null) {
			ShowEmoji(l_emoji);

			if (!_is_static) {
				GetComponent<AlphaTweens>().FromAlphatoTarget(0.0f, 1.0f, 1.0f, 0.0f, new UnityAction(FadeInEmojiFinished));
			} else {
				GetComponent<AlphaTweens>().FromAlphatoTarget(0.0f, 1.0f, 1.0f, 0.0f, null);
			}

			GetComponent<SUIFollowTarget>().StartFollowing(_go_target, true);
		}
	}

	/// <summary>
	/// Logs each unknown name and shows only the names that resolve. When none resolve, it behaves
	/// like the single-emoji null case.
	/// </summary>
	public void StartLogicShowEmoji(List<string> _list_type_emoji, GameObject _go_target, bool _is_static = false) {
		IsFree = false;
		go_linked = _go_target;

		List<SEnumEmoji> l_list_emojis = new List<SEnumEmoji>();

		for (int i = 0; i < _list_type_emoji.Count; i++) {
			SEnumEmoji l_emoji = Singleton.Instance.EmojiManager.GetEmoji(_list_type_emoji[i]);

			if (l_emoji != null) {
				l_list_emojis.Add(l_emoji);
			} else {
				Debug.LogError(_list_type_emoji[i] + " is not a valid emoji");
			}
		}

		if (l_list_emojis.Count > 0) {
			ShowListEmojis(l_list_emojis);

			if (!_is_static) {
				GetComponent<AlphaTweens>().FromAlphatoTarget(0.0f, 1.0f, 1.0f, 0.0f, new UnityAction(FadeInEmojiFinished));
			} else {
				GetComponent<AlphaTweens>().FromAlphatoTarget(0.0f, 1.0f, 1.0f, 0.0f, null);
			}

			GetComponent<SUIFollowTarget>().StartFollowing(_go_target, true);
		}
	}

	/// <summary>
	/// When the object is active, it fades out and FadeOutEnded runs when the tween ends. Otherwise
	/// it zeroes the alpha and frees the bubble synchronously.
	/// </summary>
	public void HideEmojiInGameobjetc() {
        if (this.gameObject.activeInHierarchy) {
            this.GetComponent<AlphaTweens>().AlphaToTarget(0, 1.0f, 0, new UnityAction(FadeOutEnded));
        } else {
            this.GetComponent<AlphaTweens>().canvas_group.alpha = 0.0f;
            FadeOutEnded();
        }
	}

	private void FadeInEnded() {
		// The fade-out is passed a value computed from the displayed text through
		// TGScriptUtils.LengthToSeconds, so longer lines give a different value than short ones.
		GetComponent<AlphaTweens>().AlphaToTarget(0.0f, 1.0f, TGScriptUtils.LengthToSeconds(text_bubble.text), new UnityAction(FadeOutEnded));
	}

	private void FadeInEmojiFinished() {
		// Emoji bubbles use a constant 2.0 here, whereas text bubbles use a value derived from the
		// text.
		GetComponent<AlphaTweens>().AlphaToTarget(0.0f, 1.0f, 2.0f, new UnityAction(FadeOutEnded));
	}

	/// <summary>
	/// Returns the bubble to the pool without deactivating it. Clearing go_linked stops
	/// GetBubbleUsedByGameobject from matching it.
	/// </summary>
	private void FadeOutEnded() {
		IsFree = true;
		go_linked = null;

		Singleton.Instance.SpeechBubbleManager.RemoveSpeechFromActiveList(this);
	}

	public void Restart(Vector3 _pos, Quaternion _rot, Vector3 _scale) {
	}

	/// <summary>
	/// Frees the bubble at once, zeroing its alpha and stopping the running tween, so the caller
	/// can restart it immediately.
	/// </summary>
	public void ForceHide() {
		IsFree = true;
		go_linked = null;

		GetComponent<AlphaTweens>().ForceValue(0.0f);
		GetComponent<AlphaTweens>().ForceStop();

		Singleton.Instance.SpeechBubbleManager.RemoveSpeechFromActiveList(this);
	}

	public void AnimSelected() {
		if (animator_linked != null) {
			animator_linked.ResetTrigger("Selected");
			animator_linked.SetTrigger("Selected");
		}
	}

	public void AnimFilling(bool _value) {
		if (animator_linked != null) {
			animator_linked.SetBool("Filling", _value);
		}
	}

	/// <summary>
	/// Returns both animator parameters that AnimSelected and AnimFilling drive to their idle
	/// values.
	/// </summary>
	public void ResetAnim() {
		if (animator_linked != null) {
			animator_linked.ResetTrigger("Selected");
			animator_linked.SetBool("Filling", false);
		}
	}

	/// <summary>
	/// The manager uses this value to choose which pool a bubble belongs to.
	/// </summary>
	public enum COLOR_BUBBLE {
		BLACK,
		WHITE
	}
}
