/*
 * Loads every SSong asset from the Songs resources folder, keeps the unlocked tablatures, and
 * matches the player's chord history against all songs. A song matches when its chord list equals
 * the tail of that history; a match raises OnSongPlayed, sends an analytics event and remembers
 * the song. When no song matches and one is remembered, the newest chord is checked against that
 * song's sequence, and a wrong chord raises OnSongMissed. Stopping the guitar forgets the
 * remembered song.
 */
using UnityEngine;
using System.Collections.Generic;

[SerializeField]
public class SDataTabManager : SBaseSaveData
{
	public List<SSong> list_tablatures_unlocked = new List<SSong>();
}

public class SSongEvent : UnityEngine.Events.UnityEvent<SSong>
{
}

public class SSongsManager : MonoBehaviour {
	private SSong last_song_played;
	/// <summary>
	/// Index into last_song_played's chords for the next expected chord; reset to 0 on every full
	/// match or miss.
	/// </summary>
	private int index_check_song;

	private SDataTabManager data_tab_manager = new SDataTabManager();
	private List<SSong> list_all_songs = new List<SSong>();
	public SSongEvent OnSongPlayed = new SSongEvent();
	public SSongEvent OnSongMissed = new SSongEvent();

	public List<SSong> ListTablaturesUnlocked
	{
		get { return data_tab_manager.list_tablatures_unlocked; }
	}
	
	public void Awake()
	{
		// Registers in Awake so other objects can reach it in their Start; Start itself needs the
		// guitar manager already registered.
		Singleton.Instance.SongsManager = this;
		LoadAllSongs();
	}
	
	private void Start()
	{
		Singleton.Instance.GuitarManager.OnStopPlay.AddListener(GuitarStopPlaying);
	}

	private void LoadAllSongs()
	{
		SSong[] songs = Resources.LoadAll<SSong>("Songs");
		this.list_all_songs.Clear();
		this.list_all_songs.AddRange(songs);
	}

	public void AddTablatureToUnlock(SSong _tab_unlock)
	{
		// Adds without checking, so the same song can be listed twice.
		data_tab_manager.list_tablatures_unlocked.Add(_tab_unlock);
	}

	private void GuitarStopPlaying()
	{
		last_song_played = null;
	}

	/// <summary>
	/// Reused result list: callers get the same instance, and its contents change on the next call.
	/// </summary>
	private List<SSong> list_songs_played = new List<SSong>();
	public List<SSong> CheckIfSongPlayed(List<string> _list_chords_played)
	{
		//Allocate memory only once with Clear
		list_songs_played.Clear();

		var check_if_any_song_matches_last_played = false;

		for(int i = 0; i < list_all_songs.Count; i++)
		{
			var chords_match = true;
			int last_chords_index = 0;

			// Songs longer than the history cannot match. Example: history [A, B, C, D] and song
			// [C, D]; j=1 compares D with D, j=0 compares C with C, so the song matches.
			if(list_all_songs[i].list_chords.Count <= _list_chords_played.Count)
			{
				//Iterate backwards
				for( int j = list_all_songs[i].list_chords.Count - 1; j >= 0; --j )
				{
					//last_chords_index will always be between [0, list_chords_played.Count - 1]
					if (string.Equals(_list_chords_played[_list_chords_played.Count - 1 - last_chords_index], list_all_songs[i].list_chords[j]) == false)
					{
						chords_match = false;
						break;
					}
					
					++last_chords_index;
				}
			}
			else
			{
				chords_match = false;
			}

			if(chords_match == true)
			{
				if(OnSongPlayed != null)
				{
					OnSongPlayed.Invoke(list_all_songs[i]);
				}

				last_song_played = list_all_songs[i];
				index_check_song = 0;

				list_songs_played.Add(list_all_songs[i]);

				if (last_song_played == list_all_songs[i])
					check_if_any_song_matches_last_played = true;

				Singleton.Instance.AnalyticsManager.SendCustomEvent("SongPlayed", new Dictionary<string, object>
	                {
	                    {"SongName", list_all_songs[i].name_song}
	                });
			}
		}

		// A remembered song is checked chord by chord only when no song matched on this call.
		if (last_song_played != null && check_if_any_song_matches_last_played == false)
		{
			CheckChordInSongPlayed(_list_chords_played);
		}

		return list_songs_played;
	}

	public bool IsSongUnblocked(SSong _song)
	{
		return data_tab_manager.list_tablatures_unlocked.Contains(_song);
	}

	private void CheckChordInSongPlayed(List<string> _list_chords_played)
	{
		// Only the latest chord is compared. Example: song [A, B, C] at index 0; playing A moves
		// it to 1, then B to 2, which is at least Count - 1 = 2, so the index wraps to 0.
		if (string.Equals(_list_chords_played[_list_chords_played.Count - 1], last_song_played.list_chords[index_check_song]))
		{
			index_check_song++;

			if (index_check_song >= last_song_played.list_chords.Count - 1)
			{
				index_check_song = 0;
			}
		}
		else
		{
			// A mismatch reports the song missed and forgets it, so later calls skip this check
			// until another full match.
			if(OnSongMissed != null)
			{
				OnSongMissed.Invoke(last_song_played);
			}
			last_song_played = null;
			index_check_song = 0;
		}

	}
	
}
