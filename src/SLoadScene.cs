/*
 * Bootstraps the first scene. On Awake, unless a saved game is being restored, it asks the shared
 * scene loader to open the configured scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class SLoadScene : MonoBehaviour {
	[SerializeField] SSceneField scene_field;

	void Awake()
	{
		if( !Singleton.Instance.HasToLoad )
		{
			Singleton.Instance.SceneLoader.LoadScene( scene_field.ActualName );
		}
	}

    void Update()
    {
    }

	void LoadScene()
	{
		StartCoroutine(LoadRutine());
	}

	IEnumerator LoadRutine()
	{
		AsyncOperation async_load = SceneManager.LoadSceneAsync(scene_field.ActualName, LoadSceneMode.Additive);
		async_load.allowSceneActivation = false;

		while(true)
		{
			Debug.Log("Progress loading  = " + async_load.progress);
			// Unity holds progress at 0.9 while activation is disallowed, so the loop exits there
			// and then lets the scene activate.
			if(async_load.progress >= 0.85f)
			{
				break;
			}
			yield return null;
		}

		async_load.allowSceneActivation = true;
	}	
}
