/*
 * Shared scene loader, registered in Singleton.Instance on Awake. LoadScene, by name or build
 * index, stops any load coroutine still running and starts one that either activates an already
 * open scene or loads it additively. Either way the caller's callback runs before activation.
 * UnloadScene runs at most one unload at a time and calls its callback when done. Callbacks are
 * kept in fields, so a newer request replaces a pending one.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Events;

public class SSceneLoaderManager : MonoBehaviour {

	UnityAction callback_on_finish_loading;
	UnityAction callback_on_finish_unloading;

	IEnumerator actual_rutine;
	IEnumerator rutine_unload;

	string actual_scene_name;
	public Scene SceneManagers
	{
		get;
		set;
	}

	public string ActualSceneName
	{
		get
		{
			return actual_scene_name;
		}

		set
		{
			actual_scene_name = value;
		}
	}

	public Scene LastSceneLoaded
	{
		get;
		set;
	}

	void Awake () 
	{
		Singleton.Instance.SceneLoader = this;
		// SceneManagers keeps the scene this loader itself lives in.
		SceneManagers = gameObject.scene;
	}

	void Start () 
	{

	}

	#region load scene by name
	/// <summary>
	/// Load the scene by scene name. And if isn't loaded the method load the scene
	/// </summary>
	/// <param name="_name_scene"></param>
	/// <param name="_callback"></param>
	/// <param name="_priority"></param>
	public void LoadScene(string _name_scene, UnityAction _callback = null, ThreadPriority _priority = ThreadPriority.High)
    {
        Application.backgroundLoadingPriority = _priority;
		ActualSceneName = _name_scene;
		callback_on_finish_loading = _callback;
		// Stopping the earlier coroutine means its callback is not invoked if it had not fired
		// yet.
		if (actual_rutine != null)
		{
			StopCoroutine(actual_rutine);
		}

		actual_rutine = LoadRutine(_name_scene);
		StartCoroutine(actual_rutine);

	}
	#endregion

	#region load scene by index
	/// <summary>
	/// Load the scene by scene index. And if isn't loaded the method load the scene
	/// </summary>
	/// <param name="_index"></param>
	/// <param name="_callback"></param>
	/// <param name="_priority"></param>
	public void LoadScene(int _index, UnityAction _callback = null, ThreadPriority _priority = ThreadPriority.High)
	{
		Application.backgroundLoadingPriority = _priority;
		// The index is the build settings index, so the scene may or may not be open yet.
		ActualSceneName = System.IO.Path.GetFileNameWithoutExtension(SceneUtility.GetScenePathByBuildIndex(_index));
		callback_on_finish_loading = _callback;
		if (actual_rutine != null)
		{
			StopCoroutine(actual_rutine);
		}

		actual_rutine = LoadRutine(ActualSceneName);
		StartCoroutine(actual_rutine);

	}
	#endregion



	IEnumerator LoadRutine(string _name_scene)
	{
		LoadSceneMode mode_to_load = LoadSceneMode.Single;

		Scene scene_by_scenemanager = SceneManager.GetSceneByName(_name_scene);

		// GetSceneByName returns a valid scene only for one already open, so an invalid result
		// means it must be loaded.
		if(!scene_by_scenemanager.IsValid())
		{
			mode_to_load = LoadSceneMode.Additive;

			AsyncOperation async_load = SceneManager.LoadSceneAsync(_name_scene, mode_to_load);
			async_load.allowSceneActivation = false;

			while (true)
			{
				Debug.Log("Progress loading  = " + async_load.progress);
				// Progress stops at 0.9 while activation is held. The callback therefore fires
				// once loading is done but before the scene activates.
				if (async_load.progress >= 0.89f)
				{
					LoadSceneFinished();
					break;
				}
				yield return null;
			}

			async_load.allowSceneActivation = true;
		}
		else 
		{
			SceneManager.SetActiveScene(scene_by_scenemanager);
			LoadSceneFinished();
		}

        Scene scene_after_load = SceneManager.GetSceneByName(_name_scene);
		LastSceneLoaded = scene_after_load;
    }

    void LoadSceneFinished()
	{
		if (callback_on_finish_loading != null)
		{
			callback_on_finish_loading.Invoke();
		}
	}

	#region Unload scene
	public void UnloadScene(string _name, UnityAction _callback = null, ThreadPriority _priority = ThreadPriority.High)
	{
		Application.backgroundLoadingPriority = _priority;
		callback_on_finish_unloading = _callback;
		if (rutine_unload == null)
		{
			rutine_unload = UnloadSceneRutine(_name);
			StartCoroutine(rutine_unload);
		}
	}

	IEnumerator UnloadSceneRutine(string _name)
	{
		yield return new WaitForSeconds(0.25f);
		AsyncOperation async_load = SceneManager.UnloadSceneAsync(_name);
		async_load.allowSceneActivation = true;

		while (true)
		{
			Debug.Log("Progress unloading scene  = " + async_load.progress);
			if (async_load.progress >= 0.89f)
			{
				UnloadSceneFinished();
				break;
			}
			yield return null;
		}
	}

	void UnloadSceneFinished()
	{
		if (callback_on_finish_unloading != null)
		{
			callback_on_finish_unloading.Invoke();
		}
		// Clearing the field lets the next UnloadScene call start a coroutine.
		rutine_unload = null;
	}
	#endregion
}
