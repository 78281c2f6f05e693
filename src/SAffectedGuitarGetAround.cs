/*
 * Puts a nearby animal into a group behaviour when a matching guitar song is played within range.
 * The get-around song moves its AI to GET_AROUND_SONG with a happy emoji, and the dancing song
 * moves it to DANCING_SONG. Either change starts only from FOLLOW_PLAYER, IDLE or PATROL, and only
 * after a random wait of 0 to 1 s. While a change is pending or active, the component listens to
 * the guitar's stop event and to missed songs, and the stop paths return the AI to IDLE and drop
 * those listeners. Both behaviours share one coroutine field, so starting either one cancels a
 * pending one.
 */
using System.Collections;
using UnityEngine;

public class SAffectedGuitarGetAround : SBaseAffectedByGuitar 
{
	/// <summary>
	/// Set and cleared by the range callbacks; SongPlayed ignores every song while it is false.
	/// </summary>
	private bool in_range;
	private SAIBasicAnimal animal_logic;

	IEnumerator routine;

	/// <summary>
	/// True only during the random wait in GetAroundLogicRoutine, so StopGetAround can cancel a
	/// gathering that has not begun yet.
	/// </summary>
	private bool waiting_get_around;

    IEnumerator dancing_enum;

    private void Start()
    {
        Singleton.Instance.SongsManager.OnSongPlayed.AddListener(SongPlayed);
		animal_logic = GetComponentInChildren<SAIBasicAnimal>();
    }

	public override void InsideOfGuitarRange ()
	{
		in_range = true;
		base.InsideOfGuitarRange ();
	}

	public override void OutsideOfGuitarRange ()
	{
		in_range = false;
		base.OutsideOfGuitarRange ();
	}

	public void SongPlayed(SSong _song_played)
	{
		if (!in_range)
		{
			return;
		}
		// Songs are matched by name against the group manager's two songs; any other song does
		// nothing.
		if (_song_played.name_song == Singleton.Instance.AnimalGroupManager.GetAroundSong.name_song)
		{
			GetAroundLogic ();
		}
        else if (_song_played.name_song == Singleton.Instance.AnimalGroupManager.DancingSong.name_song)
        {
            DancingLogic();
        }
        
	}

    /// <summary>
    /// Handler for a missed song; it runs both stop paths, and each one acts only if its own
    /// behaviour is active or pending.
    /// </summary>
    public void StoppedPlaying(SSong _song_played)
    {
        StopGetAround();
        StopDancing();
    }

	public void StopGetAround()
	{
		if (animal_logic.MyStateEnum == SAiBaseState.AI_STATE.GET_AROUND_SONG)
		{
			Singleton.Instance.GuitarManager.OnStopPlay.RemoveListener (StopGetAround);
            Singleton.Instance.SongsManager.OnSongMissed.RemoveListener(StoppedPlaying);
			animal_logic.ChangeAiState(SAiBaseState.AI_STATE.IDLE);
			Singleton.Instance.SpeechBubbleManager.HideEmoji(GetComponentInChildren<SkinnedMeshRenderer>().gameObject);
		}
		else if (waiting_get_around)
		{
			// Still in the random wait: cancel the pending gathering instead.
			StopCoroutine(routine);
			waiting_get_around = false;
			Singleton.Instance.GuitarManager.OnStopPlay.RemoveListener (StopGetAround);
			Singleton.Instance.SongsManager.OnSongMissed.RemoveListener(StoppedPlaying);
		}
	}

    public void StopDancing()
    {
        if (dancing_enum != null)
        {
            StopCoroutine(dancing_enum);
        }
        // Calling again restarts the 3 s delay, so repeated stops end the dance 3 s after the last
        // call.
        dancing_enum = StopDancingDelayed();
        StartCoroutine(dancing_enum);
    }

    IEnumerator StopDancingDelayed()
	{
        yield return new WaitForSeconds(3f);
		// Checked after the wait: if the AI left DANCING_SONG in the meantime, its new state is
		// left alone.
		if (animal_logic.MyStateEnum == SAiBaseState.AI_STATE.DANCING_SONG)
		{
			Singleton.Instance.GuitarManager.OnStopPlay.RemoveListener (StopDancing);
            Singleton.Instance.SongsManager.OnSongMissed.RemoveListener(StoppedPlaying);
			animal_logic.ChangeAiState(SAiBaseState.AI_STATE.IDLE);
		}
	}

    public void StopDancingWhenMissionComplete()
	{
		if (animal_logic.MyStateEnum == SAiBaseState.AI_STATE.DANCING_SONG)
		{
			Singleton.Instance.GuitarManager.OnStopPlay.RemoveListener (StopDancing);
            Singleton.Instance.SongsManager.OnSongMissed.RemoveListener(StoppedPlaying);
			animal_logic.ChangeAiState(SAiBaseState.AI_STATE.IDLE);
		}
	}

	public void GetAroundLogic ()
	{
		if (routine != null)
		{
			StopCoroutine (routine);
		}
		routine = GetAroundLogicRoutine ();
		StartCoroutine (routine);
	}

    public void DancingLogic()
    {
        // Cancels a pending delayed stop so that an earlier stop cannot end the new dance.
        if (dancing_enum != null)
        {
            StopCoroutine(dancing_enum);
        }
        if (routine != null)
        {
            StopCoroutine(routine);
            waiting_get_around = false;
        }
        routine = DancingLogicRoutine();
        StartCoroutine(routine);
    }

    IEnumerator GetAroundLogicRoutine()
	{
        if (animal_logic.MyStateEnum == SAiBaseState.AI_STATE.FOLLOW_PLAYER || animal_logic.MyStateEnum == SAiBaseState.AI_STATE.IDLE || animal_logic.MyStateEnum == SAiBaseState.AI_STATE.PATROL)
		{
			// Listeners are added before the wait, so stopping the guitar during it cancels the
			// pending change.
			Singleton.Instance.GuitarManager.OnStopPlay.AddListener (StopGetAround);
            Singleton.Instance.SongsManager.OnSongMissed.AddListener(StoppedPlaying);
            waiting_get_around = true;
            // Each animal draws its own delay, so animals reacting to one song change state at
            // different moments.
            yield return new WaitForSeconds(Random.Range(0f, 1f));
            waiting_get_around = false;
			animal_logic.ChangeAiState(SAiBaseState.AI_STATE.GET_AROUND_SONG);
			Singleton.Instance.SpeechBubbleManager.ShowEmoji("Happy",GetComponentInChildren<SkinnedMeshRenderer>().gameObject, SSpeechBubble.COLOR_BUBBLE.WHITE, true);
		}
	}

    IEnumerator DancingLogicRoutine()
    {
        if (animal_logic.MyStateEnum == SAiBaseState.AI_STATE.FOLLOW_PLAYER || animal_logic.MyStateEnum == SAiBaseState.AI_STATE.IDLE || animal_logic.MyStateEnum == SAiBaseState.AI_STATE.PATROL)
        {
            Singleton.Instance.GuitarManager.OnStopPlay.AddListener(StopDancing);
            Singleton.Instance.SongsManager.OnSongMissed.AddListener(StoppedPlaying);
            yield return new WaitForSeconds(Random.Range(0f, 1f));
            animal_logic.ChangeAiState(SAiBaseState.AI_STATE.DANCING_SONG);
        }
    }
}
