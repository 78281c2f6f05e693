/*
 * Flashes the object's renderer red three times when the sibling SGuitarSongPlayedEvent reports a
 * correct song. Each flash holds red for 0.5 s, then fades to white at speed_change per second;
 * for example, a speed_change of 2 gives about 0.5 s per fade.
 */
using System.Collections;
using UnityEngine;

public class SChangeColorByGuitarSong : MonoBehaviour 
{
	private SGuitarSongPlayedEvent song_played_event;
	[SerializeField]
	private float speed_change;
	// Use this for initialization
	public void Start () 
	{
		song_played_event = GetComponent<SGuitarSongPlayedEvent> ();
		// Without that component no listener is added, and the object never flashes.
		if (song_played_event != null)
		{
			song_played_event.OnCorrectSongPlayed.AddListener (SongCorrectPlayed);
		}
	}

	public void SongCorrectPlayed()
	{
		StartCoroutine (ChangeColorForSeconds());
	}

	IEnumerator ChangeColorForSeconds()
	{
		Renderer renderer_linked = GetComponent<Renderer> ();
		for (int i = 0; i < 3; i++) 
		{
			renderer_linked.material.color = Color.red;
			float time_lerp = 0f;
			yield return new WaitForSeconds (0.5f);
			while (true)
			{
				time_lerp += Time.deltaTime * speed_change;
				renderer_linked.material.color = Color.Lerp (Color.red, Color.white, time_lerp);
				yield return null;
				if (time_lerp > 1f)
				{
					break;
				}
			}
		}
	}
}
