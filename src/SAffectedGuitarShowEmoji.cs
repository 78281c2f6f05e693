/*
 * Shows an emoji bubble over the character while the guitar affects it, and hides the bubble when
 * that stops. If no emoji is set in the inspector, it is loaded from the resource path
 * Emojis/EmojiGuitar. The bubble's anchor defaults to the GameObject of the first
 * SkinnedMeshRenderer in the children and is resolved on first use.
 */
using UnityEngine;

public class SAffectedGuitarShowEmoji : SBaseAffectedByGuitar 
{
	[SerializeField]
	private SEnumEmoji emoji_on_music;

	[SerializeField]
	private GameObject gameobject_show_emoji;

	private bool in_range;

	// Use this for initialization
	void Start () 
	{
		if (emoji_on_music == null)
		{
			emoji_on_music = (SEnumEmoji)Resources.Load ("Emojis/EmojiGuitar");
		}
	}
	
	// Update is called once per frame
	void Update () 
	{
		
	}

	void CheckGameobject ()
	{
		// Resolved lazily and kept once found, so an anchor assigned in the inspector is never
		// replaced.
		if (gameobject_show_emoji == null)
		{
			gameobject_show_emoji = GetComponentInChildren<SkinnedMeshRenderer> ().gameObject;
		}
	}

	public override void InsideOfGuitarRange ()
	{
		in_range = true;
		base.InsideOfGuitarRange ();
		CheckGameobject ();
	}

	public override void OutsideOfGuitarRange ()
	{
		in_range = false;
		base.OutsideOfGuitarRange ();
		CheckGameobject ();
	}

	public override void StartBeingAffected ()
	{
		base.StartBeingAffected ();
		CheckGameobject ();
		Singleton.Instance.SpeechBubbleManager.ShowEmoji (emoji_on_music.ID_NAME, gameobject_show_emoji, SSpeechBubble.COLOR_BUBBLE.WHITE, true);
	}

	public override void StopBeingAffected ()
	{
		base.StopBeingAffected ();
		Singleton.Instance.SpeechBubbleManager.HideEmoji (gameobject_show_emoji);
	}
}
